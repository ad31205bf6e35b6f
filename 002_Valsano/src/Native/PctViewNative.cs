using System;
using System.Runtime.InteropServices;
using System.Text;

using Valsano.Win32;
using Valsano.DekiSpart;
using Valsano.DekiSpart.Drawing;
using Valsano.Utils;


namespace Native
{
    /// <summary>
    /// TSEファイルのラッパー
    /// </summary>
    internal class PctViewNative
    {
        /// <summary>
        /// PctViewのDLLファイル名
        /// </summary>
        private const string PctViewDLL = "PctView.dll";
        /// <summary>
        /// PctViewを制御するDLLのモジュールハンドル
        /// </summary>
        private static IntPtr hModulePctView = IntPtr.Zero;
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        static PctViewNative()
        {
            // Unlike PctLoadNative, this sets up the network file manager before loading the DLL,
            // so it runs even if the load then fails.
            Valsano.DekiSpart.BDE.NetFileDirManager.SetNetFileDirMgr();

            String strDllDir = "";
            hModulePctView = Kernel32DLL.GetModuleHandle(PctViewDLL);
            //初めての場合、DLLをロード
            if (hModulePctView == IntPtr.Zero)
            {
                //DLLへのパスの取得
                strDllDir = KsEnvironment.GetCommonFilesBinPath();

                // Loading by full path once lets the imports below bind by bare name.
                hModulePctView = Kernel32DLL.LoadLibrary(strDllDir + PctViewDLL);
            }
            if (hModulePctView == IntPtr.Zero)
            {
                // Shows a message box and then throws, so the failure is both shown and fatal to
                // this type.
                MessageBoxEx.Show(strDllDir + PctViewDLL + "のロードに失敗しました", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                throw new Exception(strDllDir + PctViewDLL + "のロードに失敗しました");
            }
        }
                
        /// <summary>
        /// 開発指令No.1475対応
        /// PctViewExport構造体を返す
        /// </summary>
        /// <returns>PctViewExportのポインタ</returns>
        [DllImport(PctViewDLL)]
        public static extern IntPtr CreatePctView();

        /// <summary>
        /// 指定のファイル名をもとにロードを試みる
        /// 請求番号:38315
        /// fileName引数を文字配列に変更
        /// fileName引数には拡張子を含んだファイル名（ディレクトリのパスは省く）を入れる
        /// </summary>
        /// <param name="pvExports">PctViewExportのポインタ</param>
        /// <param name="fileName">FileName配列</param>
        /// <returns>0:正常動作 それ以外:異常動作</returns>
        [DllImport(PctViewDLL, CharSet = CharSet.Ansi)]
        public static extern byte LoadPctView(IntPtr pvExports, StringBuilder fileName);

        /// <summary>
        /// 開発指令No.26019対応
        /// 図面の塗りと線の色を白にするかどうかを設定する
        /// </summary>
        [DllImport(PctViewDLL, CharSet = CharSet.Ansi)]
        public static extern void SetWhiteFillWhiteDraw(bool value);

        /// <summary>
        /// 開発指令No.1475対応
        /// 描画処理
        /// </summary>
        /// <param name="pvExports">PctViewExportのポインタ</param>
        /// <param name="hDC">デバイスコンテキストのメモリーアドレス</param>
        /// <param name="style">描画式</param>
        /// <param name="Matching">マッチングな図面なら&HFF以外</param>
        /// <param name="nLeft">左位置</param>
        /// <param name="nTop">上位置</param>
        /// <param name="nRight">右位置</param>
        /// <param name="nBottom">下位置</param>
        [DllImport(PctViewDLL)]
        public static extern void DrawPctView(IntPtr pvExports, IntPtr hDC, DrawStyle style, byte Matching, int nLeft, int nTop, int nRight, int nBottom);

        /// <summary>
        /// 開発指令No.1475対応
        /// メタファイル保存
        /// </summary>
        /// <param name="pvExports">PctViewExportのポインタ</param>
        /// <param name="filename">保存先ファイル名</param>
        /// <param name="style">描画式</param>
        /// <param name="Matching">マッチングな図面なら&HFF以外</param>
        /// <param name="nLeft">左位置</param>
        /// <param name="nTop">上位置</param>
        /// <param name="nRight">右位置</param>
        /// <param name="nBottom">下位置</param>
        [DllImport(PctViewDLL)]
        public static extern void SaveMetaFile(IntPtr pvExports, StringBuilder filename, DrawStyle style, byte Matching, int nLeft, int nTop, int nRight, int nBottom);

        /// <summary>
        /// 開発指令No.1475対応
        /// TSE構造体を返す
        /// Free後に使用した場合の動作は保証しない
        /// </summary>
        /// <param name="pvExports">PctViewExportのポインタ</param>
        [DllImport(PctViewDLL)]
        public static extern void FreePctView(IntPtr pvExports);

        /// <summary>
        /// 開発指令No.1475対応
        /// RKSファイルを表示する
        /// </summary>
        /// <param name="caption">記号・画層表示画面のタイトル</param>
        /// <param name="sysDir">システムフォルダのパス</param>
        /// <param name="dataDir">データファイルのパス</param>
        /// <param name="fileName">ファイル名</param>
        /// <param name="mode">記号･画層情報の表示モード</param>
        [DllImport(PctViewDLL, CharSet = CharSet.Ansi)]
        public static extern void OpenRKSLoadWithStdCall(StringBuilder caption, StringBuilder sysDir, StringBuilder dataDir, StringBuilder fileName, RksOpenMode mode);

        /// <summary>
        /// 開発指令No.1475対応
        /// 図面の横サイズと縦サイズを取得する
        /// </summary>
        /// <param name="pvExports">PctViewExportのポインタ</param>
        /// <param name="width">横サイズ格納先</param>
        /// <param name="height">縦サイズ格納先</param>
        [DllImport(PctViewDLL, CharSet = CharSet.Ansi)]
        public static extern void GetSizePctView(IntPtr pvExports, ref Int32 width, ref Int32 height);

        /// <summary>
        /// 開発指令No.1475対応
        /// ロードされているファイル名を返す
        /// 図面が読み込まれていない場合はロードファイル名を返す
        /// </summary>
        /// <param name="pvExports">PctViewExportのポインタ</param>
        /// <param name="fileName">ファイル名格納先　格納先メモリは呼出し側で予め確保しておく</param>
        /// <returns>格納されたファイル名の文字数に改行の２文字を足した文字数</returns>
        [DllImport(PctViewDLL, CharSet = CharSet.Ansi)]
        public static extern Int32 GetFileNamePctView(IntPtr pvExports, StringBuilder fileName);

        /// <summary>
        /// 開発指令No.1475対応
        /// 図面がKentemTSEかの判定
        /// </summary>
        /// <param name="pvExports">PctViewExportのポインタ</param>
        /// <returns>LormedorTSEなら、Trueを返す</returns>
        [DllImport(PctViewDLL)]
        public static extern bool IsLormedorPicture(IntPtr pvExports);

        /// <summary>
        /// PctwView.dllをアンロードする
        /// </summary>
        [DllImport(PctViewDLL)]
        public static extern void UnloadDLL();

        /// <summary>
        /// Takes no arguments and returns nothing; any state it sets lives inside PctView.dll.
        /// </summary>
        [DllImport(PctViewDLL)]
        public static extern void SetNoBDE();

        /// <param name="pvExports"></param>
        /// <param name="count"></param>
        /// <param name="fillTexts"></param>
        [DllImport(PctViewDLL)]
        public static extern void SetFillTexts(IntPtr pvExports, Int32 count, IntPtr fillTexts);

    }
}
