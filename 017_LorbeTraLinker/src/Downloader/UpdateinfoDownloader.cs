using System;
using LorbeTra.Command;
using LorbeTra.Common.Utils;
using LorbeTraLinker;

namespace LorbeTraLinker.Downloader
{
    /// <summary>
    /// ﾊﾞｰｼﾞｮﾝ情報ﾀﾞｳﾝﾛｰﾄﾞ
    /// </summary>
    public class UpdateinfoDownloader : BaseDownloader
    {
        /// <summary>
        /// No XML comment. These switch names select this task in CommandLinker.
        /// </summary>
        public static readonly string ARGS_PARAM_UPDATEINFO = "/updateinfo";
        public static readonly string ARGS_PARAM_UPDATEINFO_S = "/u";
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UpdateinfoDownloader(LorbeTraLinker.CommandLineArgsManager argsmanager)
            : base( argsmanager )
        {
        }


        /// <summary>
        /// ﾀﾞｳﾝﾛｰﾄﾞ処理を実行します。
        /// </summary>
        /// <param name="errormessage">エラー文字列</param>
        /// <returns>処理結果。</returns>
        public string Execute( IntPtr pfunc, out string errormessage )
        {
            // The ID check below overwrites this.
            errormessage = null;
            // An empty string means the IDs were missing. Callers treat empty as failure, the same
            // as a failed download.
            if (!IsUserSupportID(out errormessage)) { return string.Empty; }

            DownloadCallbackDelegate callback = null;
            // A zero pointer leaves the callback null and runs without progress reporting.
            if( pfunc != IntPtr.Zero )
            {
                // C++からもらったポインタ番地をDelegate化する
                callback = (DownloadCallbackDelegate)(System.Runtime.InteropServices.Marshal.
                    GetDelegateForFunctionPointer( pfunc, typeof( DownloadCallbackDelegate ) ));
            }

            // Unlike the installer task, exceptions are not caught here and reach the caller.
            UpdateInfoCommand command = new UpdateInfoCommand();
            return command.DownloadFile( callback, UserID, SupportID, IsSilent, IsDevmode );
        }

    }
}
