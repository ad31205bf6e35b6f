namespace Valsano.DekiSpart.x86 {
    using System.ServiceModel;

    /// <summary>
    /// Internal contract that mirrors the generated client IDssUtilsService; operation names must
    /// stay the same for the Actions to match.
    /// </summary>
    [ServiceContract()]
    internal interface IDssUtilsService {
        /// <summary>
        /// TeamViewerを呼出実行します。
        /// </summary>
        [OperationContract()]
        int ExecuteTeamViewer();

        /// <summary>
        /// FAQのトップページをブラウザで表示します。
        /// </summary>
        /// <param name="productCode">製品コード</param>
        [OperationContract()]
        int ShowFAQTopPage(string productCode);

        /// <summary>
        /// FAQの質問回答ページをブラウザで表示します。
        /// </summary>
        /// <param name="faqPage">「FAQ_ITEM-3001」</param>
        [OperationContract()]
        int ShowFAQItemPage(string faqPage);
    }

    /// <summary>
    /// Public wrapper with the same three operations, so callers never depend on the internal
    /// contract.
    /// </summary>
    public interface IDssUtilsWrapper {
        /// <summary>
        /// TeamViewerを呼出実行します。
        /// </summary>
        int ExecuteTeamViewer();

        /// <summary>
        /// FAQのトップページをブラウザで表示します。
        /// </summary>
        /// <param name="productCode">製品コード</param>
        int ShowFAQTopPage(string productCode);

        /// <summary>
        /// FAQの質問回答ページをブラウザで表示します。
        /// </summary>
        /// <param name="faqPage">「FAQ_ITEM-3001」</param>
        int ShowFAQItemPage(string faqPage);
    }
}
