/*
 * Reads and writes Excel add-in registration under HKEY_CURRENT_USER. It covers an add-in key's
 * LoadBehavior value, the copying of add-in and VSTO inclusion entries from template keys under
 * HKEY_LOCAL_MACHINE, and checks of Excel's disabled-items list and add-in security settings. The
 * installed Excel version, fetched from OfficeVersion on each call, chooses both the registry
 * access path and the version-numbered root such as Office\16.0\Excel\. The 64-bit view goes
 * through RegistryKeyEx, and the other cases use ExtRegistry or Microsoft.Win32.Registry. All
 * paths are built from the static string fields, so every helper agrees on where the keys live.
 */
using System;
using Microsoft.Win32;
using System.Security.Cryptography;
using Valsano.Utils;

namespace Valsano.Utils.Office.Excel
{
    /// <summary>
    /// アドインマネージャー
    /// </summary>
    public class ExcelAddInManager
    {
        public static string SOFTWARE = "Software";
        public static string CLASSES = SOFTWARE + @"\Classes";
        public static string CLSID = CLASSES + @"\CLSID";
        static string MS = SOFTWARE + @"\Microsoft\Office";
        /// <summary>
        /// Resolves to Software\Microsoft\Office\Excel\AddIns; each add-in's ProgID is a subkey
        /// holding its LoadBehavior.
        /// </summary>
        public static string EXCEL_ADDINS = MS + @"\Excel\AddIns";
        /// <summary>
        /// Template source under HKEY_LOCAL_MACHINE that CreateRegistryEntry copies into
        /// EXCEL_ADDINS for the current user.
        /// </summary>
        public static string EXCEL_ADDINS_TEMP = SOFTWARE + @"\Lormedor\Excel\AddIns";
        public static string REG_KEY_LOAD_BEHAVIOR = "LoadBehavior";
        public static string OPTIONS = "Options";
        public static string OPTIONS_MAXIMIZED = "Maximized";
        static string VS = SOFTWARE + @"\Microsoft\VSTO";
        public static string VSTO_INCLUSION = VS + @"\Security\Inclusion";
        /// <summary>
        /// Template source that CreateRegistryEntry copies into VSTO_INCLUSION for the current
        /// user.
        /// </summary>
        public static string VSTO_INCLUSION_TEMP = SOFTWARE + @"\Lormedor\Excel\Inclusion";
        /// <summary>
        /// Relative paths appended to the version root from GetOffice2007_RegRootPath, which
        /// already ends in a backslash.
        /// </summary>
        private static string DISABLED_ITEMS = @"Resiliency\DisabledItems";
        private static string SECURITY = "Security";

        /// <summary>
        /// レジストリエントリ
        /// </summary>
        private static ExtRegistry RootReg()
        {
            // Opens the add-ins key under HKEY_CURRENT_USER; callers set Section to the add-in's
            // ProgID before reading or writing.
            return new ExtRegistry(Registry.CurrentUser, EXCEL_ADDINS, "", false);
        }
        private static ExtRegistry CLSRootReg()
        {
            return new ExtRegistry(Registry.CurrentUser, CLASSES, "", false);
        }

