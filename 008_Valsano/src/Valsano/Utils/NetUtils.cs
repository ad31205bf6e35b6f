/*
 * Sends a one-byte form POST to a URL stored under the current user's registry key, using a
 * timeout read from the same key. When the server answers 417 Expectation Failed, it turns off the
 * Expect: 100-continue header for that endpoint's ServicePoint and process-wide through
 * ServicePointManager, so later HttpWebRequests created in the process no longer send it. Every
 * public overload ends in _set100ContinueFlag. Other web errors are swallowed without effect,
 * while non-web exceptions propagate.
 */
using System;
using System.Net;
using System.IO;
using Valsano.Data;
using Microsoft.Win32;

namespace Valsano.Utils
{
    /// <summary>
    /// ネットワーク用ユーティリティ
    /// </summary>
    public class NetUtils
    {
        #region ---- 共通定数の定義

        /// <summary>
        /// Registry リクエストタイムアウト
        /// </summary>
        private const string REG_NAME_TIMEOUT = "TimeOut";

        /// <summary>
        /// Registry URL
        /// </summary>
        private const string REG_NAME_URL = "Url";

        /// <summary>
        /// デフォルトのタイムアウト値
        /// </summary>
        private const int DEFAULT_TIME_OUT = 5000;

        /// <summary>
        /// URLのデフォルト
        /// </summary>
        private const string UrlDefault = "http://availability.service.example/";
        #endregion

        #region ---- 公開メソッド

        # region ●Set100ContinueFlag 100-Continueフラグの設定

        /// <summary>
        /// 100-Continueフラグを設定します
        /// </summary>
        public static void Set100ContinueFlag()
        {
            // The URL and timeout are read from the registry again on every call.
            _set100ContinueFlag(GetBaseUrl(), GetTimeOut());
        }

        /// <summary>
        /// 100-Continueフラグを設定します
        /// </summary>
        [Obsolete("古い形式の関数ですが、下位互換性のために残します")]
        public static void Set100ContinueFlag(string url)
        {
            _set100ContinueFlag(url, GetTimeOut());
        }

        /// <summary>
        /// 100-Continueフラグを設定します
        /// </summary>
        [Obsolete("古い形式の関数ですが、下位互換性のために残します")]
        public static void Set100ContinueFlag(string url, int timeout)
        {
            _set100ContinueFlag(url, timeout);
        }

        /// <summary>
        /// 100-Continueフラグを設定します
        /// </summary>
        private static void _set100ContinueFlag(string url, int timeout)
        {
            HttpWebRequest request = null;

            try
            {
                request = (HttpWebRequest)HttpWebRequest.Create(url);

                // HttpWebRequest.Timeout is in milliseconds, so the default of 5000 is five
                // seconds.
                request.Timeout = timeout;

                request.Method = "POST";

                request.ContentType = "application/x-www-form-urlencoded";

                // A POST with a body is what makes HttpWebRequest add Expect: 100-continue while
                // the global flag is on, so this request exercises that header.
                byte[] buff = new byte[1];

                request.ContentLength = buff.Length;

                Stream reqStream = request.GetRequestStream();

                reqStream.Write(buff, 0, buff.Length);

                reqStream.Close();

                // On success the response is closed without being read, and no global setting is
                // changed.
                WebResponse response = request.GetResponse();
                response.Close();
            }
            catch (WebException webEx)
            {
                //--- 目的は、「100 Continue Response not Allowed」エラー（417エラー）への対処

                HttpWebResponse httpResp = webEx.Response as HttpWebResponse;

                // A timeout or connection failure carries no HTTP response, so httpResp is null
                // and nothing changes; any status other than 417 is ignored as well.
                if ((httpResp != null) &&
                      (httpResp.StatusCode == HttpStatusCode.ExpectationFailed))
                {
                    //--- 417「Expectation Failed」が発生した場合は、アプリでエラーにしないようにする
                    //   Expect:100-Continue付きのHttpWebRequestは相手システムのタイムアウト値が
                    //   小さい（.Net内部で200ミリ秒等に設定している）と417が発生する。
                    //   1回失敗した際に、ServicePointおよびグローバルなServicePointManagerのプロパティを
                    //   書き換えて、クライアントライブラリ側の業務プロセス中に417が発生すること抑止を試みる。
                    //   （他のメソッドなどで、HttpWebRequest の生成時に、当処理により変更されたデフォルト値が
                    //     参照されることで、間接的に417が回避できることを期待する）

                    request.ServicePoint.Expect100Continue = false;
                    // Process-wide setting that applies to ServicePoints created after this point.
                    ServicePointManager.Expect100Continue = false;
                }
            }
        }

        /// <summary>
        /// URLを取得します
        /// </summary>
        private static string GetBaseUrl()
        {
            String url = _getAccessUrl().ReadString(REG_NAME_URL, string.Empty);

            // An empty or whitespace-only stored value falls back to UrlDefault; a non-blank value
            // is returned untrimmed.
            if (string.IsNullOrEmpty(url.Trim()))
            {
                url = UrlDefault;
            }

            return url;
        }

        /// <summary>
        /// タイムアウト値を取得します
        /// レジストリを参照し存在しなければDEFAULT_TIME_OUTを
        /// 存在すればその値を取得し、レジストリに記帳する
        /// </summary>
        private static int GetTimeOut()
        {
            ExtRegistry reg = _getAccessUrl();
            int timeOut = reg.ReadInteger(REG_NAME_TIMEOUT, DEFAULT_TIME_OUT);
            // The value read, or the 5000 default, is written back under the same name on every
            // call.
            reg.WriteInteger(REG_NAME_TIMEOUT, timeOut);

            return timeOut;
        }

        /// <summary>
        /// ExtRegistry型のレジストリ構造体を返す
        /// </summary>
        private static ExtRegistry _getAccessUrl()
        {
            // A fresh ExtRegistry for the same current-user path is built on each call, so the URL
            // and timeout reads do not share an instance.
            return new ExtRegistry(Registry.CurrentUser,
                                   @"SoftWare\Lormedor\Common\NetUtils",
                                   "", false);
        }
        #endregion
        #endregion
    }
}
