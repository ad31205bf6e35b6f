using System;
using System.Text;
using static Valsano.DekiSpart.x86.x86Wrapper;
using Valsano.Utils.TreeIni;
using System.IO;

namespace Valsano.DekiSpart.KsExplorer
{
    /// <summary>
    /// Exprolerを便利に使用するために作られています　
    /// </summary>
    public class KsExplorerUtils
    {
        /// <summary>
        /// Expolore.exeからDLLを使用したInterfaceのパブリック変数 
        /// </summary>
        [Flags]
        public enum AppViewMode
        {
            /// <summary> オプション="app" </summary>
            OPTIONAL = 0x0001,
            /// <summary> DSK・ごみばく・DSM工事デジカメファイル開くが可能 </summary>
            DSK = 0x0002,
            /// <summary> ANKS2着色・ksRZCAD原稿・KsCAD起動・ANKSⅡⅡパレットｗｍｆ・CutMode・RKZ・KsCAD・DskWin2.exeの原稿変換  </summary>
            KSRZCAD = 0x0004,
            /// <summary> *.ant </summary>
            ANOTE = 0x0008,
            /// <summary> ※使用していないがそのまま残してある。ヘッダーに記述ができるので、そのまま残す </summary>
            ANOTEPARTS = 0x0010,
            /// <summary> ksCADへコマンド引数で渡して起動 </summary>
            KSCAD = 0x0020,
            /// <summary> *.DK0 </summary>
            CUTMODE = 0x0040,
            /// <summary> ＜保留＞*.RKZ </summary>
            OPENRKZ = 0x0080,
            /// <summary> *.KZF </summary>
            ANOTEKZF = 0x0100,
            /// <summary> *.SRF </summary>
            ANOTESRF = 0x0200,
            ///<summary> CutModeでOKボタンにて保存する指示を出す、内容ファイルは本来は *.RK0　だが、新規画面を開く際にパス抜き *.DK0 に自動変換され、現状常に *.DK0となる  </summary>
            CUTMODE_SAVE = 0x0400,
            /// <summary> 全て </summary>
            ALL = 0xffff,
        };

        /// <summary>
        /// Expolore.exeからDLLを使用したInterfaceのパブリック変数 
        /// </summary>
        [Flags]
        public enum ExtensionViewMode
        {
            /// <summary> BMP ファイル </summary>
            BMP = 0x0001,
            /// <summary> JPG ファイル </summary>
            JPG = 0x0002,
            /// <summary> TIF ファイル </summary>
            TIF = 0x0004,
            /// <summary> ANT オリジナル原稿ファイル </summary>
            ANT = 0x0008,
            /// <summary> <可> RKZ 原稿ファイル </summary>
            RKZ = 0x0010,
            /// <summary> <可> RKZ RK0 ファイル(原稿文章) </summary>
            RK0 = 0x0020,
            /// <summary> <可> DWG ファイル(AutoCAD用) </summary>
            DWG = 0x0040,
            /// <summary> <可> DXF ファイル(AutoCAD用) </summary>
            DXF = 0x0080,
            /// <summary> <HOCの草案> HOC ファイル(裄出し書式) </summary>
            HOC = 0x0100,
            /// <summary> <JWCの草案> HOC ファイル(裄出し書式: JWWに変換したあと) </summary>
            JWC = 0x0200,
            /// <summary> MND ファイル </summary>
            MND = 0x0400,
            /// <summary> SXF ファイル </summary>
            SXF = 0x0800,
            /// <summary> KZF ファイル </summary>
            KZF = 0x1000,
            /// <summary> SRF ファイル </summary>
            SRF = 0x2000,
            /// <summary> 可能なすべての拡張子 </summary>
            ALL = 0xffff,
            /// <summary> RK0 を除くすべての拡張子 </summary>
            ALL_RK0EXCLUDE = 0xffdf,
            /// <summary> 原稿管理が可能なファイル  （cutmode、通常原稿管理も含む）</summary>
            ALL_FILES = 0xfffff
        }


        /// <summary> KsExplorerを開いて、選択したファイルのPathを返す </summary>
        public static bool KsExplorerExecute(int appViewMode, int extensionViewMode, StringBuilder pTitle, out string selectFileName)
        {
            // KsExplorerを開き、選んだファイル情報を取得
            selectFileName = string.Empty;
            // Result buffer of 256 characters; the native side writes the path of a generated INI
            // file here.
            StringBuilder resultPath = new StringBuilder(256);

            x86.x86Wrapper.KsExplorer.KsExplorerExecute(appViewMode, extensionViewMode, pTitle, ref resultPath);
            // No result file means the user cancelled or nothing was produced.
            if (!File.Exists(resultPath.ToString()))
            {
                return false;
            }

            // 生成されたファイルから、ファイル名を取得
            TreeIniFile ini = new TreeIniFile();
            ini.LoadFromFile(resultPath.ToString());

            // The single-select result is read from SelectFiles\File1\FileName.
            TreeIniNode node = (TreeIniNode)ini.GetChild("SelectFiles\\File1\\");
            if (node == null)
            {
                return false;
            }

            TreeIniItem item = (TreeIniItem)node.GetChild("FileName");
            if (item == null)
            {
                return false;
            }

            selectFileName = item.GetData();
            return true;
        }

        /// <summary> KsExplorer複数選択版 </summary>
        public static bool KsExplorerExecuteMulti(int appViewMode, int extensionViewMode, StringBuilder pTitle, out string[] selectFileName)
        {
            // KsExplorerを開き、選んだファイル情報を取得
            // 初期化
            selectFileName = new string[] { "" };
            // Same 256-character result buffer as the single-select version.
            StringBuilder resultPath = new StringBuilder(256);

            x86.x86Wrapper.KsExplorer.KsExplorerExecuteMulti(appViewMode, extensionViewMode, pTitle, ref resultPath);
            if (!File.Exists(resultPath.ToString()))
            {
                return false;
            }

            // 生成されたファイルから、ファイル名を取得
            TreeIniFile ini = new TreeIniFile();
            ini.LoadFromFile(resultPath.ToString());

            int cnt = 0;
            // The count comes from SelectFiles\Count\FileCount; a missing node or an unparseable
            // value counts as zero.
            TreeIniNode node = (TreeIniNode)ini.GetChild("SelectFiles\\Count\\");
            if (node != null)
            {
                TreeIniItem item = (TreeIniItem)node.GetChild("FileCount");
                if (!int.TryParse(item.GetData(), out cnt))
                {
                    cnt = 0;
                }
            }

            if (cnt <= 0)
            {
                return false;
            }

            // File nodes are numbered from 1. A missing entry leaves null in that slot of the
            // array.
            selectFileName = new string[cnt];
            for (int i = 0; i < cnt; ++i)
            {
                TreeIniNode node2 = (TreeIniNode)ini.GetChild(string.Format("SelectFiles\\File{0}\\", i + 1));
                if (node2 != null)
                {
                    TreeIniItem item = (TreeIniItem)node2.GetChild("FileName");
                    if (item != null)
                    {
                        selectFileName[i] = item.GetData();
                    }
                }

            }

            return true;
        }

        /// <summary> インストールチェック </summary>
        public static bool IsInstalled()
        {
            // Installed means KsExplorer.dll exists in the common bin folder, not an exe.
            return File.Exists(KsEnvironment.GetCommonFilesBinPath() + "KsExplorer.dll");
        }
    }
}
