/*
 * Collects the commands registered under the RunOnce key of both the machine hive and the current
 * user hive into one newline-separated string.
 */
using System.Collections.Generic;
using Microsoft.Win32;

namespace Valsano.Install.Utils
{
    /// <summary>
    /// インストーラ(InstallShield 等)が再起動後の続行のために登録した RunOnce の値
    /// </summary>
    public static class RunOnceUtil
    {
        private static readonly string RUNONCE_KEY = @"Software\Microsoft\Windows\CurrentVersion\RunOnce";

        /// <summary>
        /// HKLM・HKCU の RunOnce に登録された全てのコマンドを改行区切りで返す
        /// </summary>
        /// <returns>登録が無い場合は空文字</returns>
        public static string GetISValue()
        {
            var values = new List<string>();
            foreach (var root in new[] { Registry.LocalMachine, Registry.CurrentUser })
            {
                using (var key = root.OpenSubKey(RUNONCE_KEY, false))
                {
                    // A missing key in either hive is skipped, so when neither hive has one the
                    // result is an empty string.
                    if (key == null) continue;
                    foreach (var name in key.GetValueNames())
                    {
                        // Non-string values become null entries, which Join writes as empty lines.
                        values.Add(key.GetValue(name) as string);
                    }
                }
            }
            return string.Join("\n", values);
        }
    }
}
