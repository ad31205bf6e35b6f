/*
 * Defines a named item owned by an operator. It receives forwarded mouse events only while it is
 * that operator's active item. It gets OnExecute when selected and OnTerminate when replaced.
 * Every handler is an empty virtual, so a subclass overrides only what it needs.
 */
namespace Valsano.Controls
{
    public abstract class BaseDrawDatasPreviewOpeItem
    {
        protected internal BaseDrawDatasPreviewOperator Parent;

        public abstract string GetName();

        public BaseDrawDatasPreviewOpeItem(BaseDrawDatasPreviewOperator parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// Read through the owner on each access, so it returns whatever preview the manager
        /// assigned to the operator in AddOperator.
        /// </summary>
        protected internal IPictureDrawDatasPreview Preview
        {
            get { return Parent.Preview; }
        }

        public virtual void OnLeftMouseDown(object sender, DrawDatasPreviewMouseEventArgs args)
        {
        }
        public virtual void OnMouseMove(object sender, DrawDatasPreviewMouseEventArgs args)
        {
        }
        public virtual void OnLeftMouseUp(object sender, DrawDatasPreviewMouseEventArgs args)
        {
        }
        public virtual void OnLeftMouseDoubleClick(object sender, DrawDatasPreviewMouseEventArgs args)
        {
        }
        public virtual void OnLeftMouseEnter(object sender, System.EventArgs args)
        {
        }
        public virtual void OnLeftMouseLeave(object sender, System.EventArgs args)
        {
        }

        public virtual void OnExecute()
        {
        }
        public virtual void OnTerminate()
        {
        }
    }
}
