/*
 * Holds the installer's display name as a shared read-only string.
 */
namespace Valsano.Install.Model
{
    public class ApplicationConsts
    {
        public static readonly string ApplicationName = "デキスパート インストール";
    }
}
