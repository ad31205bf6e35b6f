namespace Valsano.DekiSpart.SpecificationManager.API {
    using System;

    /// <summary>
    ///  Deksiparに公開するクラス
    /// </summary>
    public interface ISpecificationModelApi {
        /// <summary>
        /// 出来形管理項目に項目を追加する。
        /// </summary>
        /// <param name="kojiPath">工事へのパス</param>
        /// <param name="targetId">選択した管理項目のID</param>
        bool Add出来形管理基準(string kojiPath, Guid targetId, int addCount, out Guid[] newIds);

        /// <summary>
        /// 出来形管理基準を削除する。
        /// </summary>
        /// <param name="removeIds">削除する出来形管理基準のID配列</param>
        bool Remove出来形管理基準(string kojiPath, Guid[] removeIds);

        /// <summary>
        /// 出来形管理基準から工種基準値を作成する。
        /// </summary>
        bool Execute出来形管理基準から工種作成(string kojiPath, System.Guid targetId, out System.Guid[] newIds);

        /// <summary>
        /// 工事を読み直す。
        /// </summary>
        void ReloadKoji();

        /// <summary>
        /// SpecificationManagerのロード時に作成した、テンポラリのディレクトリを削除する。
        /// </summary>
        void DeleteTempraryDirectory();
    }
}
