/*
 * A named operator holds a list of items and forwards each mouse callback to at most one active
 * item, chosen by name. The manager calls these virtuals and sets Preview when the operator is
 * added, and items read it back through Parent. Switching items follows a fixed order: terminate
 * the old item, swap, raise OnActiveOpeItemChanged, then execute the new item.
 */
using System.Collections.Generic;

namespace Valsano.Controls
{
    using System;
    using System.Windows.Forms;

    public abstract class BaseDrawDatasPreviewOperator
    {
        /// <summary>
        /// Holds the active item, not another operator; while it is null every forwarded mouse
        /// callback is dropped.
        /// </summary>
        private BaseDrawDatasPreviewOpeItem activeOperator;

        protected internal IPictureDrawDatasPreview Preview;

        #region override functions

        public abstract string GetName();
        #endregion

        /// <summary>
        /// Kept in the order added; neither duplicates nor repeated names are rejected.
        /// </summary>
        private List<BaseDrawDatasPreviewOpeItem> oprs = new List<BaseDrawDatasPreviewOpeItem>();

        public BaseDrawDatasPreviewOperator() { }
        public virtual void OnLeftMouseDown(object sender, DrawDatasPreviewMouseEventArgs args)
        {
            if (activeOperator != null)
            {
                activeOperator.OnLeftMouseDown(sender, args);
            }
        }
        public virtual void OnMouseMove(object sender, DrawDatasPreviewMouseEventArgs args)
        {
            if (activeOperator != null)
            {
                activeOperator.OnMouseMove(sender, args);
            }
        }
        public virtual void OnLeftMouseUp(object sender, DrawDatasPreviewMouseEventArgs args)
        {
            if (activeOperator != null)
            {
                activeOperator.OnLeftMouseUp(sender, args);
            }
        }
        public virtual void OnLeftMouseDoubleClick(object sender, DrawDatasPreviewMouseEventArgs args)
        {
            if (activeOperator != null)
            {
                activeOperator.OnLeftMouseDoubleClick(sender, args);
            }
        }
        public virtual void OnLeftMouseEnter(object sender, System.EventArgs args)
        {
            if (activeOperator != null)
            {
                activeOperator.OnLeftMouseEnter(sender, args);
            }
        }
        public virtual void OnLeftMouseLeave(object sender, System.EventArgs args)
        {
            if (activeOperator != null)
            {
                activeOperator.OnLeftMouseLeave(sender, args);
            }
        }

        public void AddOpeItem(BaseDrawDatasPreviewOpeItem opr)
        {
            oprs.Add(opr);
        }
        public BaseDrawDatasPreviewOpeItem ActiveOpeItem
        {
            get { return activeOperator; }
        }
        /// <summary>
        /// An unknown name still terminates the current item and leaves ActiveOpeItem null;
        /// selecting the item already active terminates and then re-executes it.
        /// </summary>
        public void SetActiveOpeItem(string name)
        {
            BaseDrawDatasPreviewOpeItem item = getOpeItem(name);
            if (activeOperator != null)
            {
                activeOperator.OnTerminate();
            }
            activeOperator = item;
            // Overrides see the new value here, before OnExecute has run on it.
            OnActiveOpeItemChanged();
            if (activeOperator != null)
            {
                activeOperator.OnExecute();
            }
        }
        protected virtual void OnActiveOpeItemChanged()
        {
        }

        public virtual void OnExecute()
        {
        }
        public virtual void OnTerminate()
        {
        }

        /// <summary>
        /// Linear search with ordinal string equality, so when two items share a name the one added
        /// first is always returned.
        /// </summary>
        private BaseDrawDatasPreviewOpeItem getOpeItem(string name)
        {
            foreach (var item in oprs)
            {
                if (item.GetName() == name)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
