/*
 * Holds one process-wide instance for each native component interface and chooses, once in the
 * static constructor, which implementation backs it. A 32-bit process gets the Channel classes,
 * which, as DssUtilsChannel shows, call the native DLLs in process; a 64-bit process gets the
 * other set, which includes the named-pipe PdfLibraryPipeProxy. The drawing component is chosen
 * separately from x86ServiceEXE.IsBDEWrapperMode, so a 32-bit Excel can still be given
 * PctViewWrapper. The properties only return the stored fields, which are never reassigned after
 * initialization.
 */
using Valsano.Utils;
using ServiceClients;

namespace Valsano.DekiSpart.x86
{
    /// <summary>
    /// デキスパート用x86Wrapperのラッパー振り分けクラス
    /// </summary>
    public static class x86Wrapper
    {
        /// <summary>
        /// 工事データラッパー
        /// </summary>
        private static IKojiDataWrapper kojiData = null;
        /// <summary>
        /// 図面データラッパー
        /// </summary>
        private static IPctViewWrapper pctView = null;
        /// <summary>
        /// PCTロードラッパー
        /// </summary>
        private static IPctLoader pctLoad = null;
        /// <summary>
        /// ファイル操作ユーティリティークラスラッパー
        /// </summary>
        private static IFileCipher ksFileUtils = null;
        /// <summary>
        /// PDFプリント用ラッパー
        /// </summary>
        private static IPDFPrinterWrapper pdfPrinter = null;
        /// <summary>
        /// CVファイル操作ユーティリティクラスラッパー
        /// </summary>
        private static IHaspKeyCheck ksCvUtils = null;
        /// <summary>
        /// ユーザー設定用ラッパー
        /// </summary>
        private static IUserSettingWrapper userSetting = null;

        /// <summary>
        /// KsExplorer用ラッパー
        /// </summary>
        private static IKsExplorerExecutor ksExplorer = null;
        /// <summary>
        /// KsPDFLibrary用ラッパー
        /// </summary>
        private static IKsPDFLibraryWrapper ksPdfLibrary = null;
        /// <summary>
        /// DssUtils用ラッパー
        /// </summary>
        private static IDssUtilsWrapper dssUtils = null;

        private static IKs3DIllustWrapper ks3dllust = null;

        private static IKsUtilsOfficeExcelWrapper ksUtilsOfficeExcel = null;

        #region IsPctViewWrapperMode
        /// <summary>
        /// IsPctViewWrapperMode
        /// </summary>
        private static bool isPctViewWrapperMode;
        /// <summary>
        /// Fixed when the class initializes, so for the life of the process it tells which
        /// implementation PctView returns: true means PctViewWrapper, false PctViewChannel.
        /// </summary>
        public static bool IsPctViewWrapperMode
        {
            get { return isPctViewWrapperMode; }
        }
        #endregion
        #region KojiDataWrapper
        /// <summary>
        /// 工事データラッパー
        /// </summary>
        public static IKojiDataWrapper KojiData
        {
            get
            {
                // Never null once the static constructor has completed, since both bitness
                // branches assign every field; if that constructor threw, access fails with
                // TypeInitializationException before this getter runs.
                return kojiData;
            }
        }
        #endregion
        #region PctViewWrapper
        /// <summary>
        /// 図面データラッパー
        /// </summary>
        public static IPctViewWrapper PctView
        {
            get
            {
                return pctView;
            }
        }
        #endregion
        #region PctLoadChannel
        /// <summary>
        /// 図面ロードラッパー
        /// </summary>
        internal static IPctLoader PctLoad
        {
            get
            {
                return pctLoad;
            }
        }
        #endregion
        #region KsFileUtilsChannel
        /// <summary>
        /// ファイル操作ユーティリティークラスラッパー
        /// </summary>
        internal static IFileCipher KsFileUtils
        {
            get
            {
                return ksFileUtils;
            }
        }
        #endregion
        #region PDFPrinterChannel
        /// <summary>
        /// PDFプリント用ラッパー
        /// </summary>
        public static IPDFPrinterWrapper PDFPrinter
        {
            get
            {
                return pdfPrinter;
            }
        }
        #endregion
        #region KsCvUtilsChannel
        /// <summary>
        /// KsCvUtils用ラッパー
        /// </summary>
        internal static IHaspKeyCheck KsCvUtils
        {
            get { return ksCvUtils; }
        }
        #endregion
        #region UserSettingChannel
        /// <summary>
        /// ユーザー設定用ラッパー
        /// </summary>
        public static IUserSettingWrapper UserSetting
        {
            get
            {
                return userSetting;
            }
        }
        #endregion

