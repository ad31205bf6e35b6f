/*
 * Detects the installed Office version from the Windows registry, one application at a time.
 * GetApplicationVersion reads the version suffix of the application's CurVer entry. Major versions
 * up to 12 map straight through get_ver. Versions 14, 15 and 16 are resolved further: the
 * executable is located from the CLSID's LocalServer32 command line under both the 32-bit and the
 * 64-bit registry view, and FileUtility is asked whether it is a 32-bit image. GetOfficeVersion
 * tries the applications in enum order and returns the first known result, and the remaining
 * predicates classify a VER value by release and bitness.
 */
using System;
using Microsoft.Win32;
using System.IO;
using System.Windows.Forms;

namespace Valsano.Utils.Office
{
    public class OfficeVersion
    {
        // APPの種類
        public enum APP
        {
            /// <summary>
            /// APP_FIRST and APP_WORD share 0, so loops start at Word. APP_COUNT is a count
            /// sentinel, not an application, and get_CLSID throws for it.
            /// </summary>
            APP_FIRST = 0,
            APP_WORD = 0,
            APP_EXCEL,
            APP_OUTLOOK,
            APP_ACCESS,
            APP_POWERPOINT,
            APP_COUNT,
        }
        // O365や途中ビルド等は除く
        public enum VER
        {
            /// <summary>
            /// VER_UNKNOWN is the result of every failure path, including an unmapped major version
            /// such as 13.
            /// </summary>
            VER_UNKNOWN = 0,
            VER_95,
            VER_97,
            VER_2000,
            VER_XP,
            VER_2003,
            VER_2007,
            VER_2010_x86,
            VER_2010_x64,
            VER_2013_x86,
            VER_2013_x64,
            VER_2016_x86,
            VER_2016_x64,
        };

        /// <summary>
        /// Maps an APP value to its COM ProgID, which GetApplicationVersion uses as the key name
        /// under HKEY_CLASSES_ROOT.
        /// </summary>
        static string get_CLSID(APP app)
        {
            switch (app)
            {
                // APP_FIRST equals APP_WORD, so this case covers Word.
                case APP.APP_FIRST:		return "Word.Application";
                case APP.APP_EXCEL:		return "Excel.Application";
                case APP.APP_OUTLOOK:	return "Outlook.Application";
                case APP.APP_ACCESS:	return "Access.Application";
                case APP.APP_POWERPOINT: return "Powerpoint.Application";
                default:
                    throw new Exception("未知のOffice Optionが指定されました。");
            }
        }
        // Officeバージョン判別
        static bool get_ver(string str, out VER ver)
        {
            // ver is reset first so that it is VER_UNKNOWN on every false return.
            ver = OfficeVersion.VER.VER_UNKNOWN;

            // Only majors 7 to 12 resolve here. 14, 15 and 16 return false so the caller's bitness
            // check can handle them, and any other text also returns false.
            if ("7" == str)
                ver = OfficeVersion.VER.VER_95;
            else if ("8" == str)
                ver = OfficeVersion.VER.VER_97;
            else if ("9" == str)
                ver = OfficeVersion.VER.VER_2000;
            else if ("10" == str)
                ver = OfficeVersion.VER.VER_XP;
            else if ("11" == str)
                ver = OfficeVersion.VER.VER_2003;
            else if ("12" == str)
                ver = OfficeVersion.VER.VER_2007;
            else if ("14" == str)
                return false;
            else if ("15" == str)
                return false;
            else if ("16" == str)	// 2016
                return false;
            else
                return false;

            return true;
        }

        //------------------------------
        // Officeのバージョンを取得する(指定Appは取れない)
        public static VER GetOfficeVersion()
        {
            // Tries Word, Excel, Outlook, Access, then PowerPoint, and returns the first
            // application that yields a known version. Stopping before APP_COUNT keeps get_CLSID
            // from throwing.
            for (int i = (int)APP.APP_FIRST; i < (int)APP.APP_COUNT; ++i)
            {
                VER ver = GetApplicationVersion((APP)i);
                if (ver != VER.VER_UNKNOWN)
                    return ver;
            }

            return VER.VER_UNKNOWN;
        }

