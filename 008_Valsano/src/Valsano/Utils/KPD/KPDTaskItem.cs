/*
 * A task node that adds a parent task ID to CustomKPDTaskItem, with -1 meaning no parent.
 * CloneExceptChildren copies the node's own data into a new item but leaves out its child tasks.
 */
namespace Valsano.Utils.KPD
{
    /// <summary>
    /// KPDに対応する工種クラス
    /// </summary>
    public class KPDTaskItem : CustomKPDTaskItem
    {
        /// <summary>
        /// -1 marks a task without a parent; the parameterless constructor and Initialize both
        /// leave it at that value.
        /// </summary>
        private int _parentID = -1;
        /// <summary>
        /// 初期化します
        /// </summary>
        public KPDTaskItem() : base()
        {
        }
        /// <summary>
        /// 工種名と識別番号と親のTaskIDを指定して、KPDTaskItemを初期化します
        /// </summary>
        public KPDTaskItem(string name, int taskID, int parentID) : base(name, taskID)
        {
            _parentID = parentID;
        }
        /// <summary>
        /// 全ての属性、データを初期化します
        /// </summary>
        public override void Initialize()
        {
            // The base fields are reset first, then the parent link.
            base.Initialize();
            _parentID = -1;
        }
        #region プロパティ
        /// <summary>
        /// 上位の工種IDを取得または設定します。
        /// </summary>
        public int ParentID { get { return _parentID; } set { _parentID = value; } }
        #endregion
        /// <summary>
        /// 子工種を除いて複製を作ります
        /// </summary>
        public KPDTaskItem CloneExceptChildren()
        {
            // The copy keeps the same TaskID and ParentID, so it still points at the same place in
            // the task tree.
            KPDTaskItem obj = new KPDTaskItem(this.工種名, this.TaskID, this._parentID);
            obj.摘要 = this.摘要;
            // The attribute and resource list are copied through their Clone methods, so later
            // edits to the copy do not touch the original's attribute or list; the 摘要 string is
            // assigned as is.
            obj.TaskAttribute = this.TaskAttribute.Clone();
            obj.ResourceItems = this.ResourceItems.Clone();
            return obj;
        }
    }
}
