/*
 * Downloads the user's support-contract information as a string, optionally in limited-data mode
 * set by a flag.
 */
using LorbeTra.Command;

namespace LorbeTraLinker.Downloader
{
    /// <summary>
    /// ﾕｰｻﾞｰ保守契約情報ﾀﾞｳﾝﾛｰﾄﾞ
    /// </summary>
    public class UserSupportInfoDownloader : BaseDownloader
    {
        #region ARGS

        /// <summary>
        /// コマンド
        /// </summary>
        public static readonly string ARGS_PARAM_LIMITDATA_MODE = "/limitData";
        /// <summary>
        /// コマンド
        /// </summary>
        public static readonly string ARGS_PARAM_LIMITDATA_MODE_S = "/ld";
        /// <summary>
        /// コマンド
        /// </summary>
        public static readonly string ARGS_PARAM_USERINFO = "/userInfo";
        /// <summary>
        /// コマンド
        /// </summary>
        public static readonly string ARGS_PARAM_USERINFO_S = "/ui";


        #endregion


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UserSupportInfoDownloader( LorbeTraLinker.CommandLineArgsManager argsmanager )
            : base( argsmanager )
        {
            // HasSwitch lowercases the key, so '/limitData' matches in any case. It must be a bare
            // flag, since '/ld x' would make it an option.
            IsLimitDataMode = argsmanager.HasSwitch( ARGS_PARAM_LIMITDATA_MODE ) || argsmanager.HasSwitch( ARGS_PARAM_LIMITDATA_MODE_S );
        }


        /// <summary>
        /// ﾀﾞｳﾝﾛｰﾄﾞ処理を実行します。
        /// </summary>
        /// <param name="errormessage">エラー文字列</param>
        /// <returns>処理結果。</returns>
        public string Execute( out string errormessage )
        {
            errormessage = null;
            // Missing IDs return an empty string and the base error message, with no server call.
            if (!IsUserSupportID(out errormessage)) { return string.Empty; }

            UserSupportInfoCommand command = new UserSupportInfoCommand();
            // The command's string is returned as is. IsLimitDataMode, IsSilent and IsDevmode come
            // from the parsed flags.
            return command.DownloadUserSupportInfo( UserID, SupportID, IsLimitDataMode, IsSilent, IsDevmode );
        }

        /// <summary>制限モードか</summary>
        public bool IsLimitDataMode { get; private set; }
    }
}
