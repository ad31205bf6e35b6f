/*
 * Declares one bool load call whose fileName is passed by ref, so the callee can assign a new
 * string.
 */
namespace ServiceClients
{
    internal interface IPctLoader
    {
        bool OpenPctLoad(string dstPath, string param, ref string fileName);
    }
}
