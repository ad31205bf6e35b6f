/*
 * Exposes two read-only domain strings, one general and one for maintenance.
 */
namespace LorbeTra.Models.Interfase
{
    /// <summary>
    /// Azureのアクセスポイントであるドメインなどを定義するインタフェース
    /// </summary>
    public interface ILorbeTraDomains
    {
        string Domain { get; }

        string Domain_Maintenance { get; }
    }
}
