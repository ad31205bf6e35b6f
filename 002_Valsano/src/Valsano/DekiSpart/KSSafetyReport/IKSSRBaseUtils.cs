namespace Valsano.DekiSpart.KSSafetyReport
{
    /// <summary>
    /// 安全管理支援システムのプラグイン（MEF で読み込む）の共通インターフェース
    /// </summary>
    public interface IKSSRBaseUtils
    {
    }
}
