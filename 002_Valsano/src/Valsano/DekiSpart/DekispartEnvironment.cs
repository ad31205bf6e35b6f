/*
 * Resolves the product's install folder and the folders under it, works out which product edition
 * is running, and supplies that edition's title, bitmap and icon. KsEnvironment's static
 * constructor registers a DekispartEnvironment with LormedorEnvironmentWrapper unless an
 * environment is already set, and the common-files and temp-path calls go through that wrapper, so
 * another registered environment changes their results. The install folder, OEM kind and user ID
 * are cached in static fields after the first lookup. Most folder getters append a sub-folder name
 * directly to GetLormedorPath.
 */
using System;
using System.Text;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

using Valsano.Utils;
using Valsano.Utils.Drawing;

namespace Valsano.DekiSpart
{
    public class KsEnvironment
    {
        #region Setter Getter

        // 企異人指定のフォルダを取得した場合、キャッシュしておくための変数
        static internal void SetLormedorPath(string path)
        {
            // A non-empty value here short-circuits GetLormedorPath; an empty string makes the
            // next call search again.
            lormedorPath = path;
        }
        /// <summary>
        /// Cache for GetLormedorPath.
        /// </summary>
        static string lormedorPath;

        /// <summary>
        /// Cache for GetOEMKind; NONE means it has not been worked out yet.
        /// </summary>
        static OEM_KIND oemKind;
        public enum OEM_KIND
        {
            NONE = -1,
            DEKISPART = 0,
            RAKURAKU = 1
        }
        #endregion // Setter Getter
        #region OEM固有設定
        public const String DEKISPART_TITLE="デキスパート";
        public const String RAKURAKU_TITLE="らくらくくん";
        #endregion // OEM固有設定
        /// <summary>
        /// Initialize.
        /// スタティックコンストラクタは最初に参照されたクラスで行うようにするため、
        /// 空のメソッドを準備しておいてそちらを参照するようにする
        /// </summary>
        static KsEnvironment()
        {
            // The empty string is the "not yet resolved" marker tested in GetLormedorPath, and
            // NONE is the marker tested in GetOEMKind.
            lormedorPath = "";
            oemKind = OEM_KIND.NONE;
            // Only registers the Dekispart environment when no other environment has been set, so
            // an environment set earlier is kept.
            if (!LormedorEnvironmentWrapper.HasEnvironment())
            {
                LormedorEnvironmentWrapper.SetEnvironment(new DekispartEnvironment());
            }
        }
    	/// <summary>
    	/// Has no body; calling it is enough to make the static constructor run.
    	/// </summary>
    	public static void SetEnvironment()
        {

        }
        public static string GetAppFullPath()
        {
            return Application.ExecutablePath;
        }
        
        /// <summary>
        /// 企異人で使用しているプログラムが存在するパスを返す
        /// </summary>
        public static string GetAppPath()
        {
            // PathString.GetPath keeps the folder part of the executable's full path.
            PathString p = new PathString(GetAppFullPath());
            return p.GetPath();
        }

        /// <summary>
        /// Utilsが格納されている場所を取得する
        /// </summary>
        public static string GetUtilsPath()
        {
            // Uses the assembly that holds this code, so the result depends on where the Utils
            // assembly was loaded from rather than on the running executable.
            PathString p = new PathString(SystemEnvironmentUtility.GetAssemblyPathName(System.Reflection.Assembly.GetExecutingAssembly()));
            return p.GetPath();
        }

