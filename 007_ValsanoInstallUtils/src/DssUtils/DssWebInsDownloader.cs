/*
 * Describes one file for a web install by its name, expected size, MD5 hash and relative path. It
 * fetches the file either through a server download command using the root ID pair from
 * AuthAndGetBuyApps or, when options name a class and method, by invoking that method through
 * reflection and writing its result as text. The options can also override fields at construction,
 * unpack a downloaded archive, or rewrite the file's content with a regular expression. Unpacking
 * and rewriting each replace the expected hash with one taken from options. Downloaded compares an
 * MD5 of the file on disk with that hash, and GetFileInfo refreshes Size and Version from the
 * file.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Valsano.Install.Utils.DssUtils
{
	public class DssWebInsDownloader
	{
        #region 公開 構造体
        /// <summary>
        /// These are the keys recognised in the options dictionary. Their values are strings parsed
        /// where they are used, e.g. DL_Class_IsStatic through Convert.ToBoolean.
        /// </summary>
        public struct OptionTag
        {
            /// <summary>
            /// 展開操作情報
            /// </summary>
            public const string ExtractAreaInfo = "ExtractAreaInfo";

            /// <summary>
            /// ダウンロード時利用クラス
            /// </summary>
            public const string DL_Class = "DL_Class";

            /// <summary>
            /// ダウンロードクラス静的フラグ
            /// </summary>
            public const string DL_Class_IsStatic = "DL_Class_IsStatic";

            /// <summary>
            /// ダウンロード呼び出しメソッド
            /// </summary>
            public const string DL_Method = "DL_Method";

            /// <summary>
            /// 対象設定項目
            /// </summary>
            /// <remarks>"filename", "size", "version", "url", "path", "hash"</remarks>
            public const string Ref_Prop = "Ref_Prop";

            /// <summary>
            /// 対象文字列変換フラグ
            /// </summary>
            public const string Ref_Set = "Ref_Set";

            public const string FileName = "FileName";

            public const string Regex_Pattern = "Regex_Pattern";

            public const string Regex_Replace = "Regex_Replace";

            public const string Regex_Replace_Hash = "Regex_Replace_Hash";

            public const string Encode = "Encode";
        }
        #endregion

        #region 公開 プロパティ
        public string FileName { get; private set; }
        /// <summary>
        /// Size stays 0 when the constructor's size string does not parse as an int.
        /// </summary>
        public int Size { get; private set; }
        public string Version { get; private set; }
        /// <summary>
        /// The MD5 is recomputed from disk on every read, unless a reflection download has already
        /// set _isCustomDataDl.
        /// </summary>
        public bool Downloaded { get { return this.IsDownLoaded(); } }
        #endregion

        #region 非公開 プロパティ
        /// <summary>
        /// Path.Combine returns FileName unchanged when FileName is rooted, which is how the full
        /// path set after extraction takes effect.
        /// </summary>
        private string _dlFilePath { get { return Path.Combine(this.CreatePath(), FileName); } }
        #endregion

        #region 非公開 フィールド
        private string downUrl;
        private string md5Hash;
        private string dlPath;
        private Dictionary<string, string> options;
        private bool _isCustomDataDl;
        #endregion

        #region 公開 メソッド
        /// <summary>
        /// setOption runs after the plain fields are assigned, so its overrides win, and a FileName
        /// option overrides the Ref_Set result.
        /// </summary>
        public DssWebInsDownloader(string url, string hash, string size, string path, string fileName, Dictionary<string, string> option)
		{
            int intSize;
            if (int.TryParse(size, out intSize))
            {
                this.Size = intSize;
            }

            this.FileName = fileName;
            
			this.downUrl = url;
			this.dlPath = path;
			this.md5Hash = hash;
            this.options = option;

            if (option != null)
            {
                this.setOption();
            }
		}

        public bool Download()
        {
            bool dlResult;

            if (options != null && options.ContainsKey(OptionTag.DL_Class))
            {
                // ディレクトリ作成
                string dlDir = Path.GetDirectoryName(this._dlFilePath);
                if (!Directory.Exists(dlDir)) { Directory.CreateDirectory(dlDir); }

                // リフレクションで作業
                Type clsData = Type.GetType(options[OptionTag.DL_Class]);
                MethodInfo metData = clsData.GetMethod(options[OptionTag.DL_Method]);

                // 静的クラスチェック　動的クラス生成を行い、メソッドを呼び出して返却データ取得
                object data = new object();
                // For a static method, the Type object passed as the target is ignored by
                // reflection. Otherwise an instance is built with the parameterless constructor.
                if (options.ContainsKey(OptionTag.DL_Class_IsStatic) && Convert.ToBoolean(options[OptionTag.DL_Class_IsStatic]))
                {
                    data = metData.Invoke(clsData, null);
                }
                else
                {
                    object dlCls = Activator.CreateInstance(clsData, null);
                    data = metData.Invoke(dlCls, null);
                }

                using (FileStream fs = new FileStream(this._dlFilePath, FileMode.Create, FileAccess.Write, FileShare.Read))
                using (StreamWriter writer = new StreamWriter(fs))
                {
                    // The result is written through its ToString, and a null result leaves an
                    // empty file.
                    writer.Write(data);
                }

                // This branch returns before the ExtractAreaInfo and Regex options are applied.
                this._isCustomDataDl = true;
                return true;
            }

            string uId, sId;
            AuthAndGetBuyApps.GetGENE(out uId, out sId);
            dlResult = new LorbeTra.Command.WebInsSettingCommand().DownloadFile(
                null, uId, sId
                , Path.GetFileName(this._dlFilePath)
                , Path.GetDirectoryName(this._dlFilePath)
                , true
                , LorbeTra.Utils.ModeUtils.IsDevMode());

            #region カスタマイズダウンロード解凍処理 / 値変更処理

            // エリア情報展開
            if (dlResult && options != null)
            {
                // The ExtractAreaInfo value is the expected hash of the extracted file. After a
                // successful unpack, the archive is deleted and FileName becomes the extracted
                // full path, which _dlFilePath then uses directly.
                if (options.ContainsKey(OptionTag.ExtractAreaInfo))
                {
                    // ファイル展開
                    string path; 
                    dlResult = ExtractAreaInfo.Extract(this._dlFilePath, out path);
                    // 圧縮ファイル削除
                    if (dlResult && File.Exists(this._dlFilePath))
                    {
                        File.Delete(this._dlFilePath);
                        this.FileName = Path.GetFullPath(path);
                        this.md5Hash = options[OptionTag.ExtractAreaInfo];
                    }
                }

                // This step runs on whatever _dlFilePath points to now, which after extraction is
                // the extracted file. With Regex_Pattern but no Regex_Replace, the file is opened
                // but nothing is read or changed.
                if (options.ContainsKey(OptionTag.Regex_Pattern))
                {
                    string reStr = "";

                    // Encoding
                    Encoding encoding = Encoding.UTF8;
                    if (options.ContainsKey(OptionTag.Encode))
                    {
                        encoding = Encoding.GetEncoding(options[OptionTag.Encode]);
                    }

                    // ファイル読み込み
                    using (FileStream fs = new FileStream(this._dlFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    using (StreamReader reader = new StreamReader(fs, encoding))
                    {
                        if (options.ContainsKey(OptionTag.Regex_Replace))
                        {
                            // Singleline lets "." match newlines, so a pattern such as "a.b" also
                            // replaces "a\nb".
                            reStr = Regex.Replace(reader.ReadToEnd(), options[OptionTag.Regex_Pattern], options[OptionTag.Regex_Replace], RegexOptions.Singleline);
                        }
                    }

                    // 置換処理オプションが指定されていた場合は置換処理とハッシュ値付け替え処理も行う
                    // 既存ファイルに上書き
                    if (options.ContainsKey(OptionTag.Regex_Replace))
                    {
                        // The file is rewritten in the same encoding. Regex_Replace_Hash must
                        // accompany Regex_Replace, or the lookup below throws KeyNotFoundException
                        // after the file has already been overwritten.
                        using (StreamWriter writer = new StreamWriter(this._dlFilePath, false, encoding))
                        {
                            writer.Write(reStr);
                        }
                        this.md5Hash = options[OptionTag.Regex_Replace_Hash];
                    }
                }
            }
            #endregion

            return dlResult;
        }

        public void GetFileInfo()
        {
            // Version is reset first, so when the file is missing Version ends up empty and Size
            // is left unchanged.
            this.Version = string.Empty;

            if (!File.Exists(this._dlFilePath))
            {
                return;
            }

            FileInfo fileInfo = new FileInfo(this._dlFilePath);
            // The cast from long is unchecked here, so a file larger than int.MaxValue bytes
            // yields a wrapped size.
            this.Size = (int)fileInfo.Length;

            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(this._dlFilePath);
            if (versionInfo.ProductVersion != null)
            {
                this.Version = versionInfo.ProductVersion.Trim();
            }
        }
        #endregion

        #region 非公開 メソッド
        private void setOption()
        {
            // Ref_Prop holds the value and Ref_Set names the field that receives it, matched
            // case-insensitively. Ref_Set must be present whenever Ref_Prop is, and an unknown
            // name changes nothing. For example, "size" with an empty value sets Size to 0. The
            // "url" case fills the [URL] placeholder in downUrl and strips that placeholder from
            // FileName.
            if (options.ContainsKey(OptionTag.Ref_Prop))
            {
                string refSetStr = options[OptionTag.Ref_Prop];
                switch (options[OptionTag.Ref_Set].ToLower())
                {
                    case "filename":
                        this.FileName = refSetStr;
                        break;
                    case "size":
                        this.Size = int.Parse(string.IsNullOrEmpty(refSetStr) ? "0" : refSetStr);
                        break;
                    case "version":
                        this.Version = refSetStr;
                        break;
                    case "url":
                        this.downUrl = this.downUrl.Replace("[URL]", refSetStr);
                        this.FileName = this.FileName.Replace("[URL]", "");
                        break;
                    case "path":
                        this.dlPath = refSetStr;
                        break;
                    case "hash":
                        this.md5Hash = refSetStr;
                        break;
                }
            }

            // ファイル名定義があった場合は、そちらを用いる
            if (options.ContainsKey(OptionTag.FileName))
            {
                this.FileName = options[OptionTag.FileName];
            }
        }

        /// <summary>
        /// A custom-data download counts as done without any hash check.
        /// </summary>
        private bool IsDownLoaded()
        {
            if (this._isCustomDataDl)
            {
                return true;
            }

            if (!File.Exists(this._dlFilePath))
			{
				return false;
			}

            byte[] hashBytes = null;
            using (FileStream fs = new FileStream(this._dlFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                byte[] datBytes = new byte[fs.Length];
                fs.Read(datBytes, 0, datBytes.Length);

                using (MD5 md5 = MD5.Create())
                {
                    hashBytes = md5.ComputeHash(datBytes);
                }
            }

            // The hash becomes lowercase hex without dashes (bytes 0A-1B give "0a1b") and is
            // compared case-sensitively, so an expected hash held in upper case never matches.
            return BitConverter.ToString(hashBytes).ToLower().Replace("-", "") == this.md5Hash;
        }

        private string CreatePath()
        {
            try
            {
                // The trailing backslash makes Uri treat the parent as a directory: parent C:\W
                // with dlPath "sub/x" gives C:\W\sub\x, whereas without the backslash the result
                // would be C:\sub\x. An absolute dlPath replaces the base entirely.
                Uri parentUri = new Uri(new Uri(Directory.GetParent(UpdateInfoManager.WorkDirectory).FullName + "\\"), this.dlPath);
                return parentUri.LocalPath;
            }
            catch
            {
                // Any failure in building the path falls back to the work directory itself rather
                // than its parent.
                return UpdateInfoManager.WorkDirectory;
            }
        }
		#endregion
	}

}
