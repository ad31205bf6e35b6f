/*
 * Manages one current KSDX data file inside a KSDX subfolder of the current koji path.
 * Settings.XML in that folder records which file name is current. GetKSDXFileName and
 * ExistsKSDXFile read that record back and report a file only when the folder, the settings file
 * and the named file all exist; otherwise they return an empty string. CopyToDataFolder replaces
 * the folder's contents: it clears old .ksdx, .ckd and .ckd2 files, rewrites the settings record,
 * then copies the new file in, so the record and the copy share the same bare file name.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

namespace Valsano.DekiSpart.KSDX
{
    public static class KSDXUtils
    {
        #region 定数
        const string KSDX_FOLDERNAME = "KSDX";
        const string KSDX_EXTENSION = ".ksdx";
        const string CHECKER_DATA_EXTENSION = ".ckd";
        const string CHECKER_DATA_EXTENSION2 = ".ckd2";
        const string SETTING_FILENAME = "Settings";
        const string LAST_FILENAME = "LastSelectedFileName";
        const string SETTING_XMLFILENAME = "Settings.XML";
        #endregion

        /// <summary> 島台帳のデータフォルダ取得 </summary>
        public static string GetKSDXDataFolder()
        {
            // The koji path is joined by plain concatenation, so it must already end with a
            // separator. The result ends with a backslash so callers can append a bare file name.
            return KojiData.GetKojiData().GetKojiPath() + KSDX_FOLDERNAME + "\\";
        }

        /// <summary> 島台帳データがあるか </summary>
        public static bool ExistsKSDXFile()
        {
            // GetKSDXFileName returns an empty name on any failure, and File.Exists is false for
            // it, so this is true only when the full lookup succeeded.
            return File.Exists(GetKSDXFileName());
        }

        /// <summary> 最後に選択した島台帳データファイル名取得 </summary>
        /// <remarks> 島台帳のデータフォルダパスを取得し、
        /// フォルダ内のSettings.XMLから最後にカレントだったファイル名を取得
        /// その後、データフォルダと名前を合わせてデータフォルダの有無を確認
        /// フォルダが無い場合は空白を返します。 </remarks>
        public static string GetKSDXFileName()
        {
            string foldername = GetKSDXDataFolder();
            if (!Directory.Exists(foldername))
            {
                return "";  // ファイル無し
            }

            // 設定ファイルの存在確認
            if (!File.Exists(foldername + SETTING_XMLFILENAME))
            {
                return "";  // ファイル無し
            }

            //ファイルを有無をチェック
            string filename = foldername + GetLastSelectedFilename(foldername);
            if (File.Exists(filename))
            {
                return filename;    // あった
            }

            return "";  // ファイル無し
        }

        #region 内部関数
        /// <summary>
        /// 最後に選択した島台帳データファイル名取得
        /// </summary>
        static string GetLastSelectedFilename(string foldername)
        {
            // 設定ファイルから最後に選択したファイル名を取得して返す
            XmlDocument doc = new XmlDocument();
            // Clearing the resolver stops Load from fetching external DTDs or entities referenced
            // by the settings file.
            doc.XmlResolver = null;
            // A missing, locked or malformed settings file is treated the same as having no
            // selection.
            try
            {
                doc.Load(foldername + SETTING_XMLFILENAME);
            }
            catch
            {
                return "";
            }

            // The expected layout is a Settings root holding a LastSelectedFileName element whose
            // text is a bare name without a folder, as SaveSettingFile writes it.
            XmlElement root = doc[SETTING_FILENAME];
            if (root != null && root[LAST_FILENAME] != null)
            {
                string str = root[LAST_FILENAME].InnerText;
                if (File.Exists(foldername + str))
                {
                    return str;
                }
            }

            return "";
        }
        #endregion

        /// <summary> 指定された島台帳データを、フォルダに上書きで保存 </summary>
        public static void CopyToDataFolder(string filename)
        {
            string current = GetKSDXFileName();
            // The call is a no-op in two cases: an exact string match with the current file, or,
            // when a current file exists, the same full path ignoring case. The second case stops
            // a relative or differently cased path to the current file from being deleted before
            // it is copied onto itself.
            if (filename == current
                || (current != "" && File.Exists(filename)
                    && string.Equals(Path.GetFullPath(filename), Path.GetFullPath(current), StringComparison.OrdinalIgnoreCase)))
            {
                return; // 現行ファイルを指定したなら何もしない
            }

            // This is checked before anything is deleted, so a bad path leaves the current data
            // untouched.
            if (!File.Exists(filename))
            {
                return; // fileがない場合はなにもしない
            }

            // 既に保存されている"KSDX"にある島台帳データファイル(※.ksdx,.ckd,.ckd2)は全て削除します
            DeleteKSDXFiles();

            string foldername = GetKSDXDataFolder();
            if (!Directory.Exists(foldername))
            {
                // The folder is needed on first use, because both Settings.XML and the copied file
                // are written into it.
                Directory.CreateDirectory(foldername);
            }

            // 設定ファイルを書き換え
            SaveSettingFile(filename, foldername);

            // ファイルを現行データフォルダに保存上書き
            File.Copy(filename, foldername + Path.GetFileName(filename), true);
        }

        #region 内部関数
        /// <summary> (フォルダのXMLを書き換えて最後に開いていたファイル名を変えます) </summary>
        static void SaveSettingFile(string filename, string foldername)
        {
            //設定ファイルを書き換える
            XmlDocument doc = new XmlDocument();
            XmlDeclaration declaration = doc.CreateXmlDeclaration("1.0", "Shift_JIS", null);
            doc.AppendChild(declaration);

            XmlElement root = doc.CreateElement(SETTING_FILENAME);
            XmlElement eLastSelFile = doc.CreateElement(LAST_FILENAME);
            // Only the bare file name is stored, matching the copy made into the data folder under
            // the same name.
            eLastSelFile.InnerText = Path.GetFileName(filename);
            root.AppendChild(eLastSelFile);
            doc.AppendChild(root);

            // The Shift_JIS declaration sets the encoding that XmlDocument.Save uses. The whole
            // file is replaced, so only one name is ever recorded.
            doc.Save(foldername + SETTING_XMLFILENAME);
        }

        /// <summary> データフォルダ内の島ファイルを全て削除 </summary>
        static void DeleteKSDXFiles()
        {
            string foldername = GetKSDXDataFolder();
            if (Directory.Exists(foldername))
            {
                List<string> FileNameList = new List<string>();
                // Settings.XML matches none of the three patterns, so it survives here and is
                // overwritten afterwards by SaveSettingFile.
                FileNameList.AddRange(Directory.GetFiles(foldername,"*" + KSDX_EXTENSION));
                FileNameList.AddRange(Directory.GetFiles(foldername,"*" + CHECKER_DATA_EXTENSION));
                FileNameList.AddRange(Directory.GetFiles(foldername, "*" + CHECKER_DATA_EXTENSION2));

                foreach (string filename in FileNameList)
                {
                    File.Delete(filename);
                }
            }
        }
        #endregion
    }
}
