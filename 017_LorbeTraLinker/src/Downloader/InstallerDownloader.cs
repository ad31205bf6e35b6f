/*
 * Downloads one named file from the server to SavePath, relaying progress to a native callback
 * when one is given. The constructor reads the product code and file name on top of the base
 * settings. The caller may set SavePath afterwards, and Execute checks the IDs and the file name
 * before creating a DownloadCommand.
 */
using System;
using LorbeTra.Command;
using LorbeTra.Common.Utils;
using LorbeTraLinker;

namespace LorbeTraLinker.Downloader
{
    /// <summary>
    /// インストーラのダウンロード
    /// </summary>
    public class InstallerDownloader : LorbeTraLinker.Downloader.BaseDownloader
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
        /// 差分のみ
        /// </summary>
        public static readonly string ARGS_SWITCH_DIFF = "/difference";
        /// <summary>
        /// 差分のみ
        /// </summary>
        public static readonly string ARGS_SWITCH_DIFF_S = "/d";
        /// <summary>
        /// インストーラ
        /// </summary>
        public static readonly string ARGS_PARAM_INSTALLER = "/installer";
        /// <summary>
        /// インストーラ
        /// </summary>
        public static readonly string ARGS_PARAM_INSTALLER_S = "/i";

        /// <summary>
        /// 内部エラー
        /// </summary>
        public static readonly string ERROR_SOFTCODE_NOT_INPUT = "製品コードが設定されていません。";
        /// <summary>
        /// 内部エラー
        /// </summary>
        public static readonly string ERROR_FILENAME_NOT_INPUT = "ファイル名が設定されていません。";
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InstallerDownloader( LorbeTraLinker.CommandLineArgsManager argsmanager )
            : base( argsmanager )
        {
            // Stays null unless the caller assigns a path before Execute. CommandLinker sets it
            // only for a non-empty path.
            SavePath = null;
            SoftCode = argsmanager.GetOption( ARGS_PARAM_SOFTCODE );
            if( string.IsNullOrEmpty( SoftCode ) )
            {
                SoftCode = argsmanager.GetOption( ARGS_PARAM_SOFTCODE_S );
            }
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
            // IsUserSupportID has already filled errormessage before this early return.
            if( !IsUserSupportID( out errormessage ) ) { return false; }
            // The file name is required, and a missing one returns false with its own message.
            if( string.IsNullOrEmpty( Filename ) )
            {
                errormessage = ERROR_FILENAME_NOT_INPUT;
                return false;
            }

            DownloadCommand command = new DownloadCommand();
            try
            {
                // C++からもらったポインタ番地をDelegate化する
                DownloadCallbackDelegate callback = null;
                // A zero pointer means no callback, and null is passed on to DownloadFile.
                if( pfunc != IntPtr.Zero )
                {
                    // Wraps the native function address in a managed delegate. The address must
                    // stay valid for as long as DownloadFile may call it.
                    callback = (DownloadCallbackDelegate)(System.Runtime.InteropServices.Marshal.
                        GetDelegateForFunctionPointer( pfunc, typeof( DownloadCallbackDelegate ) ));
                }
                return command.DownloadFile( callback, UserID, SupportID, Filename, SavePath, IsSilent, IsDevmode );
            }
            catch( System.Exception )
            {
                return false;
            }
        }

        /// <summary>製品コード</summary>
        public string SoftCode { get; private set; }
        /// <summary>ファイル名</summary>
        public string Filename { get; private set; }
        /// <summary>保存パス</summary>
        public string SavePath { get; set; }
    }
}
