/*
 * Draws the selectable elements in turn, and right after each one draws any link that a linked
 * layer handed to it, using that layer's DrawInfo. Each linked overlay therefore sits directly
 * above its own element instead of over all elements. The layer's own links are drawn last.
 */
namespace Valsano.Controls.DrawEntities
{
    using App.CellNavigation;
    using Valsano.Drawing;
    using Valsano.Drawing.DrawElement;
    using System.Collections.Generic;
    using System.Drawing;

    public class DrawDatas_WithLinkDraw : DrawDatas
    {
        public DrawDatas_WithLinkDraw(DrawCondition conditon) : base(conditon)
        {
        }

        /// <summary>
        /// Each linked layer is given the element list before drawing, and its DrawInfo is built
        /// once per call, not once per element. Elements with no delegated link are drawn alone.
        /// </summary>
        public override void Draw(Graphics g, IDrawElementView view)
        {
            if (base.IsNoDisp)
            {
                return;
            }
            DrawInfo info = new DrawInfo(base.m_Conditon, base.m_TempColor, (RectangleD) g.VisibleClipBounds);
            List<IDrawElement> list = DrawDatasUtils.ListUpSelectableElements(this);
            foreach (LinkedDrawDatas datas in this.linkedDatas)
            {
                datas.SetDelegatedElements(list);
            }
            Dictionary<LinkedDrawDatas, DrawInfo> dictionary = new Dictionary<LinkedDrawDatas, DrawInfo>();
            foreach (LinkedDrawDatas datas2 in this.linkedDatas)
            {
                dictionary.Add(datas2, datas2.CreateDrawInfo(g));
            }
            foreach (IDrawElement element in list)
            {
                element.Draw(g, info, view);
                foreach (LinkedDrawDatas datas3 in this.linkedDatas)
                {
                    if (datas3.LinkData_描画を任せる.ContainsKey(element))
                    {
                        IDrawElement element2 = datas3.LinkData_描画を任せる[element];
                        element2.Draw(g, dictionary[datas3], view);
                    }
                }
            }
            foreach (IDrawElement element3 in base.m_LinkData)
            {
                element3.Draw(g, info, view);
            }
        }

        /// <summary>
        /// Replaces the whole set of linked layers. Passing an empty array stops all delegated
        /// drawing.
        /// </summary>
        internal void SetLinkedDatas(LinkedDrawDatas[] 専用Datas)
        {
            this.linkedDatas.Clear();
            this.linkedDatas.AddRange(専用Datas);
        }

        private List<LinkedDrawDatas> linkedDatas = new List<LinkedDrawDatas>();
    }
}
