/*
 * Base node for a task tree built on KsNodeDataItem. Each task holds a name, an id, a remark text,
 * an attribute object, a resource list and two bar lists, one for planned and one for actual or
 * forecast bars. The tree navigation members are hidden with new versions that cast the base
 * results to KPDTaskItem, and CanChildItemType accepts only KPDTaskItem children, so every node
 * reached through these members is expected to be a KPDTaskItem.
 */
using Valsano.Data;

namespace Valsano.Utils.KPD
{
    public abstract class CustomKPDTaskItem : KsNodeDataItem
    {
        #region フィールド変数
        private string 工種名レベル = "";
        /// <summary>
        /// -1 marks a task with no id assigned; Initialize restores this value.
        /// </summary>
        private int TaskIDnum = -1;
        private string grd = "";
        private KPDTaskAttribute attr;      // attribute class 宣言
        private KPDResourceItems resources; // resources list class 宣言
        private KPDBarItems bars;           // 計画バー(基準)データクラス
        private KPDBarItems future;         // 実施バー(見込)データクラス
        #endregion

        /// <summary>
        /// constructor
        /// </summary>
        public CustomKPDTaskItem()
        {
            // All four collections exist from construction, so the properties return non-null
            // until a setter replaces one. Only the attribute and the resource list have setters.
            attr = new KPDTaskAttribute();
            resources = new KPDResourceItems();
            bars = new KPDBarItems();
            future = new KPDBarItems();
        }
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="taskID"></param>
        public CustomKPDTaskItem(
            string name, int taskID) : this()
        {
            // Chains to the parameterless constructor first, so the collections exist before the
            // name and id are set.
            this.工種名レベル = name;
            this.TaskIDnum = taskID;
        }

        /// <summary>
        /// データの初期化
        /// </summary>
        public virtual void Initialize()
        {
            // Resets the name, id and remark text, the attribute and the resource list. It also
            // resets links and removes all children through base members. The two bar lists are
            // not cleared.
            this.工種名レベル = "";
            this.TaskIDnum = -1;
            this.grd = "";
            this.attr.Initialize();
            this.resources.Clear();
            this.InitializeLink();

            this.RemoveAllChild();
        }

        #region データのアクセスメソッド fromKsDataItem
        /// <summary>
        /// Because these are new, not override, members, code that holds the object as its base
        /// type still gets the base versions.
        /// </summary>
        public new KPDTaskItem Child
        {
            get
            {
                // A null child passes through the cast as null; a child of another type throws
                // InvalidCastException.
                return (KPDTaskItem)base.Child;
            }
        }

        public new KPDTaskItem Next
        {
            get
            {
                return (KPDTaskItem)base.Next;
            }
        }

        public new KPDTaskItem Last
        {
            get
            {
                return (KPDTaskItem)base.Last;
            }
        }

        public new KPDTaskItem Prev
        {
            get
            {
                return (KPDTaskItem)base.Prev;
            }
        }

        /// <summary>
        /// Casts the base search result, so a match that is not a KPDTaskItem throws
        /// InvalidCastException.
        /// </summary>
        public new KPDTaskItem FindItem(string name)
        {
            return (KPDTaskItem)base.FindItem(name);
        }

        public new KPDTaskItem FindItem(string name, IDataItem firstItem)
        {
            return (KPDTaskItem)base.FindItem(name, firstItem);
        }
        #endregion

        /// <summary>
        /// CanChildItemType
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override bool CanChildItemType(IDataItem item)
        {
            // Requires the exact type KPDTaskItem, so subclasses of it are rejected; a null item
            // throws NullReferenceException.
            return (item.GetType().Equals(typeof(KPDTaskItem)));
        }

        #region プロパティ宣言部
        public string 工種名
        {
            get { return this.工種名レベル; }
            set { this.工種名レベル = value; }
        }
        public int TaskID
        {
            get { return this.TaskIDnum; }
            set { this.TaskIDnum = value; }
        }
        public string 摘要
        {
            get { return this.grd; }
            set { this.grd = value; }
        }
        /// <summary>
        /// Attribute property
        /// </summary>
        public KPDTaskAttribute TaskAttribute
        {
            get { return this.attr; }
            set { this.attr = value; }
        }

        /// <summary>
        /// resourcelist class property 資源クラス取得
        /// </summary>
        public KPDResourceItems ResourceItems
        {
            get { return this.resources; }
            set { this.resources = value; }
        }

        /// <summary>
        /// 計画バー(基準)クラス取得
        /// </summary>
        public KPDBarItems 計画バーデータリスト
        {
            get { return this.bars; }
        }

        /// <summary>
        /// 実施バー(見込)クラス取得
        /// </summary>
        public KPDBarItems 実施バーデータリスト
        {
            get { return this.future; }
        }
        #endregion

    }
}
