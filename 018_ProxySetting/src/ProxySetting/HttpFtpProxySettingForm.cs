/*
 * Shows the stored HTTP proxy settings in a dialog and saves them only after a connection check
 * succeeds. At startup, SetParam copies the stored type, host, port and credentials into the
 * controls. On Apply, SetProxy turns the chosen mode into an address and port in wAddress and
 * wPort. CheckAuth passes those values to ValidCommand, and StoreParam writes them back to
 * x86w.UserSetting. Both CheckAuth and StoreParam read wAddress and wPort, so SetProxy must run
 * before either of them.
 */
using System;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Valsano.Controls;
using Valsano.DekiSpart.x86;
using Valsano.Utils;
using LorbeTra.Command;
using x86w = Valsano.DekiSpart.x86.x86Wrapper;

namespace ProxySetting
{
    public partial class HttpFtpProxySettingForm : Office2007Form
    {
        /// <summary>疎通確認取得結果</summary>
        private enum CONNECT_RESULT
        {
            /// <summary>取得成功</summary>
            SUCCESS = 0,

            /// <summary>HTTP取得失敗</summary>
            HTTP_ERROR = 1,

            /// <summary>疎通確認失敗</summary>
            CHECK_ERROR = 2,
        }

        /// <summary>疎通確認用URL</summary>
        private readonly string CHECK_URL = "http://www.proxycheck.example/";

        /// <summary>ポートの既定値</summary>
        private readonly int DEFAULT_PORT = 80;

        /// <summary>アドレスの初期値</summary>
        private string wAddress = "";

        /// <summary>ポートの初期値</summary>
        private int wPort;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HttpFtpProxySettingForm()
        {
            // The controls must exist before SetParam writes into them.
            InitializeComponent();

            LormedorEnvironment e = new LormedorEnvironment();
            // The environment is registered before SetParam first reads x86w.UserSetting.
            LormedorEnvironmentWrapper.SetEnvironment(e);

            SetParam();

            // The working address and port are not loaded from storage; SetProxy overwrites them
            // on every Apply.
            this.wAddress = "";
            this.wPort = this.DEFAULT_PORT;
        }

        #region "メソッド"
        /// <summary>
        /// 初期表示パラメータ設定
        /// </summary>
        private void SetParam()
        {
            // Any stored type other than Manual, including unknown values, selects the system
            // option. Only Manual restores the host and port text.
            switch (x86w.UserSetting.HttpProxyType)
            {
                case HTTPProxySetType.FromIE:
                    this.rbtHttpUseSystem.Checked = true;
                    break;
                case HTTPProxySetType.Manual:
                    this.rbtHttpManual.Checked = true;
                    this.tbxHttpProxyHost.Text = x86w.UserSetting.HttpProxyHost;
                    this.tbxHttpProxyPort.Text = x86w.UserSetting.HttpProxyPort.ToString();
                    break;
                default:
                    this.rbtHttpUseSystem.Checked = true;
                    break;
            }
            // Credentials are restored for every proxy type.
            this.tbxHttpProxyUsername.Text = x86w.UserSetting.HttpProxyUsername;
            this.tbxHttpProxyPassword.Text = x86w.UserSetting.HttpProxyPassword;

            // Called explicitly because rbtHttpUseSystem starts checked, so choosing it again
            // raises no CheckedChanged event to enable or disable the boxes.
            SetInputMode();
        }

        /// <summary>
        /// 表示パラメータ保存
        /// </summary>
        private void StoreParam()
        {
            // HTTP設定反映
            x86w.UserSetting.HttpProxyType = this.GetProxyType();
            // The resolved address and port are stored, not the box text. In system mode this is
            // the proxy the system reported, or an empty address and port 80 when there is none.
            x86w.UserSetting.HttpProxyHost = this.wAddress;
            x86w.UserSetting.HttpProxyPort = this.wPort;
            // Credentials are stored untrimmed, although CheckAuth trims them before the check.
            x86w.UserSetting.HttpProxyUsername = this.tbxHttpProxyUsername.Text;
            x86w.UserSetting.HttpProxyPassword = this.tbxHttpProxyPassword.Text;
        }

        /// <summary>
        /// 疎通確認実施
        /// </summary>
        private CONNECT_RESULT CheckCommunication()
        {
            // This value is returned only when an exception reaches the empty catch.
            CONNECT_RESULT result = CONNECT_RESULT.CHECK_ERROR;

            try
            {
                // 確認開始のため、ステート設定
                WaitAnimation.ShowWaitAnimation("通信を確認中・・・");
                // 入力値取得
                SetProxy();
                // An empty address means no proxy applies, so CheckAuth sends its default values
                // instead of the form's values.
                bool usePort = !string.IsNullOrEmpty(this.wAddress);
                bool retAuth = CheckAuth(usePort);
                // The wait animation is still closed by finally on this early return.
                if (!retAuth)
                {
                    // HTTP認証失敗
                    return CONNECT_RESULT.HTTP_ERROR;
                }

                // その他の項目は問題なし
                this.StoreParam();
                // Settings are saved only after the check passed.
                return CONNECT_RESULT.SUCCESS;
            }
            catch
            {
            }
            finally
            {
                // 処理終了
                WaitAnimation.CloseWaitAnimation();
            }
            return result;
        }