        /// <summary>
        /// 読込み動作取得
        /// </summary>
        public static bool GetLoadBehavior(string programId, out LoadBehaviors value)
        {
            OfficeVersion.VER ver = OfficeVersion.GetApplicationVersion(OfficeVersion.APP.APP_EXCEL);
            if (OfficeVersion.Is64BitApplication(ver) == true) {
                RegistryKeyEx key = RegistryEx.CurrentUser.OpenSubKey(EXCEL_ADDINS + @"\" + programId, true, RegistryKeyEx.Mode.X64);
                if (key != null) {
                    // A missing value defaults to -1, which becomes a negative enum value, so the
                    // method returns false with that value in the out parameter.
                    value = (LoadBehaviors)int.Parse(key.GetValue(REG_KEY_LOAD_BEHAVIOR, -1).ToString());
                    if (value < 0) {
                        return false;
                    }
                    return true;
                }
                else {
                    // With no add-in key in the 64-bit view, the out value is Disconnect and the
                    // result is false.
                    value = LoadBehaviors.Disconnect;
                    return false;
                }
            }
            else {
                ExtRegistry reg = RootReg();
                reg.Section = programId;
                // Same -1 default as the 64-bit branch; any negative value read here also returns
                // false.
                value = (LoadBehaviors)reg.ReadInteger(REG_KEY_LOAD_BEHAVIOR, -1);
                if (value < 0) {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 読込み動作設定
        /// </summary>
        public static void SetLoadBehavior(string programId, LoadBehaviors vlaue)
        {
            OfficeVersion.VER ver = OfficeVersion.GetApplicationVersion(OfficeVersion.APP.APP_EXCEL);
            if (OfficeVersion.Is64BitApplication(ver) == true) {
                RegistryKeyEx key = RegistryEx.CurrentUser.OpenSubKey(EXCEL_ADDINS + @"\" + programId, true, RegistryKeyEx.Mode.X64);
                // When the key is absent in the 64-bit view, nothing is written and no error is
                // raised.
                if (key != null) {
                    key.SetValue(REG_KEY_LOAD_BEHAVIOR, (int)vlaue);
                }
            }
            else {
                ExtRegistry reg = RootReg();
                reg.Section = programId;
                reg.WriteInteger(REG_KEY_LOAD_BEHAVIOR, (int)vlaue);
            }
        }

        /// <summary>
        /// レジストリエントリを作成する
        /// </summary>
        /// <param name="progId"></param>
        /// <param name="clsId"></param>
        public static void CreateRegistryEntry(string progId, string clsId)
        {
            OfficeVersion.VER ver = OfficeVersion.GetApplicationVersion(OfficeVersion.APP.APP_EXCEL);

            //Office2010以降か
            if (OfficeVersion.IsOver2010(ver) == true) {
                RegistryKeyEx.Mode mode = (OfficeVersion.Is64BitApplication(ver) == true ? RegistryKeyEx.Mode.X64 : RegistryKeyEx.Mode.X86);
                RegistryKeyEx keyTemp = RegistryEx.LocalMachine.OpenSubKey(EXCEL_ADDINS_TEMP + @"\" + progId, mode);
                RegistryKeyEx keyTempInc = RegistryEx.LocalMachine.OpenSubKey(VSTO_INCLUSION_TEMP, mode);
                RegistryKeyEx key = RegistryEx.CurrentUser.CreateSubKey(EXCEL_ADDINS + @"\" + progId, mode);
                RegistryKeyEx keyInc = RegistryEx.CurrentUser.CreateSubKey(VSTO_INCLUSION, mode);

                // Both template keys must exist; otherwise RegistryNotFoundException tells the
                // user to reinstall.
                if (keyTemp == null || keyTempInc == null) {
                    throw new RegistryNotFoundException("必要なレジストリエントリが見つかりません。\n再インストールしてください。");
                }

                // Copies values and subkeys recursively, so destination values with the same names
                // are overwritten by the template's.
                AddKeys(keyTemp, key, mode);
                AddKeys(keyTempInc, keyInc, mode);
            }
        }
        /// <summary>
        /// レジストリエントリがあるか
        /// </summary>
        public static bool ExistsRegistryEntry(string progId)
        {
            // Checks only the process's default registry view under HKEY_CURRENT_USER, unlike the
            // version-aware methods above.
            return Registry.CurrentUser.OpenSubKey(EXCEL_ADDINS + @"\" + progId) != null;
        }
        /// <summary>
        /// キーコピー
        /// </summary>
        private static void AddKeys(RegistryKey skey, RegistryKey dkey)
        {
            // Copies every value first, then creates each subkey under the destination and
            // recurses into it.
            string[] valueNames = skey.GetValueNames();
            foreach (string valName in valueNames) {
                dkey.SetValue(valName, skey.GetValue(valName));
            }
            string[] subKeys = skey.GetSubKeyNames();
            foreach (string subName in subKeys) {
                RegistryKey sSubKey = skey.OpenSubKey(subName);
                RegistryKey dSubKey = dkey.CreateSubKey(subName);
                AddKeys(sSubKey, dSubKey);
            }
        }
        /// <summary>
        /// Same recursive copy as the overload above, but each subkey on both sides is opened or
        /// created with the given view mode.
        /// </summary>
        private static void AddKeys(RegistryKeyEx skey, RegistryKeyEx dkey, RegistryKeyEx.Mode mode)
        {
            string[] valueNames = skey.GetValueNames();
            foreach (string valName in valueNames) {
                dkey.SetValue(valName, skey.GetValue(valName));
            }
            string[] subKeys = skey.GetSubKeyNames();
            foreach (string subName in subKeys) {
                // Subkeys are opened in the same view as the parent keys.
                RegistryKeyEx sSubKey = skey.OpenSubKey(subName, mode);
                RegistryKeyEx dSubKey = dkey.CreateSubKey(subName, mode);
                AddKeys(sSubKey, dSubKey, mode);
            }
        }

        /// <summary>
        /// 使用できないアドインが選択されているかどうか
        /// </summary>
        internal static bool IsUnAvailableAddInChecked(string appName)
        {
            // Starts as true, meaning no disabled entry was found; it turns false only when an
            // entry's second decoded string contains appName, compared case-insensitively, e.g.
            // "AddIn" matches "MyAddIn 2007".
            bool res = true;

            OfficeVersion.VER ver = OfficeVersion.GetApplicationVersion(OfficeVersion.APP.APP_EXCEL);

            //Office2007以降
            string key = GetOffice2007_RegRootPath(ver);
            // An empty root means the version is outside the mapping; then the disabled list is
            // not checked and the result stays true.
            if (key != "") {
                key = key + DISABLED_ITEMS;
                RegistryKey rkey = Registry.CurrentUser.OpenSubKey(key);
                if (rkey != null) {
                    string[] valueNames = rkey.GetValueNames();
                    foreach (string valName in valueNames) {
                        //HKCU\Software\Microsoft\Office\14.0\Excel\Resiliency\DisabledItems
                        //Path～アドインのファイルパス
                        //FriendlyName～アドイン登録フォーム名

                        byte[] bin = (byte[])rkey.GetValue(valName, null);
                        // Null or malformed data decodes to null, and that entry is skipped
                        // without changing res.
                        string[] bins = GetValuesFromBinaryOfOffice2007AddInInfo(bin);
                        if (bins != null && bins.Length >= 2) {
                            res = bins[1].ToLower().Contains(appName.ToLower()) == false;
                        }
                        // Stops at the first match; otherwise a later non-matching entry would set
                        // res back to true.
                        if (res == false) {
                            break;
                        }
                    }
                    rkey.Close();
                }
            }

            return res;
        }

        /// <summary>
        /// セキュリティでブロックされるアドインが選択されているかどうか
        /// </summary>
        internal static bool IsBlockSecurityAddInChecked()
        {
            bool res = false;

            OfficeVersion.VER ver = OfficeVersion.GetApplicationVersion(OfficeVersion.APP.APP_EXCEL);

            //Office2010以降
            if (OfficeVersion.IsOver2010(ver) == true) {
                string key = GetOffice2007_RegRootPath(ver);
                if (key != "") {
                    key = key + SECURITY;
                    RegistryKey rkey = Registry.CurrentUser.OpenSubKey(key);
                    if (rkey != null) {
                        // Either value set to anything other than "0" counts as blocked; missing
                        // values default to "0".
                        bool bDisable = (rkey.GetValue("DisableAllAddins", "0").ToString() != "0");
                        bool bReqAddin = (rkey.GetValue("RequireAddinSig", "0").ToString() != "0");
                        res = bDisable || bReqAddin;
                        rkey.Close();
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// office2007ルートパス取得
        /// </summary>
        internal static string GetOffice2007_RegRootPath(OfficeVersion.VER ver)
        {
            string res = "";

            // Maps each known version to its Office registry version number; Office 2000 and
            // unknown versions reach default and return the empty string that callers test for.
            switch (ver) {
                case OfficeVersion.VER.VER_XP:
                    res = @"\10.0";
                    break;
                case OfficeVersion.VER.VER_2003:
                    res = @"\11.0";
                    break;
                case OfficeVersion.VER.VER_2007:
                    res = @"\12.0";
                    break;
                case OfficeVersion.VER.VER_2010_x86:
                case OfficeVersion.VER.VER_2010_x64:
                    res = @"\14.0";
                    break;
                case OfficeVersion.VER.VER_2013_x86:
                case OfficeVersion.VER.VER_2013_x64:
                    res = @"\15.0";
                    break;
                case OfficeVersion.VER.VER_2016_x86:
                case OfficeVersion.VER.VER_2016_x64:
                    res = @"\16.0";
                    break;
                default:
                    return "";
            }
            // Example: VER_2016_x86 gives Software\Microsoft\Office\16.0\Excel\ with a trailing
            // backslash.
            return MS + res + @"\Excel\";
        }
        /// <summary>
        /// アドイン登録情報のバイナリ指定のものから取り出す
        /// </summary>
        private static string[] GetValuesFromBinaryOfOffice2007AddInInfo(byte[] values)
        {
            // 参考;http://www.codeproject.com/Articles/9940/Registry-Value-Editor
            // リソースモニタでキー変更モニタしてもわからない

            if (values == null || values.Length < 12) {
                // At least 12 bytes are needed for the three 32-bit integers read below.
                return null;
            }
            try {
                System.IO.BinaryReader reader = new System.IO.BinaryReader(new System.IO.MemoryStream(values));
                // The first 32-bit integer is skipped; the next two are the byte lengths of the
                // two UTF-16 strings that follow the 12-byte header.
                reader.ReadInt32();
                int iLen1 = reader.ReadInt32();
                int iLen2 = reader.ReadInt32();
                // Each length must leave room for the two bytes dropped when the string is
                // decoded.
                if (iLen1 < 2 || iLen2 < 2) {
                    return null;
                }
                // Rejects lengths that run past the buffer; e.g. iLen1 = 10 and iLen2 = 6 need at
                // least 28 bytes.
                if (values.Length < (12 + iLen1 + iLen2)) {
                    return null;
                }

                // Each string leaves out its final two bytes; with iLen1 = 10, the first string is
                // bytes 12 to 19 (four UTF-16 characters), and the second string starts at offset
                // 22.
                string s1 = System.Text.Encoding.Unicode.GetString(values, 12, iLen1 - 2);
                string s2 = System.Text.Encoding.Unicode.GetString(values, 12 + iLen1, iLen2 - 2);
                return (new string[] { s1, s2 });
            }
            catch {
                // Any exception during decoding yields null, the same as the other invalid cases.
                return null;
            }
        }
    }
    /// <summary>
    /// レジストリエラー
    /// </summary>
    public class RegistryNotFoundException : System.Exception
    {
        public RegistryNotFoundException(string message)
            : base(message)
        {
        }
    }
}
