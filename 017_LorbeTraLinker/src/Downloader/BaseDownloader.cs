/*
 * Holds the settings every downloader shares, read once from a CommandLineArgsManager in the
 * constructor: user and support IDs, the silent flag and dev mode. Derived classes call the base
 * constructor first and then read their own options. At the start of Execute they call
 * IsUserSupportID to stop before any server call when an ID is missing.
 */
namespace LorbeTraLinker.Downloader
{
    /// <summary>
    /// 耐震高匠サーバーダウンロードの基本クラス
    /// </summary>
    public class BaseDownloader
    {
        #region ARGS

        /// <summary>
        /// コマンド
        /// </summary>
        public static readonly string ARGS_PARAM_USERID = "/userid";
        /// <summary>
        /// コマンド
        /// </summary>
        public static readonly string ARGS_PARAM_USERID_S = "/uid";

        /// <summary>
        /// コマンド
        /// </summary>
        public static readonly string ARGS_PARAM_SUPPORTID = "/supportid";
        /// <summary>
        /// コマンド
        /// </summary>
        public static readonly string ARGS_PARAM_SUPPORTID_S = "/sid";
        /// <summary>
        /// コマンド
        /// </summary>
        public static readonly string ARGS_SWITCH_SILENT = "/silent";
        /// <summary>
        /// コマンド
        /// </summary>
        public static readonly string ARGS_SWITCH_SILENT_S = "/s";
        /// <summary>
        /// コマンド
        /// </summary>
        public static readonly string ARGS_SWITCH_DEVMODE = "devmode";

        /// <summary>
        /// 内部エラー
        /// </summary>
        public static readonly string ERROR_USERSUPPORT_NOT_INPUT = "ユーザーIDまたは、保守サポートIDが設定されていません。";

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseDownloader( LorbeTraLinker.CommandLineArgsManager argsmanager )
        {
            // 'devmode' has no leading slash, so it is looked up among the bare words with
            // HasArgs, not as a switch.
            IsDevmode = argsmanager.HasArgs( ARGS_SWITCH_DEVMODE );
            // The long form wins. The short form is read only when the long one is absent or
            // empty, so '/uid a /userid b' yields 'b'.
            UserID = argsmanager.GetOption( ARGS_PARAM_USERID );
            if( string.IsNullOrEmpty( UserID ) )
            {
                UserID = argsmanager.GetOption( ARGS_PARAM_USERID_S );
            }
            SupportID = argsmanager.GetOption( ARGS_PARAM_SUPPORTID );
            if( string.IsNullOrEmpty( SupportID ) )
            {
                SupportID = argsmanager.GetOption( ARGS_PARAM_SUPPORTID_S );
            }
            // A silent flag followed by a plain word is parsed as an option, so '/s x' leaves
            // IsSilent false.
            IsSilent = argsmanager.HasSwitch( ARGS_SWITCH_SILENT ) || argsmanager.HasSwitch( ARGS_SWITCH_SILENT_S );
        }

        /// <summary>
        /// 社内も可能か
        /// </summary>
        public bool IsDevmode { get; private set; }

        /// <summary>
        /// ユーザーID
        /// </summary>
        public string UserID { get; private set; }
        /// <summary>
        /// 保守サポートID
        /// </summary>
        public string SupportID { get; private set; }
        /// <summary>
        /// 画面表示するか
        /// </summary>
        public bool IsSilent { get; private set; }

        /// <summary>
        /// ユーザーIDと保守サポートIDの設定確認処理
        /// </summary>
        /// <param name="errormessage">エラー文言</param>
        /// <returns>規定の値が設定されているならtrue</returns>
        public bool IsUserSupportID( out string errormessage )
        {
            // Checks the values parsed from the arguments. MaintenanceChecker uses the other
            // overload to check values it has altered.
            return IsUserSupportID( UserID, SupportID, out errormessage );
        }
        /// <summary>
        /// ユーザーIDと保守サポートIDの設定確認処理
        /// </summary>
        /// <param name="userID">ユーザーID</param>
        /// <param name="supportID">保守サポートID</param>
        /// <param name="errormessage">エラー文言</param>
        public bool IsUserSupportID( string userID, string supportID, out string errormessage )
        {
            errormessage = null;
            // Both IDs must be non-empty. errormessage stays null on success and gets the fixed
            // text otherwise.
            if( !string.IsNullOrEmpty( userID ) && !string.IsNullOrEmpty( supportID ) )
            {
                return true;
            }
            errormessage = ERROR_USERSUPPORT_NOT_INPUT;
            return false;
        }
    }
}
