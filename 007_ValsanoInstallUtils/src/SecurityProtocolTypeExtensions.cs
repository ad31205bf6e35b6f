using System.Net;

namespace Valsano.Install.Utils
{
    /// <summary>
    /// 通信プロトコルの設定
    /// </summary>
    public static class SecurityProtocolTypeExtensions
    {
        /// <summary>
        /// 現在の設定に TLS 1.1・TLS 1.2 を加える
        /// </summary>
        public static void Add_TLS11_TLS12()
        {
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
        }
    }
}