        #region KsExplorerChannel
        /// <summary>
        /// KsExplorerラッパー
        /// </summary>
        internal static IKsExplorerExecutor KsExplorer
        {
            get
            {
                return ksExplorer;
            }
        }
        #endregion
        #region KsPDFLibraryWrapper
        /// <summary>
        /// KsPDFLibrary用ラッパー
        /// </summary>
        public static IKsPDFLibraryWrapper KsPDFLibraryWrapper
        {
            // Returns the PDF implementation chosen at startup, PdfLibraryPipeProxy in a 64-bit
            // process and KsPDFlibraryChannel in a 32-bit one, so callers see one interface either
            // way.
            get
            {
                return ksPdfLibrary;
            }
        }
        #endregion
        #region DssUtilsWrapper
        /// <summary>
        /// DssUtils用ラッパー
        /// </summary>
        public static IDssUtilsWrapper DssUtils
        {
            get
            {
                return dssUtils;
            }
        }
        #endregion
        #region Ks3DIllust
        public static IKs3DIllustWrapper Ks3DIllust
        {
            get
            {
              return ks3dllust;
            }
        }
        #endregion
        #region KsUtilsOfficeExcel
        public static IKsUtilsOfficeExcelWrapper KsUtilsOfficeExcel
        {
            get
            {
                return ksUtilsOfficeExcel;
            }
        }
        #endregion

        /// <summary>
        /// Runs once, on first access to any member; every wrapper and proxy constructor runs here,
        /// so one failure leaves x86Wrapper unusable with TypeInitializationException for the rest
        /// of the process.
        /// </summary>
        static x86Wrapper()
        {
            //配置 -初期化-
            kojiData = null;
            // These resets repeat the null field initializers; the branches below assign each
            // field again, so none stays null.
            pctView = null;
            pctLoad = null;
            ksFileUtils = null;
            pdfPrinter = null;
            ksCvUtils = null;
            userSetting = null;
            ksExplorer = null;
            ksPdfLibrary = null;
            dssUtils = null;
            ks3dllust = null;
            ksUtilsOfficeExcel = null;



            //デキスパートが64bit　⇒　DLLを直接使用
            if (!SystemEnvironmentUtility.Is32BitApplication)
            {
                // Each interface gets exactly one instance here, shared by all callers in the
                // process through the properties above.
                kojiData = new KojiDataWrapper();
                pctLoad = new PctLoadClient();
                ksFileUtils = new KsFileUtilsWrapper();
                pdfPrinter = new PDFPrinterWrapper();
                ksCvUtils = new KsCvUtilsWrapper();
                userSetting = new UserSettingClient();
                ksExplorer = new KsExplorerWrapper();
                // Like its neighbours this is a pipe proxy; its constructor blocks for up to
                // about 5 seconds and throws TimeoutException if the helper's PDF endpoint does
                // not open, which fails this whole static constructor.
                ksPdfLibrary = new PdfLibraryPipeProxy();
                dssUtils = new DssUtilsWrapper();
                ks3dllust = new Ks3DIllustWrapper();
                ksUtilsOfficeExcel = new KsUtilsOfficeExcelWrapper();
            }
            else
            {
                // DssUtilsChannel's constructor does nothing, so on this path DssUtils.dll is
                // loaded by the first call into it, and a load failure surfaces at that call, not
                // here.
                kojiData = new KojiDataChannel();
                pctLoad = new PctLoadChannel();
                ksFileUtils = new KsFileUtilsChannel();
                pdfPrinter = new PDFPrinterChannel();
                ksCvUtils = new KsCvUtilsChannel();
                userSetting = new UserSettingChannel();
                ksExplorer = new KsExplorerChannel();
                ksPdfLibrary = new KsPDFlibraryChannel();
                dssUtils = new DssUtilsChannel();
                ks3dllust = new Ks3DIllustChannel();
                ksUtilsOfficeExcel = new KsUtilsOfficeExcelChannel();
            }

            // 描画はx86ServiceEXE.Needx86Serviceの結果で振り分ける
            isPctViewWrapperMode = x86ServiceEXE.IsBDEWrapperMode();
            if (isPctViewWrapperMode)
            {
                pctView = new PctViewWrapper();
            }
            else
            {
                pctView = new PctViewChannel();
            }

        }
    }
}
