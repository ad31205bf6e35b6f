/*
 * Calls DssUtilsNative directly in this process, turning each string argument into a StringBuilder
 * and returning the native int result; the first call loads DssUtils.dll through DssUtilsNative's
 * static constructor.
 */
using System;
using System.Text;

using Valsano.Win32;
using Valsano.DekiSpart;
using Valsano.Utils;
using Native;

namespace Valsano.DekiSpart.x86
{
    /// <summary>
    /// DssUtilsのコンテナクラス。
    /// </summary>
    [Serializable]
    class DssUtilsChannel : IDssUtilsWrapper
    {
        public DssUtilsChannel()
        {
        }

        public int ExecuteTeamViewer()
        {
            return DssUtilsNative.ExecuteTeamViewer();
        }

        public int ShowFAQTopPage(string productCode)
        {
            // A null productCode gives an empty builder, not an exception, since
            // StringBuilder(string) treats null as empty.
            System.Text.StringBuilder sb = new System.Text.StringBuilder(productCode);
            return DssUtilsNative.ShowFAQTopPage(sb);
        }

        public int ShowFAQItemPage(string faqPage)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(faqPage);
            return DssUtilsNative.ShowFAQItemPage(sb);
        }
    }
}
