/*
 * Declares read-only string records of work steps and two utility interfaces built on
 * IKSSRBaseUtils, one for forms and one for data. GetAll作業手順 returns arrays grouped under string
 * keys. Search作業手順ByPersonday returns a flat array for a keyword string and takes an
 * IWaitAnimation.
 */
namespace Valsano.DekiSpart.KSSafetyReport {
    using System.Windows.Forms;
    using System.Collections.Generic;
    using Valsano.Utils;

    /// <summary>
    /// 安全管理支援システム作業手順情報を格納。
    /// </summary>
    public interface I作業手順 {
        string 工程 { get; }
        string 安全施工サイクル { get; }
        string 危険有害要因 { get; }
        string 可能性 { get; }
        string 重篤度 { get; }
        string リスク度 { get; }
        string 低減対策 { get; }
        string 根拠法令 { get; }
        string 起因物 { get; }
        string 事故の型 { get; }
    }

    /// <summary>
    /// 安全管理支援システムのフォーム管理を実施。
    /// </summary>
    public interface IKSSRFormUtils : IKSSRBaseUtils{
        bool CheckDekispartMember(IWaitAnimation waitAnimation, IWin32Window owner);
    }

    /// <summary>
    /// 安全管理支援システムのデータ管理を実施。
    /// </summary>
    public interface IKSSRDataUtils : IKSSRBaseUtils {
        bool CheckKeyCode();
        IDictionary<string, I作業手順[]> GetAll作業手順();
        I作業手順[] Search作業手順ByPersonday(string keywords, IWaitAnimation waitAnimation);
    }

}
