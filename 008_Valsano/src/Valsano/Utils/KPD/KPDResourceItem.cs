/*
 * Holds one resource line: group, name, spec, unit, remarks and optional planned and actual
 * quantities. The quantity getters read Nullable.Value, so they throw InvalidOperationException
 * until a value is set. Check Has計画数量 and Has実施数量 first, as Clone does.
 */
using System;

namespace Valsano.Utils.KPD
{
    /// <summary>
    /// 歩掛りデータ
    /// </summary>
    public class KPDResourceItem
    {
        private KPDResourceGroup mGroup;
        /// <summary>
        /// Starts at -1 and is not copied by Clone, so a clone keeps -1.
        /// </summary>
        private int mResourceID = -1;                   // ResourceID
        private string mName = "";                      // 名称
        private string mSpec = "";                      // 規格
        private string mUnit = "";                      // 単位
        private Nullable<double> mmPlanQty = null;      // 計画数量
        private Nullable<double> mmQty = null;          // 実施数量
        private string mRemarks = "";                   // 摘要


        public KPDResourceItem(string name, int groupID)
        {
            // Group IDs above 2 collapse to その他, and values of 2 or below, negatives included, are
            // cast directly. For example, 5 becomes その他 and 1 becomes (KPDResourceGroup)1.
            if (groupID > 2)
            {
                mGroup = KPDResourceGroup.その他;
            }
            else
            {
                mGroup = (KPDResourceGroup)groupID;
            }
            mName = name;
        }

        /// <summary>
        /// Takes the group as given, without the clamping done by the int overload.
        /// </summary>
        public KPDResourceItem(string name, KPDResourceGroup group)
        {
            mName = name;
            mGroup = group;
        }

        #region 公開プロパティ
        public int ResourceID
        {
            get { return mResourceID; }
            set { mResourceID = value; }
        }

        public string 名称
        {
            get { return mName; }
            set { mName = value; }
        }

        public KPDResourceGroup 分類
        {
            get { return mGroup; }
            set { mGroup = value; }
        }

        public string 規格
        {
            get { return mSpec; }
            set { mSpec = value; }
        }
        
        public string 単位
        {
            get { return mUnit; }
            set { mUnit = value; }
        }

        /// <summary>
        /// Setting stores a value, after which Has計画数量 is true.
        /// </summary>
        public double 計画数量
        {
            get { return mmPlanQty.Value; }
            set { mmPlanQty = value; }
        }

        public double 実施数量
        {
            get { return mmQty.Value; }
            set { mmQty = value; }
        }

        public string 摘要
        {
            get { return mRemarks; }
            set { mRemarks = value; }
        }

        public bool Has計画数量
        {
            get
            {
                return mmPlanQty.HasValue;
            }
        }

        public bool Has実施数量
        {
            get
            {
                return mmQty.HasValue;
            }
        }
        #endregion

        /// <summary>
        /// Copies the name, group, spec, unit and remarks through the enum constructor. Quantities
        /// are copied only when present, so unset ones stay null in the clone instead of throwing.
        /// </summary>
        public KPDResourceItem Clone()
        {
            KPDResourceItem item = new KPDResourceItem(mName, mGroup);
            item.規格 = this.規格;
            item.単位 = this.単位;
            if (this.Has計画数量)
            {
                item.計画数量 = this.計画数量;
            }
            if (this.Has実施数量)
            {
                item.実施数量 = this.実施数量;
            }           
            item.摘要 = this.摘要;
            return item;
        }
    }
}