        /// <summary>
        /// 企異とディレクトリおよび、INIファイルなどを格納するルートを返す
        /// </summary>
        public static string GetLormedorPath()
        {
            // Returns the cached value when a folder was already found or was set through
            // SetLormedorPath.
            if (lormedorPath != "")
                return lormedorPath;

            // The search starts from the folder CutDir derives from the Utils assembly path; if
            // DssWin.exe is there, that folder is used as is.
            PathString p = new PathString(GetUtilsPath());
            p.CutDir();
            PathString t = new PathString(p.Path + "DssWin.exe"); // 企異とDLLはUtilsと同じ場所にある
            if (!t.IsFileExists())
            {		// ExeのみUtilsの上のフォルダに格納されたケースに対応
                // When DssWin.exe is missing, the "Install Folder" value from the default
                // ExtRegistry location is read first.
                ExtRegistry reg = new ExtRegistry();
                reg.UseAppName = false;
                String s = reg.ReadString("Install Folder", "");
                if (s == "")
                {
                    // Otherwise HKLM SoftWare\Lormedor is read, and the folder derived from the
                    // Utils path is kept when that value is missing as well.
                    reg = new ExtRegistry(Registry.LocalMachine, "SoftWare\\Lormedor", "", false);
                    s = reg.ReadString("Install Folder", p.Path);
                }
                p.Path = s;
                p.FolderString();
            }
            // The result is cached, so later registry changes are not seen until SetLormedorPath
            // resets the cache.
            lormedorPath = (string)p;
            return (string)p;
        }
        /// <summary>
        /// 共通フォルダを返す
        /// </summary>
        public static string GetCommonFilesPath()
        {
            return LormedorEnvironmentWrapper.GetCommonFilesPath();
        }
        /// <summary>
        /// 共通DLLのパスを返す
        /// Kenmnu.dllなど
        /// </summary>
        public static string GetCommonFilesBinPath()
        {
            return LormedorEnvironmentWrapper.GetCommonFilesBinPath();
        }
        /// <summary>
        /// アセンブリが格納されている場所を取得する
        /// </summary>
        /// <returns></returns>
        public static string GetLormedorAssemblyPath()
        {
            return GetUtilsPath();
        }
        /// <summary>
        /// KsCvCadフォルダを返す
        /// </summary>
        /// <returns></returns>
        public static string GetKsCvCadPath()
        {
            return GetLormedorPath() + "KsCvCad\\";
        }
        /// <summary>
        /// メニューデータが格納されているパスを返す
        /// </summary>
        /// <returns></returns>
        public static string GetMenuDatPath()
        {
            return GetLormedorPath() + "Menu\\Dat\\";
        }
        /// <summary>
        /// Menu\Res\Imgフォルダを返す
        /// </summary>
        /// <returns></returns>
        public static string GetMenuResImgPath()
        {
            return GetLormedorPath() + "Menu\\Res\\Img\\";
        }

        /// <summary>
        /// 他機能のライセンスをチェックする場合などに使用するマスター検索位置を返す
        /// 現在はKentemと同じ場所として定義されているが将来のために
        /// 独自で関数を定義する
        /// </summary>
        public static string GetMasterPath()
        {
            return GetLormedorPath();
        }
        /// <summary>
        /// 一時フォルダのパスを取得する
        /// </summary>
        public static string GetTempPath()
        {
            return LormedorEnvironmentWrapper.GetTempPath();
        }
        /// <summary>
        /// 一時ファイル名を返す
        /// (テンポラリファイルは作らない)
        /// </summary>
        public static string GetTempFileName()
        {
            return LormedorEnvironmentWrapper.GetTempFileName();
        }
        
        /// <summary>
        /// Reads the menu definition file KenmenuW.Dat under Menu\Dat.
        /// </summary>
        public static OEM_KIND GetOEMKind()
        {
            return GetOEMKind(GetMenuDatPath() + "KenmenuW.Dat");
        }
        
        /// <summary>
        /// Once a kind has been cached, the fileName argument is ignored and the first result is
        /// returned.
        /// </summary>
        public static OEM_KIND GetOEMKind(string fileName)
        {
            if (oemKind != OEM_KIND.NONE)
                return oemKind;

            String s = "";
            // DEKISPART is the default when the file is missing or no line holds either title.
            OEM_KIND type = OEM_KIND.DEKISPART;
            if (File.Exists(fileName))
            {
                // The file is read as Shift_JIS so that the Japanese titles can be matched.
                StreamReader r = new StreamReader(fileName, Encoding.GetEncoding("Shift_JIS"));
                while ((s = r.ReadLine()) != null)
                {
                    // The first line holding either title decides, and a line holding both counts
                    // as DEKISPART because that title is tested first.
                    if (s.IndexOf(DEKISPART_TITLE) >= 0)
                    {
                        type = OEM_KIND.DEKISPART;
                        break;
                    }
                    else if (s.IndexOf(RAKURAKU_TITLE) >= 0)
                    {
                        type = OEM_KIND.RAKURAKU;
                        break;
                    }
                }
                r.Close();
            }
            oemKind = type;
            return type;
        }

        public static String GetOEMTitle()
        {
            // Any kind other than RAKURAKU gives the Dekispart title.
            if (GetOEMKind() == OEM_KIND.RAKURAKU)
                return RAKURAKU_TITLE;
            return DEKISPART_TITLE;
        }

