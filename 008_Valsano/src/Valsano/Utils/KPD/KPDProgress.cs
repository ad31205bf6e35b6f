/*
 * Holds one progress record of four optional numbers, where null means the value is absent and is
 * left out when saved. KPDProgressItems keeps an ordered, index-accessible list of these records
 * for each bar.
 */
using System;
using System.Collections.Generic;

using Valsano.Data;


namespace Valsano.Utils.KPD
{
    public class KPDProgress
    {
        #region コンストラクタ
        public KPDProgress() { }
        #endregion

        #region 公開プロパティ
        /// <summary>
        /// Nullable, so an unset value can be told apart from zero.
        /// </summary>
        public Nullable<double> 進捗率 { get; set; }
        public Nullable<double> 数量 { get; set; }
        public Nullable<double> 金額 { get; set; }
        public Nullable<double> 構成比率 { get; set; }
        #endregion
    }

    public class KPDProgressItems
    {
        private List<KPDProgress> mList;

        #region コンストラクタ
        public KPDProgressItems()
        {
            mList = new List<KPDProgress>();
        }
        #endregion

        #region 公開メソッド
        public void Add(KPDProgress item)
        {
            mList.Add(item);
        }

        public KPDProgress this[int index]
        {
            get
            {
                return mList[index];
            }
        }

        public int Count
        {
            get { return mList.Count; }
        }
        #endregion        
    }
}
