/*
 * Gives the rest of the program a typed view of user and proxy settings that are held by a
 * separate service reached over a local named pipe. The constructor retries the connection until
 * the client is open. After that, every method and property forwards straight to the generated
 * client, one call per get or set. Enum-typed proxy kinds are turned into ints on the way out and
 * cast back on the way in, because the service exchanges them as plain numbers.
 */
namespace ServiceClients
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Threading;
    using Valsano.DekiSpart.x86;
    using ProxySettings;

    /// <summary>
    /// No value is cached on this side, so two reads of the same property are two separate round
    /// trips and can see different values if the service changed in between.
    /// </summary>
    internal class UserSettingClient : IUserSettingWrapper
    {
        /// <summary>
        /// UserSetting サービスのクライアント
        /// </summary>
        private ProxySettingsClient proxySettingsClient;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UserSettingClient()
        {
            // `result` stays false unless one of the attempts below reaches the Opened state.
            int count = 0;
            bool result = false;
            // Allows at most 50 attempts, pausing 100 ms after each failed one, which is roughly 5
            // seconds of waiting before the constructor throws.
            while (count < 50)
            {
                try
                {
                    // The endpoint differs from those of the other pipe clients only in its last
                    // path segment, which selects the settings service.
                    EndpointAddress address = new EndpointAddress("net.pipe://localhost/Lormedor/x86Service/UserSetting");
                    NetNamedPipeBinding binding = new NetNamedPipeBinding();
                    // The maximum timeouts let a call block for as long as the service takes, and
                    // the int.MaxValue limits accept messages of any size the binding can carry.
                    binding.ReceiveTimeout = TimeSpan.MaxValue;
                    binding.SendTimeout = TimeSpan.MaxValue;
                    binding.MaxBufferSize = int.MaxValue;
                    binding.MaxBufferPoolSize = int.MaxValue;
                    binding.MaxReceivedMessageSize = int.MaxValue;

                    this.proxySettingsClient = new ProxySettingsClient(binding, address);
                    this.proxySettingsClient.Open();
                    // A client that opens without throwing but is not in the Opened state is
                    // treated as a failed attempt and is replaced on the next pass.
                    if (this.proxySettingsClient.State == CommunicationState.Opened)
                    {
                        result = true;
                        break;
                    }
                }
                catch
                {
                }

                count++;
                Thread.Sleep(100);
            }

            // Every one of the 50 attempts failed, so construction ends with a `TimeoutException`
            // and no usable instance exists.
            if (result == false)
                throw new System.TimeoutException();
        }

        /// <summary>
        /// プロテクトIDを取得する。
        /// </summary>
        /// <returns>プロテクトID</returns>
        public string GetProtectID()
        {
            // Returns whatever string the service reports; nothing is trimmed or checked here.
            return this.proxySettingsClient.GetProtectID();
        }

        /// <summary>
        /// プロテクトIDを設定する。
        /// </summary>
        /// <param name="value">プロテクトID</param>
        public void SetProtectID(string value)
        {
            // The value goes to the service as given, null included; the service decides what to
            // store.
            this.proxySettingsClient.SetProtectID(value);
        }

        /// <summary>
        /// サポートIDを取得する。
        /// </summary>
        /// <returns>サポートID</returns>
        public string GetSupportID()
        {
            return this.proxySettingsClient.GetSupportID();
        }

        /// <summary>
        /// サポートIDを設定する。
        /// </summary>
        /// <param name="value">サポートID</param>
        public void SetSupportID(string value)
        {
            this.proxySettingsClient.SetSupportID(value);
        }

        /// <summary>
        /// プロキシのタイプを取得設定する。
        /// </summary>
        public HTTPProxySetType HttpProxyType
        {
            get 
            {
                // The service reports the type as an int. The cast does no range check, so a
                // number outside `HTTPProxySetType` comes back as an undefined enum value rather
                // than an error.
                return (HTTPProxySetType)this.proxySettingsClient.GetHttpProxyType();
            }
            set
            {
                // `Convert.ToInt32` on an enum yields its underlying number, which is the same
                // number the getter casts back.
                this.proxySettingsClient.SetHttpProxyType(Convert.ToInt32(value));
            }
        }
        
        /// <summary>
        /// プロキシのホストを取得設定する。
        /// </summary>
        public string HttpProxyHost
        {
            get
            {
                // Read fresh from the service on every access.
                return this.proxySettingsClient.GetHttpProxyHost();
            }
            set
            {
                this.proxySettingsClient.SetHttpProxyHost(value);
            }
        }

        /// <summary>
        /// プロキシのポートを取得設定する。
        /// </summary>
        public int HttpProxyPort
        {
            get
            {
                // The port arrives as an int exactly as the service stores it; no range such as 0
                // to 65535 is enforced on this side.
                return this.proxySettingsClient.GetHttpProxyPort();
            }
            set
            {
                // Any int is forwarded, including zero or negative values.
                this.proxySettingsClient.SetHttpProxyPort(value);
            }
        }

        /// <summary>
        /// プロキシのユーザー名を取得設定する。
        /// </summary>
        public string HttpProxyUsername
        {
            get
            {
                return this.proxySettingsClient.GetHttpProxyUsername();
            }
            set
            {
                this.proxySettingsClient.SetHttpProxyUsername(value);
            }
        }

        /// <summary>
        /// プロキシのパスワードを取得設定する。
        /// </summary>
        public string HttpProxyPassword
        {
            get
            {
                return this.proxySettingsClient.GetHttpProxyPassword();
            }
            set
            {
                this.proxySettingsClient.SetHttpProxyPassword(value);
            }
        }

        /// <summary>
        /// ロックキーの中で、FTPは使われるかどうか
        /// </summary>
        public bool FtpUsed
        {
            get
            {
                // Forwards the flag that says whether the FTP part of the settings is in use.
                return this.proxySettingsClient.GetFtpUsed();
            }
            set
            {
                this.proxySettingsClient.SetFtpUsed(value);
            }
        }

        /// <summary>
        /// ロックキーの中で、FTPプロキシは使われるかどうか
        /// </summary>
        public bool FtpProxyUsed
        {
            get
            {
                // `FtpProxyUsed` is stored separately from `FtpUsed`; setting one does not change
                // the other on this side.
                return this.proxySettingsClient.GetFtpProxyUsed();
            }
            set
            {
                this.proxySettingsClient.SetFtpProxyUsed(value);
            }
        }

        /// <summary>
        /// プロキシのタイプを取得設定する。
        /// </summary>
        public FTPProxySetType FtpProxyType
        {
            get
            {
                // Same unchecked int-to-enum cast as `HttpProxyType`, here into `FTPProxySetType`.
                return (FTPProxySetType)this.proxySettingsClient.GetFtpProxyType();
            }
            set
            {
                // The enum's underlying number is what the service stores.
                this.proxySettingsClient.SetFtpProxyType(Convert.ToInt32(value));
            }
        }

        /// <summary>
        /// プロキシのホストを取得設定する。
        /// </summary>
        public string FtpProxyHost
        {
            get
            {
                return this.proxySettingsClient.GetFtpProxyHost();
            }
            set
            {
                this.proxySettingsClient.SetFtpProxyHost(value);
            }
        }

        /// <summary>
        /// プロキシのポートを取得設定する。
        /// </summary>
        public int FtpProxyPort
        {
            get
            {
                // Like the HTTP port, passed through as a plain int with no range check.
                return this.proxySettingsClient.GetFtpProxyPort();
            }
            set
            {
                this.proxySettingsClient.SetFtpProxyPort(value);
            }
        }

        /// <summary>
        /// プロキシのユーザー名を取得設定する。
        /// </summary>
        public string FtpProxyUsername
        {
            get
            {
                return this.proxySettingsClient.GetFtpProxyUsername();
            }
            set
            {
                this.proxySettingsClient.SetFtpProxyUsername(value);
            }
        }

        /// <summary>
        /// プロキシのパスワードを取得設定する。
        /// </summary>
        public string FtpProxyPassword
        {
            get
            {
                return this.proxySettingsClient.GetFtpProxyPassword();
            }
            set
            {
                this.proxySettingsClient.SetFtpProxyPassword(value);
            }
        }

        /// <summary>
        /// FTPが利用できるプロキシタイプを決定する。
        /// </summary>
        /// <param name="host">FTPプロキシホスト</param>
        /// <param name="port">FTPプロキシポート</param>
        /// <param name="username">FTPプロキシアカウント</param>
        /// <param name="password">FTPプロキシパスワード</param>
        /// <returns>環境に応じたプロキシタイプ</returns>
        /// <remarks>チェックロジックは行わない。</remarks>
        public int GetValidFTPProxyType(bool userproxy, string host, int port, string username, string password)
        {
            // All five arguments go straight to the service, which picks the proxy type number.
            // Per the remark above, no validation is done here, and the result is an int rather
            // than `FTPProxySetType`.
            return this.proxySettingsClient.GetValidFTPProxyType(userproxy, host, port, username, password);
        }

        /// <summary>
        /// このホストは有効かどうか判断する。
        /// </summary>
        /// <returns>有効： true 無効： false</returns>
        public bool IsValidHTTPProxy(bool userproxy, string host, int port, string username, string password)
        {
            // The given host, port and credentials are only checked by the service; nothing is
            // written to the stored settings on this side.
            return this.proxySettingsClient.IsValidHTTPProxy(userproxy, host, port, username, password);
        }

        /// <summary>
        /// Forwards a release request; what is released is decided by the service.
        /// </summary>
        public void ReleaseProxy()
        {
            this.proxySettingsClient.ReleaseProxy();
        }
    }
}
