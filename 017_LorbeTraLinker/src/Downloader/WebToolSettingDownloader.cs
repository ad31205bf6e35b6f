/*
 * Downloads a settings file for the web input support tool by name, relaying progress to a native
 * callback when one is given. The constructor reads the product code and the file name. Execute
 * checks only the IDs before calling WebInsSettingCommand.DownloadFile.
 */
using System;
using LorbeTra.Command;
using LorbeTra.Common.Utils;

namespace LorbeTraLinker.Downloader
{
    /// <summary>  
    /// WEB入力支援ツール設定ファイルダウンロード
    /// </summary>
    public class WebToolSettingDownloader : BaseDownloader
    {
        #region ARGS

        /// <summary>
        /// 製品コード
        /// </summary>
        public static readonly string ARGS_PARAM_SOFTCODE = "/softcode";
        /// <summary>
        /// 製品コード
        /// </summary>
        public static readonly string ARGS_PARAM_SOFTCODE_S = "/code";
        /// <summary>
        /// ファイル名
        /// </summary>
        public static readonly string ARGS_PARAM_FILENAME = "/filename";
        /// <summary>
        /// ファイル名
        /// </summary>
        public static readonly string ARGS_PARAM_FILENAME_S = "/f";
        /// <summary>
        /// 設定ファイル
        /// </summary>
        public static readonly string ARGS_PARAM_SETTING = "/setting";
        /// <summary>
        /// 設定ファイル
        /// </summary>
        public static readonly string ARGS_PARAM_SETTING_S = "/st";

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WebToolSettingDownloader( LorbeTraLinker.CommandLineArgsManager argsmanager )
            : base( argsmanager )
        {
            SoftCode = argsmanager.GetOption( ARGS_PARAM_SOFTCODE );
            if( string.IsNullOrEmpty( SoftCode ) )
            {
                SoftCode = argsmanager.GetOption( ARGS_PARAM_SOFTCODE_S );
            }
            // The long form '/filename' is read first, and '/f' only when it is absent or empty.
            Filename = argsmanager.GetOption( ARGS_PARAM_FILENAME );
            if( string.IsNullOrEmpty( Filename ) )
            {
                Filename = argsmanager.GetOption( ARGS_PARAM_FILENAME_S );
            }
        }

        /// <summary>
        /// ダウンロードの実行
        /// </summary>
        public bool Execute( IntPtr pfunc, out string errormessage )
        {
            errormessage = null;
            // Missing IDs return false with the base message. The file name is passed on even when
            // it is null.
            if( !IsUserSupportID( out errormessage ) ) { return false; }

            // C++からもらったポインタ番地をDelegate化する
            DownloadCallbackDelegate callback = null;
            // Zero means no callback. Otherwise the native address becomes a managed delegate that
            // must stay valid during the download.
            if( pfunc != IntPtr.Zero )
            {
                callback = (DownloadCallbackDelegate)(System.Runtime.InteropServices.Marshal.
                    GetDelegateForFunctionPointer( pfunc, typeof( DownloadCallbackDelegate ) ));
            }

            WebInsSettingCommand command = new WebInsSettingCommand();
            // An empty string is passed as the save path. With no try/catch here, exceptions from
            // the command reach the caller rather than becoming false as in InstallerDownloader.
            return command.DownloadFile( callback, UserID, SupportID, Filename, "", IsSilent, IsDevmode );
        }

        /// <summary>製品コード</summary>
        public string SoftCode { get; private set; }
        /// <summary>ファイル名</summary>
        public string Filename { get; private set; }
    }
}
