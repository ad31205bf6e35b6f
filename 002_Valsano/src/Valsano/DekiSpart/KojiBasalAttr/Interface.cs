namespace Valsano.DekiSpart.KojiBasalAttr {
    using System.Windows.Forms;

    /// <summary>
    /// 工事情報画面をタブとして表示するプラグインのインターフェース。
    /// </summary>
    public interface IPlugInKojiBasalAttr {

        /// <summary>
        /// 工事情報画面に表示するタブの名称。
        /// </summary>
        string CategoryName { get; }

        /// <summary>
        /// タブに表示する場合、xmlファイルをローカル（常用フォルダ）に保存して参照をさせてもらうファイル名。
        /// 但し、ディレクトリーは含まないで考える。
        /// </summary>
        string XmlFileName { get; }

        /// <summary>
        /// 工事情報のタブとして実際に表示する場合に返すUserControl
        /// </summary>
        IBaseEntryKojiBasalAttrControl GetEntryKojiBasalAttrControl(工事情報Category category);
    }

    /// <summary>
    /// 実際に工事情報タブに表示されるコントロールのインターフェース
    /// </summary>
    public interface IBaseEntryKojiBasalAttrControl {
        /// <summary>
        /// 全てのカテゴリ分の情報を読み込み、画面へ表示する場合
        /// </summary>
        void LoadData();
        /// <summary>
        /// カテゴリ毎に必要な情報を画面へ表示する場合
        /// </summary>
        void LoadData(工事情報Category category);
        /// <summary>
        /// 全てのカテゴリを保存し、画面から情報を吸い出してくる。
        /// </summary>
        void SaveData();
        /// <summary>
        /// カテゴリ毎に情報を保存する場合。
        /// </summary>
        void SaveData(工事情報Category category);
    }

    /// <summary>
    ///  工事基本属性のサブ情報のインターフェース
    /// </summary>
    public interface I工事情報Item {
        /// <summary>
        /// Only a title is required, so an implementer can be listed without loading its data.
        /// </summary>
        string Title { get; }
    }
}