        //------------------------------
        // Office.Applicationのバージョンを取得する
        public static VER GetApplicationVersion(APP app)
        {
            string appName = get_CLSID(app);

            ExtRegistry reg1 = new ExtRegistry(Registry.ClassesRoot, appName, "CurVer", false);
            // The value is expected in the form "Excel.Application.15". An empty or absent value
            // gives VER_UNKNOWN.
            string str = reg1.ReadString("", "");

            if (string.IsNullOrEmpty(str))
                return VER.VER_UNKNOWN;

            //14.0以下はここに記録される                                                                                           
            int dot = str.LastIndexOf('.');
            if (dot < 0)
                return VER.VER_UNKNOWN;

            // Takes the text after the last dot, for example "15" from "Excel.Application.15".
            string verStr = str.Substring(dot + 1, str.Length - dot - 1);

            //2007以下ならこれでOK
            VER ver;
            // A true result here is final, with no executable lookup.
            if (get_ver(verStr, out ver))
                return ver;

            //2010以上は以下で判定する
            //AccessのみCLSIDが設定されていないので要注意
            if (("14" == verStr) || ("15" == verStr) || ("16" == verStr))
            {
                //一応CLSIDをみる
                ExtRegistry reg2 = new ExtRegistry(Registry.ClassesRoot, appName, "CLSID", false);
                // The ProgID's CLSID value names the class key whose LocalServer32 entry holds the
                // executable's command line. Without it the version can't be resolved.
                string strCLSID = reg2.ReadString("", "");

                if (string.IsNullOrEmpty(strCLSID))
                    return VER.VER_UNKNOWN;

                const string EXT = ".EXE";

                //1. 32/64はCLSIDのLocalServer32に記録される
                string path1_x86 = "";
                // The same CLSID key is opened once in the X86 mode and once in the X64 mode of
                // RegistryEx, and each view's command line is parsed separately.
                RegistryKeyEx regkey1 = RegistryEx.ClassesRoot.OpenSubKey(@"CLSID\" + strCLSID + @"\LocalServer32", false, RegistryKeyEx.Mode.X86);
                if (regkey1 != null)
                {
                    // The command line may be unquoted or quoted. The search runs on an
                    // upper-cased copy, but the cut is taken from the original, so the path keeps
                    // its case.
                    string wk1 = regkey1.GetValue("", "").ToString();        //文字列なので

                    //C:\Program Files\Microsoft Office 15\root\office15\EXCEL.EXE /automation - Embedding
                    int pos = wk1.ToUpper().LastIndexOf(EXT + " ");
                    if (pos >= 0)
                    {
                        // Keeps everything up to and including ".EXE". The match needs a space
                        // after it, so a value that ends right at .EXE matches neither form and
                        // leaves the path empty.
                        path1_x86 = wk1.Substring(0, pos + EXT.Length);
                    }

                    if (String.IsNullOrEmpty(path1_x86) && wk1.Length > 0)
                    {
                        //"C:\Program Files\Microsoft Office 15\root\office15\EXCEL.EXE" /automation - Embedding
                        string wk2 = EXT + "\"";
                        pos = wk1.ToUpper().LastIndexOf(wk2 + " ");
                        if (pos >= 0)
                        {
                            // For the quoted form "C:\X\EXCEL.EXE" /a, the match is at index 11,
                            // and Substring(1, 14) drops the opening quote and returns
                            // C:\X\EXCEL.EXE.
                            path1_x86 = wk1.Substring(1, pos + EXT.Length - 1);		// 最初の"は除く
                        }
                    }
                }
                string path1_x64 = "";
                // The value from the 64-bit view is parsed the same way as the 32-bit one above.
                RegistryKeyEx regkey2 = RegistryEx.ClassesRoot.OpenSubKey(@"CLSID\" + strCLSID + @"\LocalServer32", false, RegistryKeyEx.Mode.X64);
                if (regkey2 != null)
                {
                    string wk1 = regkey2.GetValue("", "").ToString();
                    //C:\Program Files\Microsoft Office 15\root\office15\EXCEL.EXE /automation - Embedding
                    int pos = wk1.ToUpper().LastIndexOf(EXT + " ");
                    if (pos >= 0)
                    {
                        path1_x64 = wk1.Substring(0, pos + EXT.Length);
                    }

                    if (String.IsNullOrEmpty(path1_x64) && wk1.Length > 0)
                    {
                        //"C:\Program Files\Microsoft Office 15\root\office15\EXCEL.EXE" /automation - Embedding
                        string wk2 = EXT + "\"";
                        pos = wk1.ToUpper().LastIndexOf(wk2 + " ");
                        if (pos >= 0)
                        {
                            path1_x64 = wk1.Substring(1, pos + EXT.Length - 1);		// 最初の"は除く
                        }
                    }
                }

                // Neither view gave a path, so there is nothing to inspect.
                if (String.IsNullOrEmpty(path1_x64) && String.IsNullOrEmpty(path1_x86))
                    return VER.VER_UNKNOWN;

                string path1 = "";
                // The 64-bit path wins when its file exists, and the 32-bit path is used only
                // otherwise. A path whose file is missing is ignored.
                if ((String.IsNullOrEmpty(path1_x64) == false) && (File.Exists(path1_x64)))
                    path1 = path1_x64;
                else if ((String.IsNullOrEmpty(path1_x86) == false) && (File.Exists(path1_x86)))
                    path1 = path1_x86;

                if (String.IsNullOrEmpty(path1) == false)
                {
                    bool is32bit;
                    // Bitness is read from the executable itself through FileUtility, not from the
                    // registry view that held the path.
                    is32bit = FileUtility.Is32BitApplication( path1);

                    // 14 maps to 2010 and 15 maps to 2013. The remaining case, 16, maps to 2016.
                    if ("14" == verStr)
                    {
                        if (!is32bit)
                            return VER.VER_2010_x64;
                        else
                            return VER.VER_2010_x86;
                    }
                    else if ("15" == verStr)
                    {
                        if (!is32bit)
                            return VER.VER_2013_x64;
                        else
                            return VER.VER_2013_x86;
                    }
                    else if (!is32bit)
                        return VER.VER_2016_x64;
                    else
                        return VER.VER_2016_x86;
                }
                else
                {
                    return VER.VER_UNKNOWN;
                }
            }

            // Reached for any major that get_ver does not map and that is not 14, 15 or 16.
            return VER.VER_UNKNOWN;
        }
        //------------------------------------------

        // 64ビット？
        public static bool Is64BitApplication( VER ver)
        {
            // Only the three x64 members count. VER_UNKNOWN and every version before 2010 return
            // false.
            switch (ver)
            {
                case VER.VER_2010_x64:
                case VER.VER_2013_x64:
                case VER.VER_2016_x64:
                    return true;
                default:
                    return false;
            }
        }
        // 2013以上か
        public static bool IsOver2013( VER ver)
        {
            // These predicates list the members explicitly instead of comparing enum order. A new
            // VER member is therefore matched by none of them until it is added to the relevant
            // case lists.
            switch (ver)
            {
                case VER.VER_2013_x86:
                case VER.VER_2013_x64:
                case VER.VER_2016_x86:
                case VER.VER_2016_x64:
                    return true;
                default:
                    return false;
            }
        }

        // 2010以上か
        public static bool IsOver2010(VER ver)
        {
            switch (ver)
            {
                case VER.VER_2010_x86:
                case VER.VER_2010_x64:
                case VER.VER_2013_x86:
                case VER.VER_2013_x64:
                case VER.VER_2016_x86:
                case VER.VER_2016_x64:
                    return true;
                default:
                    return false;
            }
        }

        // 2007以上か
        public static bool IsOver2007(VER ver)
        {
            switch (ver)
            {
                // VER_2007 is the only single-edition member included here; earlier versions
                // return false.
                case VER.VER_2007:
                case VER.VER_2010_x86:
                case VER.VER_2010_x64:
                case VER.VER_2013_x86:
                case VER.VER_2013_x64:
                case VER.VER_2016_x86:
                case VER.VER_2016_x64:
                    return true;
                default:
                    return false;
            }
        }

        // 2016バージョンか
        public static bool Is2016(VER ver)
        {
            switch (ver)
            {
                case VER.VER_2016_x86:
                case VER.VER_2016_x64:
                    return true;
                default:
                    return false;
            }
        }

        // 2013バージョンか
        public static bool Is2013(VER ver)
        {
            switch (ver)
            {
                case VER.VER_2013_x86:
                case VER.VER_2013_x64:
                    return true;
                default:
                    return false;
            }
        }
        // 2010バージョンか
        public static bool Is2010(VER ver)
        {
            switch (ver)
            {
                case VER.VER_2010_x86:
                case VER.VER_2010_x64:
                    return true;
                default:
                    return false;
            }
        }

        // 2007バージョンか
        public static bool Is2007(VER ver)
        {
            switch (ver)
            {
                case VER.VER_2007:
                    return true;
                default:
                    return false;
            }
        }
    }
}
