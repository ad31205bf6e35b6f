/*
 * Defines the task nodes of the schedule tree. A shared abstract base carries the name, ID,
 * summary, attributes, resource items and bars, the root class adds nothing, and the child class
 * adds a ParentID used to link records read from a file. The node links come from KsNodeDataItem,
 * and the base hides its navigation members with versions typed as CKDMTaskItem.
 */
using System;
using Valsano.Data;
using Valsano.Utils.CKD;

namespace Valsano.Utils.CKDM
{
    public abstract class CustomCKDMTaskItem : KsNodeDataItem
    {
        public CustomCKDMTaskItem()
        {
             _TaskAttribute = new TaskAttribute();
             _ResourceItems = new ResourceItems();
             _BarItems = new CKDMBarItems();
        }

        public CustomCKDMTaskItem(string name, int taskID)
            :this()
        {
            _TaskName = name;
            _TaskID = taskID;
        }

        /// <summary>
        /// Returns the node to the state of a fresh item with ID -1 and clears its links and
        /// children, reusing the same attribute, resource and bar objects rather than replacing
        /// them.
        /// </summary>
        internal virtual void Reset()
        {
            _TaskName = "";
            _TaskID = -1;
            _Summary = "";

            _TaskAttribute.Initialize();

            _ResourceItems.Clear();

            _BarItems.Clear();

            InitializeLink();
            RemoveAllChild();
        }

        /// <summary>
        /// These casts assume the linked nodes are CKDMTaskItem; a root item or another node type
        /// in that position makes the cast throw InvalidCastException, while null passes through.
        /// </summary>
        public new CKDMTaskItem Child
        {
            get { return (CKDMTaskItem)base.Child; }
        }
        public new CKDMTaskItem Next
        {
            get { return (CKDMTaskItem)base.Next; }
        }
        public new CKDMTaskItem Last
        {
            get { return (CKDMTaskItem)base.Last; }
        }
        public new CKDMTaskItem Prev
        {
            get { return (CKDMTaskItem)base.Prev; }
        }
         public new CKDMTaskItem FindItem( string name)
        {
            return (CKDMTaskItem)base.FindItem(name);
        }
        public new CKDMTaskItem FindItem( string name, IDataItem firstItem)
        {
            return (CKDMTaskItem)base.FindItem(name, firstItem);
        }

        /// <summary>
        /// Accepts only the exact CKDMTaskItem type, so neither a root item nor a subclass of
        /// CKDMTaskItem is reported as an allowed child.
        /// </summary>
        public override bool CanChildItemType(IDataItem item)
        {
            return item.GetType().Equals(typeof(CKDMTaskItem)) ;
        }

        public string TaskName
        {
            get { return _TaskName; }
            set { _TaskName = value ; }
        }

        public int TaskID
        {
            get { return _TaskID; }
            set { _TaskID = value; }
        }

        public string Summary
        {
            get { return _Summary; }
            set { _Summary = value; }
        }

        public TaskAttribute TaskAttribute
        {
            get { return _TaskAttribute; }
        }

        public ResourceItems ResourceItems
        {
            get { return _ResourceItems; }
        }

        public CKDMBarItems BarItems
        {
            get { return _BarItems; }
        }

        string _TaskName = "";
        int _TaskID = -1;
        string _Summary = "";

        TaskAttribute _TaskAttribute;
        ResourceItems _ResourceItems;
        CKDMBarItems _BarItems;
    }

    public class CKDMRootTaskItem : CustomCKDMTaskItem
    {
        public CKDMRootTaskItem()
            :base()
        {
        }

        public CKDMRootTaskItem(string name, int taskID)
            : base (name, taskID)
        {
        }
   }

    public class CKDMTaskItem : CustomCKDMTaskItem
    {
        public CKDMTaskItem()
            :base()
        {
        }

        public CKDMTaskItem(string name, int taskID, int parentID)
            :base(name, taskID)
        {
            _ParentID = parentID;
        }

        /// <summary>
        /// Also restores ParentID to -1, matching its field default.
        /// </summary>
        internal override void Reset()
        {
            base.Reset();

            _ParentID = -1;
        }

        public int ParentID
        {
            get { return _ParentID; }
            set { _ParentID = value ; }
        }

        int _ParentID = -1;
    }
}
