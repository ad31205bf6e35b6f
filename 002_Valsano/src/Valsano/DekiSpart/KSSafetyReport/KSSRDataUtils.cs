/*
 * Exposes the KSSR core plugin through one lazily created instance. The first read of Instance
 * runs the base constructor, which loads Valsano.KSSafetyReport.Core.dll and resolves
 * IKSSRDataUtils, and every later read returns that same object. Each public method forwards
 * straight to the resolved plugin.
 */
using System.Collections.Generic;
using Valsano.Data.Utils;
using Valsano.DekiSpart.KSSafetyReport;
using Valsano.Utils;

namespace Valsano.DekiSpart.KSSafetyReport
{
    public class KSSRDataUtils : KSSRBaseUtils<IKSSRDataUtils>
    {
        /// <summary>
        /// 唯一のインスタンス
        /// </summary>
        static KSSRDataUtils Myobject = null;

        /// <summary>
        /// 安全険さ、データ受け渡しオブジェクトのインスタンスを生成、継承
        /// </summary>
        /// <returns></returns>
        public static KSSRDataUtils Instance
        {
            get
            {
                // The instance is created on first access only. If the core DLL is missing, the
                // constructor throws, Myobject stays null, and the next access tries again.
                if (Myobject == null)
                    Myobject = new KSSRDataUtils();
                return Myobject;
            }
        }


        /// <summary>
        /// プライベートコンストラクタ
        /// </summary>
        private KSSRDataUtils()
            : base(@"Valsano.KSSafetyReport.Core.dll")
        { }
        /// <summary>
        /// キーコードチェック
        /// </summary>
        /// <returns></returns>
        public bool CheckKeyCode()
        {
            // If export resolution failed in the base constructor, m_Utils is null here and the
            // call throws NullReferenceException.
            return m_Utils.CheckKeyCode();
        }

        /// <summary>
        /// 作業手順
        /// </summary>
        /// <returns></returns>
        public IDictionary<string, I作業手順[]> GetAll作業手順()
        {
            return m_Utils.GetAll作業手順();
        }

        /// <summary>
        /// 人工ごとに作業手順を検索する
        /// </summary>
        /// <param name="keywords"></param>
        /// <param name="waitAnimation"></param>
        /// <returns></returns>
        public I作業手順[] Search作業手順ByPersonday(string keywords, IWaitAnimation waitAnimation)
        {
            return m_Utils.Search作業手順ByPersonday(keywords, waitAnimation);
        }
    }
}
