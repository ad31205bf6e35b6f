/*
 * Routes the preview's mouse events to one active operator chosen by name. Operators are
 * registered with AddOperator, which gives each one the preview. While no operator is active every
 * event is dropped. Down and up forward only the left and right buttons, double-click only the
 * left, and move and wheel forward regardless of button. SetActiveOperator terminates the current
 * operator before executing the new one.
 */
namespace Valsano.Controls.DrawEntities
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public class DrawEntitiesPreviewOperateManager : IEnumerable
    {
        public DrawEntitiesPreviewOperateManager(IDrawEntitiesPreview preview)
        {
            this.preview = preview;
            this.preview.PictureMouseDown += new DrawEntitiesMouseEventHandler(this.OnPictureMouseDown);
            this.preview.PictureMouseMove += new DrawEntitiesMouseEventHandler(this.OnPictureMouseMove);
            this.preview.PictureMouseWheel += new DrawEntitiesMouseEventHandler(this.OnPictureMouseWheel);
            this.preview.PictureMouseUp += new DrawEntitiesMouseEventHandler(this.OnPictureMouseUp);
            this.preview.PictureMouseDoubleClick += new DrawEntitiesMouseEventHandler(this.OnPictureMouseDoubleClick);
        }

        /// <summary>
        /// Preview is set before the operator is stored, so an operator has its preview before it
        /// can be activated.
        /// </summary>
        public void AddOperator(BaseDrawEntitiesPreviewOperator opr)
        {
            opr.Preview = this.preview;
            this.operators.Add(opr);
        }

        /// <summary>
        /// Enumerates the registered operators in the order they were added.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this.operators.GetEnumerator();
        }

        /// <summary>
        /// Buttons other than left and right are ignored.
        /// </summary>
        private void OnPictureMouseDown(object sender, DrawEnitiesMouseEventArgs e)
        {
            if (this.activeOperator == null)
            {
                return;
            }
            if (e.Button == MouseButtons.Left)
            {
                this.activeOperator.OnLeftMouseDown(sender, e);
            }
            else if (e.Button == MouseButtons.Right)
            {
                this.activeOperator.OnRightMouseDown(sender, e);
            }
        }

        private void OnPictureMouseMove(object sender, DrawEnitiesMouseEventArgs e)
        {
            if (this.activeOperator != null)
            {
                this.activeOperator.OnMouseMove(sender, e);
            }
        }

        private void OnPictureMouseWheel(object sender, DrawEnitiesMouseEventArgs e)
        {
            if (this.activeOperator != null)
            {
                this.activeOperator.OnMouseWheel(sender, e);
            }
        }

        private void OnPictureMouseUp(object sender, DrawEnitiesMouseEventArgs e)
        {
            if (this.activeOperator == null)
            {
                return;
            }
            if (e.Button == MouseButtons.Left)
            {
                this.activeOperator.OnLeftMouseUp(sender, e);
            }
            else if (e.Button == MouseButtons.Right)
            {
                this.activeOperator.OnRightMouseUp(sender, e);
            }
        }

        private void OnPictureMouseDoubleClick(object sender, DrawEnitiesMouseEventArgs e)
        {
            if (this.activeOperator == null)
            {
                return;
            }
            if (e.Button == MouseButtons.Left)
            {
                this.activeOperator.OnLeftMouseDoubleClick(sender, e);
            }
        }

        /// <summary>
        /// Returns the first operator whose GetName equals name, compared case-sensitively, or
        /// null. With duplicate names the one added first wins.
        /// </summary>
        private BaseDrawEntitiesPreviewOperator FindOperator(string name)
        {
            using (List<BaseDrawEntitiesPreviewOperator>.Enumerator enumerator = this.operators.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    BaseDrawEntitiesPreviewOperator current = enumerator.Current;
                    if (current.GetName() == name)
                    {
                        return current;
                    }
                }
            }
            return null;
        }

        public BaseDrawEntitiesPreviewOperator ActiveOperator
        {
            get
            {
                return this.activeOperator;
            }
        }

        /// <summary>
        /// An unknown name still terminates the current operator and leaves none active. Choosing
        /// the operator already active calls OnTerminate and then OnExecute on that same operator.
        /// </summary>
        public void SetActiveOperator(string name)
        {
            BaseDrawEntitiesPreviewOperator operator2 = this.FindOperator(name);
            if (this.activeOperator != null)
            {
                this.activeOperator.OnTerminate();
            }
            this.activeOperator = operator2;
            if (this.activeOperator != null)
            {
                this.activeOperator.OnExecute();
            }
        }

        private List<BaseDrawEntitiesPreviewOperator> operators = new List<BaseDrawEntitiesPreviewOperator>();
        private BaseDrawEntitiesPreviewOperator activeOperator;
        private IDrawEntitiesPreview preview;
    }
}