        public static Image GetOEMBitmap()
        {
            Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            if (GetOEMKind() == OEM_KIND.RAKURAKU)
                return ImageUtility.GetBitmap(assembly, "らくらくくん16.bmp");
            return ImageUtility.GetBitmap(assembly, "デキスパート16.bmp");


        }
        public static Icon GetOEMIcon()
        {
            Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            if (GetOEMKind() == OEM_KIND.RAKURAKU)
                return ImageUtility.GetIcon(assembly, "らくらくくん.ICO");
            return ImageUtility.GetIcon(assembly, "デキスパート.ICO");
        }

        /// <summary>
        /// 現在のユーザＩＤを返す
        /// </summary>
        public static String GetUserIDFromRegistory()
        {
            // Only a non-empty ID is cached, so an empty result makes each later call read the
            // registry again.
            if (String.IsNullOrEmpty(userID))
                userID = ReadUserIDFromRegistory();
            return userID;
        }
        /// <summary>
        /// レジストリから現在のユーザＩＤを返す
        /// </summary>
        public static String ReadUserIDFromRegistory()
        {
            // The per-user value is read first and the machine-wide value only when it is missing;
            // 0 means not found in both cases.
            ExtRegistry r = new ExtRegistry(Registry.CurrentUser, "SoftWare\\LormeDorKeep", "", false);
            int userid = r.ReadInteger("UserID", 0);
            if (userid == 0)
            {
                r = new ExtRegistry(Registry.LocalMachine, "SoftWare\\LormeDorKeep", "", false);
                userid = r.ReadInteger("UserID", 0);
            }
            if (userid == 0)
                return String.Empty;
            // The ID is zero-padded to eight digits, so 1234 becomes "00001234".
            return userid.ToString().PadLeft(8,'0');
        }
        static String userID;

        /// <summary>
        /// Reads "DataDir" from the default ExtRegistry location every time, with no caching, and
        /// returns it in PathString folder form.
        /// </summary>
        public static string GetDataFolerPath()
        {
            ExtRegistry reg = new ExtRegistry();
            reg.UseAppName = false;
            String dataFoler = reg.ReadString("DataDir", "");
            PathString p = new PathString(dataFoler);
            p.FolderString();
            return (string)p;
        }
    }

    /// <summary>
    /// デキスパート用の企異人環境
    /// </summary>
    public class DekispartEnvironment : ILormedorEnvironment
    {
        /// <summary>
        /// デキスパートで使用する環境を作る
        /// </summary>
        public DekispartEnvironment()
        {
            // デキスパートではTempPathをdSVA毎に設定するので、Tempパスが無い場合は作る
            var tmppath = GetTempPath();
            // Creates the temp folder once, when the environment is built, so callers can write
            // into GetTempPath at once.
            if (!Directory.Exists(tmppath))
                Directory.CreateDirectory(tmppath);
        }

        /// <summary>
        /// 共通フォルダを返す
        /// </summary>
        public string GetCommonFilesPath()
        {
            // The common-files folder sits under the install folder, so it follows any
            // SetLormedorPath change made before the call.
            return KsEnvironment.GetLormedorPath() + "Common Files\\";
        }

        /// <summary>
        /// 共通DLLのパスを返す
        /// Kenmnu.dllなど
        /// </summary>
        public string GetCommonFilesBinPath()
        {
            return GetCommonFilesPath() + "Bin\\";
        }
        
        /// <summary>
        /// 外部DLLのパスを返す
        /// </summary>
        public string GetCommonFilesExternalBinPath()
        {
            return GetCommonFilesPath() + "ExternalBin\\";
        }

        /// <summary>
        /// 一時フォルダのパスを取得する
        /// </summary>
        public string GetTempPath()
        {
            return FileUtility.GetTempPath(AppName);
        }

        /// <summary>
        /// ファイル名とパスを含んだファイル名を返す
        /// (テンポラリファイルは作らない)
        /// </summary>
        public string GetTempFileName()
        {
            return FileUtility.GetTempFileName(AppName);
        }

        /// <summary>
        /// OEMによらずAppNameを返す
        /// (dSVA,Ken Link等)
        /// </summary>
        public virtual string AppName
        {
            get
            {
                return "Dekispart";
            }
        }

    }
}
