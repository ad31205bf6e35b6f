/*
 * Checks whether the server can be reached, using either the system proxy settings or a user-given
 * proxy host, port and credentials read from the arguments. The constructor parses every value
 * with fallbacks, so no argument is required. Execute then hands them all to
 * ValidCommand.GetValidState and returns its status code. Unlike the other downloaders, it never
 * checks the user and support IDs.
 */
using System;
using Valsano.Install.Common;
using LorbeTra.Command;

namespace LorbeTraLinker.Downloader
{
    /// <summary>
    /// 接続検証クラス
    /// </summary>
    public class ValidChecker : BaseDownloader
    {
        #region ARGS 

        /// <summary>
        /// コマンド
        /// </summary>
        public static readonly string ARGS_PARAM_VALID = "/valid";
        /// <summary>
        /// コマンド
        /// </summary>
        public static readonly string ARGS_PARAM_VALID_S = "/v";
        /// <summary>
        /// /userproxy
        /// </summary>
        public static readonly string ARGS_PARAM_USERPROXY = "/userproxy";
        /// <summary>
        /// /up
        /// </summary>
        public static readonly string ARGS_PARAM_USERPROXY_S = "/up";
        /// <summary>
        /// /host
        /// </summary>
        public static readonly string ARGS_PARAM_HOST = "/host";
        /// <summary>
        /// /port
        /// </summary>
        public static readonly string ARGS_PARAM_PORT = "/port";
        /// <summary>
        /// 80 httpのデフォルトポート番号
        /// </summary>
        public static readonly int PortDefault = 80;

        /// <summary>
        /// /uname
        /// </summary>
        public static readonly string ARGS_PARAM_USERANME = "/uname";
        /// <summary>
        /// /username
        /// </summary>
        public static readonly string ARGS_PARAM_USERANME_S = "/username";
        /// <summary>
        /// /pass
        /// </summary>
        public static readonly string ARGS_PARAM_PASSWORD = "/pass";
        /// <summary>
        /// /password
        /// </summary>
        public static readonly string ARGS_PARAM_PASSWORD_S = "/password";

        /// <summary>
        /// /chknet
        /// </summary>
        public static readonly string ARGS_PARAM_CHECKNET = "/chknet";
        /// <summary>
        /// /checknetwork
        /// </summary>
        public static readonly string ARGS_PARAM_CHECKNETWORK_S = "/checknetwork";

        #endregion
        #region ENUM

        /// <summary>
        /// ユーザープロキシ設定
        /// </summary>
        private enum UserproxyType
        {
            /// <summary>
            /// システム設定
            /// </summary>
            system = 0,
            /// <summary>
            /// ユーザー設定
            /// </summary>
            user = 1
        }

        #endregion
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ValidChecker( LorbeTraLinker.CommandLineArgsManager argsmanager )
            : base( argsmanager )
        {
            // '/userproxy' is tried before '/up', and the text is then parsed as a number.
            string userProxy = argsmanager.GetOption( ARGS_PARAM_USERPROXY );
            if( string.IsNullOrEmpty( userProxy ) )
            {
                userProxy = argsmanager.GetOption( ARGS_PARAM_USERPROXY_S );
            }
            int tmpNum;
            // A missing or non-numeric value gives 0 (system). Any other integer is kept as is, so
            // '/up 5' yields 5, with no check against the two enum values.
            Userproxy = Int32.TryParse( userProxy, out tmpNum ) ? tmpNum : (int)UserproxyType.system;

            // Host has no short form and stays null when absent.
            Host = argsmanager.GetOption( ARGS_PARAM_HOST );

            string port = argsmanager.GetOption( ARGS_PARAM_PORT );
            // A missing or non-numeric port falls back to 80: '/port 443' gives 443 and '/port
            // abc' gives 80.
            Port = Int32.TryParse( port, out tmpNum ) ? tmpNum : PortDefault;

            // Here '/uname' is read first and '/username' is the fallback. The null-or-empty test
            // works like IsNullOrEmpty.
            Username = argsmanager.GetOption( ARGS_PARAM_USERANME );
            if( Username == null || Username == "" )
            {
                Username = argsmanager.GetOption( ARGS_PARAM_USERANME_S );
            }

            // Password follows the same order: '/pass' first, then '/password'.
            Password = argsmanager.GetOption( ARGS_PARAM_PASSWORD );
            if( Password == null || Password == "" )
            {
                Password = argsmanager.GetOption( ARGS_PARAM_PASSWORD_S );
            }

            // '/chknet' is read before '/checknetwork', in the same way as the name and password.
            string ckblck = argsmanager.GetOption( ARGS_PARAM_CHECKNET );
            if( ckblck == null || ckblck == "" )
            {
                ckblck = argsmanager.GetOption( ARGS_PARAM_CHECKNETWORK_S );
            }

            bool tmpBool;
            // bool.TryParse accepts only 'true' or 'false' in any case. '1', 'yes' or a bare
            // '/chknet' flag with no value all leave the check off.
            Checknetwork = bool.TryParse( ckblck, out tmpBool ) ? tmpBool : false;

        }

        #endregion
        #region プロパティ

        /// <summary>
        /// プロキシ使用。
        /// 0; システム設定; 通常このモード。
        /// 1: ユーザー設定指定, 3.0以降では通常使用しない。
        /// </summary>
        public int Userproxy { get; set; }

        /// <summary>
        /// プロキシを使うアドレス。
        /// "0" システム設定
        /// "1" ユーザー設定を使うときに、使うプロキシのホスト名。
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// プロキシのポート番号。
        /// "0" システム設定
        /// "1" ユーザー設定を使うときに、プロキシのポート番号。
        /// Default: 80.
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// ユーザー名。
        /// "0" システム設定
        /// "1" ユーザー設定を使うときに、プロキシのユーザー名。必要に応じて設定は確定でおこなわれるべし。
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// "0" システム設定
        /// "1" ユーザー設定を使うときに、プロキシのパスワード。
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 接続検証のネットワーク確認のON,OFF
        /// Default: false;
        /// </summary>
        public bool Checknetwork { get; set; }

        #endregion


        /// <summary>
        /// 接続検証の実行
        /// </summary>
        /// <param name="summary">戻り値の付随情報</param>
        /// <param name="reason">接続検証失敗時の理由出力</param>
        /// <returns>
        /// 0:接続検証ok,
        /// 1:パラメータエラー,
        /// 2:認証情報取得エラー,
        /// 3:Proxy接続エラー,
        /// 4:認証エラー,
        /// 5:ネットワークチェック失敗</returns>
        public int Execute( out string summary, out string reason )
        {
            summary = null;
            reason = null;
            ValidCommand command = new ValidCommand();
            // The listed return codes come straight from GetValidState, and summary and reason are
            // whatever it assigns.
            return command.GetValidState( Userproxy, Host, Port, Username, Password, Checknetwork, IsDevmode, IsSilent, out summary, out reason );
        }



    }
}
