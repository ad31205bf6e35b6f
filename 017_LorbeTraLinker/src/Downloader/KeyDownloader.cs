/*
 * Fetches key information for a customer. The constructor reads branch, HaspId, access-key check
 * code, seeds and products on top of the base settings. Execute checks the IDs, sends everything
 * to KeydlCommand.DownloadCustomerInfo and passes the returned text through conv_from_utf8. An
 * empty string is the result when an ID is missing.
 */
using LorbeTra.Command;

namespace LorbeTraLinker.Downloader
{
    /// <summary>
    /// キー情報のダウンロード
    /// </summary>
    public class KeyDownloader : BaseDownloader
    {
        #region ARGS

        /// <summary>
        /// コマンド
        /// </summary>
        public static readonly string ARGS_PARAM_BRANCHID = "/branchId";
        /// <summary>
        /// コマンド
        /// </summary>
        public static readonly string ARGS_PARAM_BRANCHID_S = "/bid";
        /// <summary>
        /// コマンド
        /// </summary>
        public static readonly string ARGS_PARAM_HID = "/haspId";
        /// <summary>
        /// コマンド
        /// </summary>
        public static readonly string ARGS_PARAM_HID_S = "/hid";
        /// <summary>
        /// コマンド
        /// </summary>
        public static readonly string ARGS_PARAM_AKCCODE = "/accKeyChkCode";
        /// <summary>
        /// コマンド
        /// </summary>
        public static readonly string ARGS_PARAM_AKCCODE_S = "/akcCode";
        /// <summary>
        /// コマンド
        /// </summary>
        public static readonly string ARGS_PARAM_SEEDS = "/seeds";
        /// <summary>
        /// コマンド
        /// </summary>
        public static readonly string ARGS_PARAM_SEEDS_S = "/sds";
        /// <summary>
        /// コマンド
        /// </summary>
        public static readonly string ARGS_PARAM_PRODUCTS = "/products";
        /// <summary>
        /// コマンド
        /// </summary>
        public static readonly string ARGS_PARAM_PRODUCTS_S = "/pds";
        /// <summary>
        /// コマンド
        /// </summary>
        public static readonly string ARGS_PARAM_KEYDL = "/keydl";
        /// <summary>
        /// コマンド
        /// </summary>
        public static readonly string ARGS_PARAM_KEYDL_S = "/k";

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public KeyDownloader( LorbeTraLinker.CommandLineArgsManager argsmanager )
            : base( argsmanager )
        {
            // Several of these option names are mixed case, and GetOption matches case exactly.
            // '/branchId x' works, but '/branchid x' leaves BranchId null, and the short form
            // '/bid' is then tried.
            BranchId = argsmanager.GetOption( ARGS_PARAM_BRANCHID );
            if( string.IsNullOrEmpty( BranchId ) )
            {
                BranchId = argsmanager.GetOption( ARGS_PARAM_BRANCHID_S );
            }
            // Each value follows the same rule: the long form first, and the short form only when
            // the long one is absent or empty.
            HaspId = argsmanager.GetOption( ARGS_PARAM_HID );
            if( string.IsNullOrEmpty( HaspId ) )
            {
                HaspId = argsmanager.GetOption( ARGS_PARAM_HID_S );
            }
            AccKeyChkCode = argsmanager.GetOption( ARGS_PARAM_AKCCODE );
            if( string.IsNullOrEmpty( AccKeyChkCode ) )
            {
                AccKeyChkCode = argsmanager.GetOption( ARGS_PARAM_AKCCODE_S );
            }
            Seeds = argsmanager.GetOption( ARGS_PARAM_SEEDS );
            if( string.IsNullOrEmpty( Seeds ) )
            {
                Seeds = argsmanager.GetOption( ARGS_PARAM_SEEDS_S );
            }
            // CommandLinker splits its parameter string on spaces, so a comma-separated product
            // list must contain no spaces. Otherwise only its first part becomes the value.
            Products = argsmanager.GetOption( ARGS_PARAM_PRODUCTS );
            if( string.IsNullOrEmpty( Products ) )
            {
                Products = argsmanager.GetOption( ARGS_PARAM_PRODUCTS_S );
            }
        }

        /// <summary>
        /// キー情報ダウンロードの実行
        /// </summary>
        /// <param name="errormessage">エラー文言</param>
        /// <returns>結果キー情報</returns>
        public string Execute( out string errormessage )
        {
            errormessage = null;
            // Missing IDs return an empty string with the base error message. The other key fields
            // are not checked and may reach the command as null.
            if( !IsUserSupportID( out errormessage ) ) { return string.Empty; }


            KeydlCommand command = new KeydlCommand();
            string key = command.DownloadCustomerInfo( UserID, SupportID,
                BranchId, HaspId, AccKeyChkCode, Seeds, Products, IsSilent, IsDevmode );
            // The raw result always goes through conv_from_utf8 before it is returned.
            return conv_from_utf8( key );
        }

        /// <summary>
        /// 文字列変換
        /// </summary>
        private static string conv_from_utf8( string str )
        {
            // Delegates to TextUtility.ToStr. It is static because it uses no instance state.
            return Valsano.Install.Common.Utils.TextUtility.ToStr( str );
        }

        /// <summary>社外支社ID</summary>
        public string BranchId { get; private set; }
        /// <summary>HASP情報</summary>
        public string HaspId { get; private set; }
        /// <summary>アクセスキーシード用チェックコード</summary>
        public string AccKeyChkCode { get; private set; }
        /// <summary>vkkeyのシード情報の配列</summary>
        public string Seeds { get; private set; }
        /// <summary>vkkeyのプロダクト番号の配列。カンマ区切りで複数指定する。</summary>
        public string Products { get; private set; }
    }
}
