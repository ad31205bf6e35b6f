/*
 * Opens, reads, writes and deletes keys under HKEY_CURRENT_USER\Software. GetSZ, DeleteSubKeyEx
 * and DeleteSubKeyTreeEx take ownership of the key passed in and close it. SetSZ closes the key
 * only when asked, so a key from OpenCUSwSubKey can be handed to any of them without disposing it
 * separately.
 */
using Microsoft.Win32;

namespace Valsano.Install.Utils
{
    /// <summary>
    /// HKEY_CURRENT_USER\Software 配下のレジストリ操作
    /// </summary>
    public static class RegUtil
    {
        /// <summary>
        /// HKCU\Software を開く
        /// </summary>
        public static RegistryKey OpenCUSwKey(bool writable)
        {
            return Registry.CurrentUser.OpenSubKey("Software", writable);
        }

        /// <summary>
        /// HKCU\Software\subKey を開く（書込み用は無ければ作成、読込み用は無ければ null）
        /// </summary>
        public static RegistryKey OpenCUSwSubKey(string subKey, bool writable)
        {
            // A writable open creates the key path, so writes never get null; a read-only open of
            // a missing key returns null, which GetSZ accepts.
            return writable ? Registry.CurrentUser.CreateSubKey(@"Software\" + subKey) : Registry.CurrentUser.OpenSubKey(@"Software\" + subKey, false);
        }

        /// <summary>
        /// 文字列値を取得し、キーを閉じる
        /// </summary>
        /// <returns>キー・値が無い場合は null</returns>
        public static string GetSZ(RegistryKey key, string name)
        {
            // Null is accepted so that a missing key from a read-only open simply yields null.
            if (key == null) return null;
            using (key)
            {
                // Values of other kinds, such as DWORD, also come back as null through the
                // as-cast.
                return key.GetValue(name) as string;
            }
        }

        /// <summary>
        /// 文字列値を設定する
        /// </summary>
        /// <param name="close">設定後にキーを閉じるか</param>
        public static void SetSZ(RegistryKey key, string name, string value, bool close)
        {
            // A null value is stored as an empty string, because SetValue rejects null.
            key.SetValue(name, value ?? "", RegistryValueKind.String);
            if (close) key.Close();
        }

        /// <summary>
        /// サブキーを削除し、親キーを閉じる
        /// </summary>
        /// <param name="throwOnMissingSubKey">サブキーが無い場合に例外とするか</param>
        public static void DeleteSubKeyEx(RegistryKey key, string subKey, bool throwOnMissingSubKey)
        {
            using (key)
            {
                key.DeleteSubKey(subKey, throwOnMissingSubKey);
            }
        }

        /// <summary>
        /// サブキーをその配下ごと削除し、親キーを閉じる
        /// </summary>
        /// <param name="throwOnMissingSubKey">サブキーが無い場合に例外とするか</param>
        public static void DeleteSubKeyTreeEx(RegistryKey key, string subKey, bool throwOnMissingSubKey)
        {
            using (key)
            {
                // With throwOnMissingSubKey false, a missing subkey is ignored; the parent key is
                // closed either way.
                key.DeleteSubKeyTree(subKey, throwOnMissingSubKey);
            }
        }
    }
}
