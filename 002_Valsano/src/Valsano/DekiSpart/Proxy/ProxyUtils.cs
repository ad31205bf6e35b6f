/*
 * Sets the process-wide default proxy for WebRequest from UserSetting. A nonzero proxy type with a
 * non-empty host installs a WebProxy, adding credentials when a user name is set. Anything else
 * clears the default proxy.
 */
using System;
using System.Net;
using static Valsano.DekiSpart.x86.x86Wrapper;

namespace Valsano.DekiSpart.Proxy
{
    public class ProxyUtils
    {
        /// <summary>
        /// ユーザー設定に従って既定のプロキシを設定する
        /// </summary>
        public static void SetDekispartProxySetting()
        {
            if (UserSetting.HttpProxyType != 0 && !string.IsNullOrEmpty(UserSetting.HttpProxyHost))
            {
                try
                {
                    // A host that cannot form a URI throws UriFormatException, and the empty catch
                    // then leaves the previous default proxy in place.
                    WebProxy webProxy = new WebProxy(UserSetting.HttpProxyHost, UserSetting.HttpProxyPort);
                    if (!string.IsNullOrEmpty(UserSetting.HttpProxyUsername))
                    {
                        webProxy.Credentials = new NetworkCredential(UserSetting.HttpProxyUsername, UserSetting.HttpProxyPassword);
                    }
                    WebRequest.DefaultWebProxy = webProxy;
                }
                catch (UriFormatException)
                {
                }
            }
            else
            {
                // A null default proxy means requests go direct, with no proxy.
                WebRequest.DefaultWebProxy = null;
            }
        }

    }
}
