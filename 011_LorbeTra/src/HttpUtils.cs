/*
 * Sends HTTP requests for the web API helpers and turns failures into null results, with optional
 * dialogs. Request goes through CallRequestPrivate, which calls RequestPrivate in a loop. On an
 * exception it logs the error, reports certain HTTP or closed-connection failures and stops.
 * Otherwise, when not silent, it lets ExceptionHandling offer the proxy settings window and
 * retries if the user changed those settings. Responses are read as JSON through the GetContent
 * extension. The ShowProxySetting delegate is static state shared by every call.
 */
using LorbeTra.Consts;
using LorbeTra.Models.Maintenance;
using LorbeTra.Utils;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Windows.Forms;

namespace LorbeTra
{
    public static class HttpUtils
    {
        /// <summary>
        /// Runs once before the class is first used and changes the process-wide
        /// ServicePointManager protocols. Every later WebRequest in the process, not only those
        /// sent here, therefore allows TLS 1.2 and any protocol already enabled except SSL 3, TLS
        /// 1.0 and TLS 1.1.
        /// </summary>
        static HttpUtils()
        {
#pragma warning disable SYSLIB0014
            // Tls1.2 を使用可能にし、Ssl3 , Tls1.0 , Tls1.1 は使用しない
            ServicePointManager.SecurityProtocol = (ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls12)
                & ~(SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11);
#pragma warning restore SYSLIB0014
        }

        #region メソッド
        /// <summary>
        /// Returns null instead of throwing when the request fails; the caller owns the returned
        /// response and closes it.
        /// </summary>
        public static WebResponse Request(string uriString, string method, string auth, string contentType, string content, int timeout, bool silent = false)
        {
            return CallRequestPrivate(uriString, method, auth, contentType, content, timeout, silent);
        }
       

        /// <summary>
        /// 認証情報を文字列に変換する
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="supportId"></param>
        /// <returns></returns>
        public static string GetAuth(string userId, string supportId)
        {
            // Builds the user and support ids into the Basic credential payload. For example, ids
            // "u1" and "s2" give "u1:s2", which encodes to "dTE6czI=". The ASCII encoding turns
            // any non-ASCII character into '?' before the base64 step, and callers add the "Basic
            // " prefix themselves.
            string t = string.Format(@"{0}:{1}", userId, supportId);
            return Convert.ToBase64String(Encoding.ASCII.GetBytes(t));
        }

        // メンテナンスから情報を取得し、返す
        public static NetUnconnect_MainteInfo GetNetworkStateInfo(string domain, string auth, int timeout, bool silent = false)
        {
            NetUnconnect_MainteInfo result = null;
            // Callers treat a null result as an unreachable server and a true Result as
            // maintenance in progress.
            result = GetMaintenanceInfo(domain, auth, timeout, silent);

            if (result == null)
            {
                return null;
            }

            return result;
        }

        // ネットワーク接続状態
        public static bool IsNetworkAvailable()
        {
            // Reports only whether some network interface is up, not whether the servers answer.
            return NetworkInterface.GetIsNetworkAvailable();
        }

        public static NetUnconnect_MainteInfo GetMaintenanceInfo(string domain, string auth, int timeout, bool silent)
        {
            // The domain is expected without a trailing slash, because one is inserted before the
            // endpoint name.
            var uriString = string.Format(@"{0}/maintenance_dssupdate.php", domain);
            var method = "GET";
            var contentType = "application/json";
            var content = (string)null;
            // A null response means CallRequestPrivate has already handled the failure, including
            // any dialog.
            var response = CallRequestPrivate(uriString, method, auth, contentType, content, timeout, silent);
            if (response == null)
            {
                return null;
            }

            // Jsonから変換できない本文（HTML のエラーページなど）は null になり、接続できないものとする
            ResultObject<NetUnconnect_MainteInfo> rob = response.GetContent<ResultObject<NetUnconnect_MainteInfo>>();

            if (response != null)
            {
                response.Close();
            }

            if (rob == null)
            {
                return null;
            }
            // Returns the value inside the result wrapper; callers handle a null here the same way
            // as a failed request.
            return rob.Value;
        }

