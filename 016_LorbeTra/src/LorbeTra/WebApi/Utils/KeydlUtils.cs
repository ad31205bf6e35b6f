/*
 * Builds the XML the KeyDL service returns by plain string concatenation and also parses the comma
 * lists of product codes, seeds and purchased item codes. The tag methods return fragments without
 * the XML declaration or the CustomerInfo root. A caller that combines them must put
 * CUSTOMER_INFO_XML_HEADER first and CUSTOMER_INFO_XML_FOOTER last, as
 * GetCustomerInfoMaintenanceXml does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valsano.Install.Common.Utils;

namespace LorbeTra.WebApi.Utils
{
    public class KeydlUtils
    {
        /// <summary>
        /// 保守情報を展開するためのXMLのフッター
        /// </summary>
        public static readonly string CUSTOMER_INFO_XML_FOOTER = "</CustomerInfo>";

        /// <summary>
        /// 保守情報XMLのエンコードタイプ
        /// </summary>
        private static readonly string encType = "shift_jis";

        /// <summary>
        /// 保守情報XMLの時間フォーマット
        /// </summary>
        private static readonly string timeFormat = "yyyyMMddHHmmss";

        /// <summary>
        /// メンテナンス中サーバ状態
        /// </summary>
        private static readonly string SERVER_STATE_MAINTENANCE = "MAINTENANCE";

        /// <summary>
        /// ユーザ認証タグ
        /// </summary>
        private static readonly String CONNECTINFO_HEADER_STAG = "<ConnectInfo>";
        private static readonly String CONNECTINFO_HEADER_ETAG = "</ConnectInfo>";

        /// <summary>
        /// アプリケーション保守データ
        /// </summary>
        private static readonly String APPLICATIONINFO_HEADER_STAG = "<ApplicationInfo>";
        private static readonly String APPLICATIONINFO_HEADER_ETAG = "</ApplicationInfo>";

        /// <summary>
        /// 保守情報のXMLヘッダ部
        /// </summary>
        public static string CUSTOMER_INFO_XML_HEADER
        {
            get
            {
                // This only declares the encoding; whoever turns the string into bytes must use
                // that same encoding so the declaration matches the content.
                return String.Format("<?xml version=\"1.0\" encoding=\"{0}\"?>", encType) + "<CustomerInfo>";
            }
        }

        /// <summary>
        /// 保守情報XMLを取得する
        /// </summary>
        /// <returns>保守情報XML文字列</returns>
        public static string GetCustomerInfoMaintenanceXml()
        {
            // The maintenance response holds just a ConnectInfo with ServerState and no
            // ApplicationInfo block.
            String xml = string.Empty + CUSTOMER_INFO_XML_HEADER;
            xml += CONNECTINFO_HEADER_STAG;
            xml += String.Format("<ServerState>{0}</ServerState>", SERVER_STATE_MAINTENANCE);
            xml += CONNECTINFO_HEADER_ETAG;

            xml += CUSTOMER_INFO_XML_FOOTER;

            return xml;
        }

        /// <summary>
        /// 接続情報タグ取得（認証ステータスを更新）
        /// </summary>
        /// <param name="keyCheckId"></param>
        /// <param name="useState"></param>
        /// <param name="authState"></param>
        /// <returns></returns>
        public static string GetConnectInfoXmlTag(String keyCheckId, String useState, String authState)
        {
            string retXmlStr = string.Empty;
            retXmlStr = CONNECTINFO_HEADER_STAG;

            // 現在時刻を付加する
            System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-US");
            // A fixed en-US culture keeps the 14-digit timestamp in Gregorian digits whatever the
            // server culture is; DateTime.Now is local time.
            retXmlStr += String.Format("<Date>{0}</Date>", DateTime.Now.ToString(timeFormat, ci));

            retXmlStr += String.Format("<UserState>{0}</UserState>", useState);
            retXmlStr += String.Format("<Authentication>{0}</Authentication>", authState);

            // When keyCheckId is null or empty, the Code element is left out entirely rather than
            // written empty.
            if (!String.IsNullOrEmpty(keyCheckId))
            {
                retXmlStr += String.Format("<Code>{0}</Code>", keyCheckId);
            }
            retXmlStr += CONNECTINFO_HEADER_ETAG;

            return retXmlStr;
        }

        /// <summary>
        /// 接続情報タグ取得
        /// </summary>
        /// <param name="AuthStateStr"></param>
        /// <returns></returns>
        public static string GetConnectInfoXmlTag(String AuthStateStr)
        {
            string retXmlStr = string.Empty;
            // This short form carries only Authentication, with no Date, UserState or Code.
            retXmlStr = CONNECTINFO_HEADER_STAG + String.Format("<Authentication>{0}</Authentication>", AuthStateStr) + CONNECTINFO_HEADER_ETAG;
            return retXmlStr;
        }

        /// <summary>
        /// アプリケーション保守データタグ取得
        /// </summary>
        /// <param name="appKeycodeInfos">アプリケーションの鍵コードData</param>
        /// <returns></returns>
        public static string GetApplicationInfoXmlTag(Dictionary<string, double[]> appKeycodeInfos)
        {
            string retApplicationXmlStr = APPLICATIONINFO_HEADER_STAG;

            // Applications appear in the dictionary's enumeration order.
            foreach (KeyValuePair<string, double[]> kvpair in appKeycodeInfos)
            {
                retApplicationXmlStr += String.Format("<Application id=\"{0}\">", kvpair.Key);
                retApplicationXmlStr += "<Keycode>";
                // Each value array needs at least three entries, which is how many
                // KeyMaker.GetKeyCode returns; Convert.ToString formats them with the current
                // culture.
                retApplicationXmlStr += "<Value1>" + Convert.ToString(kvpair.Value[0]) + "</Value1>";
                retApplicationXmlStr += "<Value2>" + Convert.ToString(kvpair.Value[1]) + "</Value2>";
                retApplicationXmlStr += "<Value3>" + Convert.ToString(kvpair.Value[2]) + "</Value3>";
                retApplicationXmlStr += "</Keycode>";
                retApplicationXmlStr += "</Application>";
            }

            retApplicationXmlStr += APPLICATIONINFO_HEADER_ETAG;

            return retApplicationXmlStr;
        }

        /// <summary>
        /// 認証タグ作成
        /// </summary>
        /// <param name="userStateStr"></param>
        /// <param name="authStateStr"></param>
        /// <param name="isDlStateWait"></param>
        /// <param name="accessKeyCheckRowKey"></param>
        /// <returns></returns>
        public static string GetAuthenticationXmlTag(string userStateStr, string authStateStr, bool isDlStateWait, string accessKeyCheckRowKey)
        {
            // Only in the download-wait state is the row key encrypted and sent as Code; otherwise
            // the empty string makes GetConnectInfoXmlTag omit Code.
            return GetConnectInfoXmlTag(isDlStateWait ? TextUtility.GetEncText(accessKeyCheckRowKey) : string.Empty, userStateStr, authStateStr);
        }

        /// <summary>
        /// シード情報取得
        /// </summary>
        public static Dictionary<string, string> GetAppSeedInfos(string productCodesStr, string seedsStr)
        {
            var retDic = new Dictionary<string, string>();
            // Trim(',') removes leading and trailing commas, so "a,b," splits into "a" and "b"; an
            // empty string still yields one empty entry.
            var productCodes = productCodesStr.Trim(',').Split(',');
            var seeds = seedsStr.Trim(',').Split(',');

            // 登録された製品コードと登録されたシード値が取得できた場合
            if (productCodes.Count() == seeds.Count())
            {
                for (int idx = 0; idx < seeds.Count(); idx++)
                {
                    retDic.Add(productCodes[idx], seeds[idx]);
                }
            }

            return retDic;
        }

        /// <summary>
        /// 購入されたアプリケーションIDコード取得
        /// </summary>
        public static string[] GetBuyAppCodes(string itemCode)
        {
            // Visual SourceSafeを購入した場合は自動でProPerを追加する
            if (itemCode.Contains(@"0474"))
            {
                // Contains matches substrings, so a longer code that contains "0474" also triggers
                // this; "0474" becomes "0474,0462".
                itemCode += @",0462";
            }
            // AccuSyncを購入した場合は自動でProPerを追加する
            if (itemCode.Contains(@"1365"))
            {
                itemCode += @",0462";
            }

            // StarTeamを購入した場合は自動でMKS Integrityを追加する
            if (itemCode.Contains(@"0719"))
            {
                itemCode += @",9320";
            }
            // Accurevを購入した場合は自動でMKS Integrityを追加する
            if (itemCode.Contains(@"1366"))
            {
                itemCode += @",9320";
            }

            // 製品体系ムーブの場合は自動でコード1277を追加する
            if (itemCode.Contains(@"1442") || itemCode.Contains(@"1443"))
            {
                // Because this is a single condition, "1442,1443" gets only one ",1277".
                itemCode += @",1277";
            }

            // Codes appended twice are kept, so "0719,1366" returns 0719, 1366, 9320 and 9320.
            return itemCode.Trim(',').Split(',');
        }
    }
}
