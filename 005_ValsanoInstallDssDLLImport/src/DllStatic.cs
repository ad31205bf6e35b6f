using System;

namespace Valsano.Install.Dss.DLLImport {
    /// <summary>
    /// DLLスタティクス
    /// </summary>
    public static class DllStatic {
        #region DLLパス

        /// <summary>
        /// 共通DLL格納フォルダ
        /// </summary>
        public const string DLL_PATH = @"Common Files\Bin\";

        #endregion

        #region 動的ライブラリパス

        /// <summary>
        /// 共通動的ライブラリフォルダパス
        /// </summary>
        public static string Path_AD_Lormedor { get; private set; } = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Lormedor\";      // フォルダパス
        /// <summary>
        /// 共通動的ライブラリフォルダパス
        /// </summary>
        public static string Path_AD_Common { get; private set; } = Path_AD_Lormedor + @"Common\";      // フォルダパス
        /// <summary>
        /// 共通自動更新動的ライブラリフォルダパス
        /// </summary>
        public static string Path_AD_Common_Au { get; private set; } = Path_AD_Common + @"Autoupdate\";      // フォルダパス

        #endregion
    }
}