        /// <summary>
        /// Web Reference 生成したのより抜粋
        /// </summary>
        /// <param name="uriString"></param>
        /// <param name="method"></param>
        /// <param name="auth"></param>
        /// <param name="contentType"></param>
        /// <param name="content"></param>
        /// <param name="silent"></param>
        /// <returns></returns>
        private static WebResponse CallRequestPrivate(string uriString, string method, string auth, string contentType, string content, int timeout, bool silent)
        {
            WebResponse res = null;
            // The proxy prompt can be offered only when a callback is registered, and at most once
            // per call.
            bool isFirst = ShowProxySetting != null;
            // This stays true until a request succeeds, so the loop repeats only after
            // ExceptionHandling reports a proxy change.
            bool proxyChanged = true;

            do
            {
                // The wait cursor is set for each attempt, and every failure path resets it before
                // any dialog appears.
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    res = RequestPrivate(uriString, method, auth, contentType, content, timeout);
                    proxyChanged = false;
                }
                catch (Exception ex)
                {
                    Cursor.Current = Cursors.Default;

                    var uri = Valsano.Install.Common.Utils.TextUtility.GetEncText(uriString);
                    // Every failure is logged with the method name, the HTTP method, the URI after
                    // GetEncText, and the timeout before the failure is classified.
                    string info = string.Format(@"{0}, {1}:{2} {3}", nameof(CallRequestPrivate), method, uri, timeout);
                    ErrorUtil.Instance.Log(info, ex);

                    if (ex is WebException)
                    {
                        WebException webex = (WebException)ex;
                        if (webex.Response is HttpWebResponse)
                        {
                            HttpWebResponse httpres = (HttpWebResponse)webex.Response;
                            // Any HTTP status other than 407 and 405 ends the call here with null.
                            // For example, a 404 shows "(404 : Not Found)" plus any server
                            // message, while 407 and 405 fall through to the proxy handling below.
                            if (httpres.StatusCode != HttpStatusCode.ProxyAuthenticationRequired && httpres.StatusCode != HttpStatusCode.MethodNotAllowed)
                            {
                                if (!silent)
                                {
                                    string msg = string.Format("通信に失敗しました。\n({0} : {1})", (int)httpres.StatusCode, httpres.StatusDescription);
                                    // WebApi で、Codeの値が入りパラメータの情報がエラーメッセージとして入っている場合
                                    var errorContent = GetContent<ErrorContent>(httpres);
                                    if (errorContent != null && !string.IsNullOrEmpty(errorContent.Message))
                                    {
                                        msg += string.Format("\n\n{0}", errorContent.Message);
                                    }
                                    DssAutoUpdateUtils.ShowQuestionMessage(msg);
                                }
                                return null;
                            }
                        }
                        else if (webex.Status == WebExceptionStatus.ConnectionClosed)
                        {
                            // A closed connection with no HTTP response also ends the call at
                            // once, without the proxy prompt.
                            if (!silent)
                            {
                                DssAutoUpdateUtils.ShowQuestionMessage(string.Format("通信に失敗しました。\n({0} : {1})", (int)webex.Status, webex.Message));
                            }
                            return null;
                        }
                    }

                    // In silent mode, every remaining failure returns null with no dialog and no
                    // retry.
                    if (silent)
                    {
                        return null;
                    }

                    // プロキシの状態が変更になる可能性がある（最初に状態をメモリしてあるので問題ない）
                    if (!ExceptionHandling(ex, isFirst))
                    {
                        return null;
                    }
                    // After one proxy change, the next failure gets a plain warning and null
                    // instead of another prompt.
                    isFirst = false;
                }
            } while (proxyChanged);

            // Reached only after a successful attempt, because every failure either returns or
            // loops.
            Cursor.Current = Cursors.Default;
            return res;
        }

        /// <summary>
        /// Sends one request with no retry; for an HTTP request, a non-success status surfaces as a
        /// WebException from GetResponse.
        /// </summary>
        private static WebResponse RequestPrivate(string uriString, string method, string auth, string contentType, string content, int timeout)
        {
            // APIの取得
            WebRequest request = WebRequest.Create(uriString);
            // The timeout is in milliseconds, as WebRequest.Timeout defines it.
            request.Timeout = timeout;

            // HTTPメソッド指定
            request.Method = method;

            // APIバージョン
            request.Headers.Add(@"LorbeTra-Api-Version", @"1");

            // ローカル時間
            System.Globalization.CultureInfo dateInfo = new System.Globalization.CultureInfo(@"en-US");
            // The local time is formatted with the en-US culture so the header text does not
            // depend on the user's regional settings.
            request.Headers.Add(@"LorbeTra-Local-Time", System.DateTime.Now.ToString(
                DssAutoUpdateConsts.DATE_TIME_FORMAT_STRING, dateInfo));

            // 認証情報
            if (!string.IsNullOrEmpty(auth))
            {
                // The value is sent as given, so callers pass the full text, such as "Basic "
                // followed by the encoded pair.
                request.Headers[HttpRequestHeader.Authorization] = auth;
            }

            if (!string.IsNullOrEmpty(contentType))
            {
                request.ContentType = contentType;
            }

            // データ送信
            if (!string.IsNullOrEmpty(content))
            {
                // The body is UTF-8 and ContentLength is its byte count, not its character count;
                // for example, "é" counts as 2 bytes.
                byte[] contentArray = Encoding.UTF8.GetBytes(content);
                request.ContentLength = contentArray.Length;
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(contentArray, 0, contentArray.Length);
                }
            }

