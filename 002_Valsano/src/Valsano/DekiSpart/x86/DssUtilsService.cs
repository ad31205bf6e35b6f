/*
 * Runs inside the service host and forwards three requests to native routines. It copies string
 * arguments into new `StringBuilder` buffers because the native declarations take them in that
 * form, and returns each native int result unchanged.
 */
namespace Valsano.DekiSpart.x86
{
    using System;
    using System.ComponentModel.Composition;
    using System.Text;
    using Native;

    [Serializable]
    internal class DssUtilsService : IDssUtilsService
    {
        /// <summary>
        /// TeamViewerを起動する。
        /// </summary>
        public int ExecuteTeamViewer()
        {
            return DssUtilsNative.ExecuteTeamViewer();
        }

        public int ShowFAQTopPage(string productCode)
        {
            // A null `productCode` gives an empty builder rather than an exception, since the
            // `StringBuilder(string)` constructor treats null as empty.
            StringBuilder productCodeSB = new StringBuilder(productCode);
            return DssUtilsNative.ShowFAQTopPage(productCodeSB);
        }

        public int ShowFAQItemPage(string faqPage)
        {
            StringBuilder faqPageSB = new StringBuilder(faqPage);
            return DssUtilsNative.ShowFAQItemPage(faqPageSB);
        }
    }
}