        /// <summary>
        /// 認証があっているか確認する
        /// </summary>
        /// <returns>True:疎通要件があっている、False:あってない又は認証できない</returns>
        private bool CheckAuth(bool usePort)
        {
            try
            {
                string error = null;
                string errorMessage = null;
                // パラメータ取得
                var type = this.GetProxyType();
                string address = string.Empty;
                // Without a proxy address, the check gets an empty address, port 80 and empty
                // credentials.
                int port = this.DEFAULT_PORT;
                string username = string.Empty;
                string password = string.Empty;
                if (usePort == true)
                {
                    address = this.wAddress;
                    port = this.wPort;
                    var inUsername = this.tbxHttpProxyUsername.Text.Trim();
                    var inPassword = this.tbxHttpProxyPassword.Text.Trim();
                    // Credentials are sent only as a pair. For example, a username with an empty
                    // password sends both as empty.
                    if (inUsername != string.Empty && inPassword != string.Empty)
                    {
                        username = inUsername;
                        password = inPassword;
                    }
                }

                // Only a return value of 1 counts as valid.
                return new ValidCommand().GetValidState(
                    (int)type,
                    address,
                    port,
                    username,
                    password,
                    false,
                    false,
                    true,
                    out error,
                    out errorMessage
                    ) == 1;
            }
            catch
            {
                // An exception here makes CheckCommunication report HTTP_ERROR rather than
                // CHECK_ERROR.
                return false;
            }
        }

        /// <summary>
        /// プロキシを設定する
        /// </summary>
        private void SetProxy()
        {
            // システムのプロキシ設定を使用する
            if (this.rbtHttpUseSystem.Checked)
            {
                var system = new Uri(this.CHECK_URL);
                // When no proxy applies, GetProxy returns the destination URI itself, so comparing
                // the two URIs tells whether a proxy is in use. For example, a proxy at host:8080
                // gives wAddress "host" and wPort 8080.
                var proxy = System.Net.WebRequest.GetSystemWebProxy().GetProxy(system);
                var useProxy = system.AbsoluteUri != proxy.AbsoluteUri; 
                this.wAddress = useProxy ? proxy.Host : "";
                this.wPort = useProxy ? proxy.Port : this.DEFAULT_PORT;
            }
            // HTTP通信で手動設定する
            else if (this.rbtHttpManual.Checked)
            {
                // The host text is used untrimmed, and the port comes from GetInputPort.
                this.wAddress = this.tbxHttpProxyHost.Text;
                this.wPort = GetInputPort();
            }
            // 設定なしで使用する
            else
            {
                // Reached only when neither radio button is checked.
                this.wAddress = "";
                this.wPort = this.DEFAULT_PORT;
            }
        }

        /// <summary>
        /// 認証エラーを表示する
        /// </summary>
        /// <param name="result">疎通確認結果</param>
        private void ShowWarning(CONNECT_RESULT result)
        {
            string warning = "";
            // SUCCESS leaves the warning empty, so no message box is shown.
            switch (result)
            {
                case CONNECT_RESULT.HTTP_ERROR:
                    warning = "HTTP通信に失敗しました。" + Environment.NewLine + "設定内容を確認してください。";
                    break;
                case CONNECT_RESULT.CHECK_ERROR:
                    // 通信確認に失敗（予期しないエラー）
                    warning = "通信確認に失敗しました。";
                    break;
            }

            if (!string.IsNullOrEmpty(warning))
            {
                MessageBox.Show(this, warning, "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// プロキシタイプを取得する
        /// </summary>
        /// <returns>プロキシタイプ</returns>
        private HTTPProxySetType GetProxyType()
        {
            // Anything other than manual mode, including no radio button checked, is reported as
            // FromIE.
            if (this.rbtHttpManual.Checked)
            {
                return HTTPProxySetType.Manual;
            }

            return HTTPProxySetType.FromIE;
        }

        /// <summary>
        /// 入力されたポートを取得する
        /// </summary>
        /// <returns>ポート番号</returns>
        private int GetInputPort()
        {
            int port;
            // Empty or non-numeric text falls back to 80. For example, " 8080 " is trimmed and
            // parsed to 8080, and "" gives 80.
            if (int.TryParse(this.tbxHttpProxyPort.Text.Trim(), out port))
            {
                return port;
            }

            return this.DEFAULT_PORT;
        }

        /// <summary>
        /// 入力モード設定
        /// </summary>
        private void SetInputMode()
        {
            // Only the host and port follow the mode; the credential boxes stay editable in both
            // modes.
            var enable = this.rbtHttpManual.Checked;
            this.tbxHttpProxyHost.Enabled = enable;
            this.tbxHttpProxyPort.Enabled = enable;
        }
        #endregion

        #region "イベント"
        /// <summary>
        /// 入力モードラジオボタンクリックイベント
        /// </summary>
        private void HTTPSettingModeRBClickEvent(object sender, EventArgs e)
        {
            // Wired to CheckedChanged on the system radio button, which fires when it is checked
            // and when it is unchecked, so both mode changes refresh the boxes.
            this.SetInputMode();
        }

        /// <summary>
        /// 閉じるボタンクリックイベント
        /// </summary>
        private void buttonExitClick(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 適用ボタンクリックイベント
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            // On failure the form stays open with a warning so the user can correct the input.
            var result = this.CheckCommunication();

            if (result == CONNECT_RESULT.SUCCESS)
            {
                this.Close();
            }
            else
            {
                this.ShowWarning(result);
            }
        }
        #endregion
    }
}