            return request.GetResponse();
        }

        /// <summary>
        /// Extension that reads the whole body as text and deserializes it with Json.NET, disposing
        /// only the response stream. Any parse error returns default(T), which is null for a class
        /// or string and false for bool, so callers cannot tell a bad body from an empty value.
        /// </summary>
        public static T GetContent<T>(this WebResponse response)
        {
            using (var stream = response.GetResponseStream())
            {
                using (var sr = new System.IO.StreamReader(stream))
                {
                    var responseString = sr.ReadToEnd();

                    try
                    {
                        //Jsonから変換
                        return JsonConvert.DeserializeObject<T>(responseString);
                    }
                    catch
                    {
                        //Jsonから変換できない時は既定値を返す
                        return default(T);
                    }
                }
            }
        }
        #endregion

        #region プロキシ設定ウインドウ表示、リトライ処理
        /// <summary>
        /// Returns false when no callback is registered; otherwise the callback's answer decides
        /// whether the request is retried.
        /// </summary>
        private static bool ShowProxySettingMethod()
        {
            if (showProxySetting == null)
            {
                return false;
            }
            return showProxySetting();
        }

        /// <summary>
        /// Static and shared by every call; while it is null, no proxy prompt is offered and
        /// failures show a warning instead.
        /// </summary>
        static ShowProxySettingDelegate showProxySetting = null;
        public static ShowProxySettingDelegate ShowProxySetting
        {
            get { return showProxySetting; }
            set { showProxySetting = value; }
        }

        public delegate bool ShowProxySettingDelegate();

        /// <summary>
        /// Returns 0 when the exception carries no HTTP response, so a comparison with 407 is
        /// simply false.
        /// </summary>
        private static HttpStatusCode StatusCode(Exception ex)
        {
            if (ex is WebException)
            {
                WebException webex = (WebException)ex;
                if (webex.Response is HttpWebResponse)
                {
                    HttpWebResponse httpres = (HttpWebResponse)webex.Response;
                    return httpres.StatusCode;
                }
            }
            return (HttpStatusCode)0;
        }

        /// <summary>
        /// The parameter shadows the static field and means whether the prompt may be offered on
        /// this attempt. When it is true and a callback exists, the method returns true only if the
        /// user agrees and the callback returns true, and no warning is shown in that branch.
        /// </summary>
        private static bool ExceptionHandling(Exception ex, bool showProxySetting)
        {
            string msg = null;
            if (ex is WebException)
            {
                WebException webex = (WebException)ex;
                // Picks a specific warning for a 407 from the proxy, a name-resolution failure and
                // a connect failure. Any other status, including ConnectionClosed, leaves msg null
                // and gets the generic text plus the exception message.
                switch (webex.Status)
                {
                    case WebExceptionStatus.ConnectionClosed:
                        break;
                    case WebExceptionStatus.ProtocolError:
                        // 407
                        if (StatusCode(ex) == HttpStatusCode.ProxyAuthenticationRequired)
                        {
                            msg = HttpUtils.Msg_ProxyAuthenticationRequired;
                        }
                        break;
                    case WebExceptionStatus.NameResolutionFailure:
                        msg = HttpUtils.Msg_ConfirmNetwork;
                        break;
                    case WebExceptionStatus.ConnectFailure:
                        msg = HttpUtils.Msg_ConnectFailure;
                        break;
                }
            }

            if (showProxySetting && ShowProxySetting != null)
            {
                if (DssAutoUpdateUtils.ShowQuestionMessage(HttpUtils.Msg_ConfirmProxy))
                {
                    if (ShowProxySettingMethod())
                    {
                        return true;
                    }
                }
                return false;
            }
            // The warning path returns false, so the caller stops with null.
            DssAutoUpdateUtils.ShowWarningMessage(string.IsNullOrEmpty(msg) ? HttpUtils.Msg_ConnectionError + "\n※" + ex.Message : msg);
            return false;
        }
        #endregion

        #region メッセージ
        /// <summary>
        /// These message texts are settable. The derived messages below copy Msg_ConnectionError
        /// when the class initializes, so changing it later does not update them.
        /// </summary>
        public static string Msg_ConnectionError { set; get; } = "通信に失敗しました。\n";

        public static string Msg_ConfirmProxy { set; get; } = HttpUtils.Msg_ConnectionError + System.Environment.NewLine + "インターネット接続を確認してください。" + System.Environment.NewLine
            + "プロキシサーバーを使用している場合は、プロキシの設定が必要です。" + System.Environment.NewLine + "※設定情報について不明な場合は、ネットワーク管理者にご確認ください。" + System.Environment.NewLine
            + System.Environment.NewLine + "プロキシ設定を開きますか？";

        public static string Msg_ProxyAuthenticationRequired { set; get; } = HttpUtils.Msg_ConnectionError + "プロキシ設定の ユーザー名 または パスワード が間違っている可能性があります。";
        public static string Msg_ConfirmNetwork { set; get; } = HttpUtils.Msg_ConnectionError + "ネットワーク接続の設定等を確認してください。";
        public static string Msg_ConnectFailure { set; get; } = HttpUtils.Msg_ConnectionError + "回線が接続されていない可能性があります。";
        #endregion
    }
}
