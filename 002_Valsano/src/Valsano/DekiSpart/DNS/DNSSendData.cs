/*
 * Holds the folder tree read from a delivery folder on disk, together with the output option the
 * object was created with. Load empties the root and hands this object to BinderInfoLoader. The
 * loader fills RootFolder and reads DNSOptionType to decide whether DocType entries are accepted.
 */
using Valsano.DekiSpart.DNS.SendData;
using Valsano.Data;
using Valsano.Utils;
using DnsSendInternal;

namespace Valsano.DekiSpart.DNS
{
    /// <summary>
    /// ビルダーが保持している土工フォルダ情報を格納するデータ構造クラス
    /// </summary>
    public class DNSSendData
    {
        public const string DOCINFO_EXT = ".docinfo";

        #region コンストラクタ
        /// <summary>
        /// 納品ヘルパーのフォルダ構造データクラスを取得する
        /// </summary>
        /// <param name="type">DNSOptionType（出力型）</param>
        public DNSSendData(DNSOptionType type)
        {
            m_typeSelf = type;
        }
        #endregion

        #region 公開プロパティ

        /// <summary>
        /// 出力方法の取得する
        /// </summary>
        public DNSOptionType DNSOptionType
        {
            get
            {
                return m_typeSelf;
            }
        }

        /// <summary>
        /// 以下にある全データのルートフォルダを取得する
        /// </summary>
        public DNSSendFolder RootFolder
        {
            get
            {
                return m_root;
            }
        }

        /// <summary>
        /// ファイルからデータの読み込み
        /// </summary>
        /// <param name="targetPath">dirナントカファイルのいる場所</param>
        public void Load(string targetPath)
        {
            // Clearing first means a second call to Load replaces the tree rather than adding to
            // it.
            m_root.RemoveAllChild();
            BinderInfoLoader load = new BinderInfoLoader(this);
            load.ScanRoot(targetPath);
        }
        #endregion

        #region 非公開プロパティ
        private DNSOptionType m_typeSelf;

        /// <summary>
        /// The root is a plain DNSSendFolder, whose CanHasDocument is always false, so the loader
        /// never attaches documents directly to it.
        /// </summary>
        private DNSSendFolder m_root = new DNSSendFolder("", "");
        #endregion
    }
}
