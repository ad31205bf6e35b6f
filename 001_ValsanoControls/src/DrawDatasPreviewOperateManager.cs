/*
 * Routes mouse input from a preview to one active operator at a time. The constructor subscribes
 * to the preview's six picture mouse events. Each handler returns early when no operator is
 * active; the four button and move handlers also convert the pixel location through
 * TranslatePointToMilliPoint and wrap it in DrawDatasPreviewMouseEventArgs. Operators must be
 * registered with AddOperator, which hands them the preview, before SetActiveOperator can select
 * them by name.
 */
namespace Valsano.Controls
{
    using System.Collections.Generic;
    using System;
    using System.Windows.Forms;
    using Valsano.Drawing;

    public class DrawDatasPreviewOperateManager : System.Collections.IEnumerable
    {
        private IPictureDrawDatasPreview preview;
        private BaseDrawDatasPreviewOperator activeOperator;

        private List<BaseDrawDatasPreviewOperator> oprs = new List<BaseDrawDatasPreviewOperator>();

        public DrawDatasPreviewOperateManager(IPictureDrawDatasPreview preview)
        {
            this.preview = preview;

            // Nothing here unsubscribes these handlers, so the preview's events keep the manager
            // reachable for as long as the preview lives.
            this.preview.PictureMouseDown += new MouseEventHandler(mi_MouseDown);
            this.preview.PictureMouseMove += new MouseEventHandler(mi_MouseMove);
            this.preview.PictureMouseUp += new MouseEventHandler(mi_MouseUp);
            this.preview.PictureMouseDoubleClick += new MouseEventHandler(mi_MouseDoubleClick);
            this.preview.PictureMouseEnter += new System.EventHandler(mi_MouseEnter);
            this.preview.PictureMouseLeave += new System.EventHandler(mi_MouseLeave);
        }

        #region IEnumerable 成员

        /// <summary>
        /// Yields the registered operators in the order they were added; the enumerator is
        /// non-generic, so elements arrive as object.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return this.oprs.GetEnumerator();
        }

        #endregion


        public void AddOperator(BaseDrawDatasPreviewOperator opr)
        {
            // Assigned before the operator becomes selectable, so the operator and, through
            // Parent, its items can reach the preview.
            opr.Preview = this.preview;
            oprs.Add(opr);
        }
        public BaseDrawDatasPreviewOperator ActiveOperator
        {
            get { return activeOperator; }
        }
        /// <summary>
        /// Same switching rules as items: an unknown name terminates the current operator and
        /// leaves none active. Reselecting the active name terminates it and then executes it
        /// again. Unlike the operator, no change hook is raised.
        /// </summary>
        public void SetActiveOperator(string name)
        {
            BaseDrawDatasPreviewOperator opr = getOpe(name);
            if (activeOperator != null)
            {
                activeOperator.OnTerminate();
            }
            activeOperator = opr;
            if (activeOperator != null)
            {
                activeOperator.OnExecute();
            }
        }

        /// <summary>
        /// First match by GetName wins when names repeat.
        /// </summary>
        private BaseDrawDatasPreviewOperator getOpe(string name)
        {
            foreach (var opr in oprs)
            {
                if (opr.GetName() == name)
                {
                    return opr;
                }
            }
            return null;
        }


        private void mi_MouseDown(object sender, MouseEventArgs e)
        {
            if (activeOperator == null)
                return;

            // The location is converted for every button, but only a left press is forwarded;
            // right and middle presses stop here.
            PointD pt = preview.TranslatePointToMilliPoint(e.Location);
            var gpscv = new DrawDatasPreviewMouseEventArgs(e, pt);
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                activeOperator.OnLeftMouseDown(sender, gpscv);
            }
        }
        private void mi_MouseMove(object sender, MouseEventArgs e)
        {
            if (activeOperator == null)
                return;
            PointD pt = preview.TranslatePointToMilliPoint(e.Location);
            var gpscv = new DrawDatasPreviewMouseEventArgs(e, pt);
            // Moves are forwarded whatever the button state, including none pressed, so operators
            // can track hover as well as drags.
            activeOperator.OnMouseMove(sender, gpscv);
        }
        private void mi_MouseUp(object sender, MouseEventArgs e)
        {
            if (activeOperator == null)
                return;
            // A release reaches the operator only for the left button, pairing with the left-only
            // press above.
            PointD pt = preview.TranslatePointToMilliPoint(e.Location);
            var gpscv = new DrawDatasPreviewMouseEventArgs(e, pt);
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                activeOperator.OnLeftMouseUp(sender, gpscv);
            }
        }
        private void mi_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (activeOperator == null)
                return;
            PointD pt = preview.TranslatePointToMilliPoint(e.Location);
            var gpscv = new DrawDatasPreviewMouseEventArgs(e, pt);
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                activeOperator.OnLeftMouseDoubleClick(sender, gpscv);
            }
        }
        private void mi_MouseEnter(object sender, System.EventArgs e)
        {
            if (activeOperator == null)
                return;
            // Enter and leave carry plain EventArgs with no location, so no conversion is done and
            // they are passed through as received.
            activeOperator.OnLeftMouseEnter(sender, e);
        }
        private void mi_MouseLeave(object sender, System.EventArgs e)
        {
            if (activeOperator == null)
                return;
            activeOperator.OnLeftMouseLeave(sender, e);
        }

    }
}
