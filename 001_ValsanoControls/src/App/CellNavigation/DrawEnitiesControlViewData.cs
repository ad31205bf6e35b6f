/*
 * Keeps the editing overlays of a drawing view as separate DrawDatas layers and paints them in a
 * fixed order over the application data, inside a millimetre transform shifted by the scroll
 * origin. Each method that changes a layer first reads the layer's old extent, then clears or
 * rewrites it, and invalidates the union of old and new extents so both areas repaint. Three
 * LinkedDrawDatas layers hold links to existing elements. Before the application data draws, they
 * are handed to AppDatas.PropagateLinks, and once their links are split they draw only the links
 * no other layer draws for them. GroupOutlineElement, ControlPointElement and PointMarkerElement
 * are the shapes used for group frames and resize handles.
 */
namespace App.CellNavigation
{
    using Valsano.Controls.DrawEntities;
    using Valsano.Drawing;
    using Valsano.Drawing.DrawElement;
    using Valsano.Utils;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    /// <summary>
    /// Orange frame around a group's rectangle. It copies the group's select, resize and move flags
    /// so the move frames and resize handles treat it like the group.
    /// </summary>
    internal class GroupOutlineElement : RectangleElement
    {
        internal GroupOutlineElement(GroupElement group) : base(GetInflatedBounds(group))
        {
            base.Pen = new System.Drawing.Pen(Color.Orange, 1f);
            this.Group = group;
            base.CanSelect = group.CanSelect;
            base.CanResize = group.CanResize;
            base.CanMove = group.CanMove;
        }

        /// <summary>
        /// Inflating by 2.0 on both axes places the outline just outside the group's own rectangle
        /// instead of on its edge.
        /// </summary>
        private static RectangleD GetInflatedBounds(IDrawElement group)
        {
            RectangleD bounds = group.GetRectangle();
            bounds.Inflate(2.0, 2.0);
            return bounds;
        }

        internal GroupElement Group { get; private set; }
    }

    /// <summary>
    /// A layer whose links can be split between drawing them itself and leaving them to another
    /// layer, which draws each one right after the element it belongs to.
    /// </summary>
    internal class LinkedDrawDatas : DrawDatas
    {
        /// <summary>
        /// Set once per fill by SetDelegatedElements when links are present; Clear resets it so
        /// the next draw splits the links again.
        /// </summary>
        private bool isLinkResolved;

        public LinkedDrawDatas(DrawCondition conditon) : base(conditon)
        {
            // Links this layer draws in its own Draw, filled by SetDelegatedElements with every
            // link not found in the element list.
            this.LinkData_自分で描画 = new List<IDrawElement>();
            // Keyed by the matching element from the SetDelegatedElements list, with the link as
            // value. Dictionary.Add throws if two links match the same element.
            this.LinkData_描画を任せる = new Dictionary<IDrawElement, IDrawElement>();
        }

        /// <summary>
        /// Gives another layer a DrawInfo with this layer's condition and TempColor, so a link
        /// drawn on this layer's behalf keeps this layer's colour.
        /// </summary>
        internal DrawInfo CreateDrawInfo(Graphics g)
        {
            return new DrawInfo(base.m_Conditon, base.m_TempColor, (RectangleD)g.VisibleClipBounds);
        }

        /// <summary>
        /// This uses new rather than override, so it runs only when called through a
        /// LinkedDrawDatas reference. A call made through a DrawDatas reference leaves the split
        /// lists and the flag as they were.
        /// </summary>
        public new void Clear()
        {
            // Resetting the flag lets the next SetDelegatedElements split the links again.
            this.isLinkResolved = false;
            base.Clear();
            this.LinkData_自分で描画.Clear();
            this.LinkData_描画を任せる.Clear();
        }

        /// <summary>
        /// Splits the links into those whose source element is in the list, which are handed off
        /// and keyed by that element, and those drawn here. Once links are split it runs only once
        /// until Clear, so calls after that ignore their list.
        /// </summary>
        internal void SetDelegatedElements(IEnumerable<IDrawElement> elements)
        {
            if (this.isLinkResolved)
            {
                return;
            }
            // The flag follows IsWriteDatas, so with nothing written it stays false and the next
            // call tries again.
            this.isLinkResolved = base.IsWriteDatas;
            // The list is copied once so IndexOf can search it for each link.
            List<IDrawElement> list = new List<IDrawElement>(elements);
            foreach (IDrawElement element in base.LinkData)
            {
                // IndexOf matches by Equals and returns -1 when the link is not in the list.
                int index = list.IndexOf(element);
                if (index == -1)
                {
                    this.LinkData_自分で描画.Add(element);
                }
                else
                {
                    // For example, if link B equals element E at index 3 of the list, the entry
                    // becomes E → B.
                    this.LinkData_描画を任せる.Add(list[index], element);
                }
            }
        }

        /// <summary>
        /// Until links are resolved, the base draw runs as usual. After that it is skipped, and
        /// only LinkData_自分で描画 is drawn here, while LinkData_描画を任せる is left to the layer that split
        /// the links.
        /// </summary>
        public override void Draw(Graphics g, IDrawElementView view)
        {
            if (!this.isLinkResolved)
            {
                base.Draw(g, view);
            }
            if (base.IsNoDisp)
            {
                return;
            }
            // Built the same way as CreateDrawInfo, from this layer's condition, TempColor and the
            // visible clip.
            DrawInfo info = new DrawInfo(base.m_Conditon, base.m_TempColor, (RectangleD)g.VisibleClipBounds);
            foreach (IDrawElement element in this.LinkData_自分で描画)
            {
                element.Draw(g, info, view);
            }
        }

        internal List<IDrawElement> LinkData_自分で描画 { get; private set; }

        internal Dictionary<IDrawElement, IDrawElement> LinkData_描画を任せる { get; private set; }
    }

    /// <summary>
    /// Owns every overlay layer of the editing view and asks the view to invalidate the areas each
    /// change touches.
    /// </summary>
    internal class DrawEntitiesEditor
    {
        /// <summary>
        /// Extra layers added through AddDatasControl. The back set draws before the clipped layers
        /// and the front set draws after them.
        /// </summary>
        private DrawDatasControl backDatasControl;
        private DrawDatasControl frontDatasControl;
        /// <summary>
        /// Start corner of the rectangle selection. It is Empty when no rectangle is being dragged,
        /// and UpdateRectSelect checks it.
        /// </summary>
        private PointD rectSelectStart = PointD.Empty;
        private Valsano.Controls.DrawEntitiesEditUserControl view;

        internal DrawEntitiesEditor(Valsano.Controls.DrawEntitiesEditUserControl view)
        {
            this.view = view;
            this.AppDatas = new LinkedDrawDatasControl();
            this.選択Datas = new LinkedDrawDatas(DrawCondition.依存);
            // An alpha of 70 out of 255 makes this TempColor a translucent tint over the elements
            // it links.
            this.選択Datas.TempColor = Color.FromArgb(70, 0xff, 0x7e, 10);
            this.仮表示Datas = new LinkedDrawDatas(DrawCondition.依存);
            this.仮表示Datas.TempColor = Color.FromArgb(70, 10, 0x7e, 0xff);
            this.仮表示DropLinkDatas = new LinkedDrawDatas(DrawCondition.アプリケーション);
            this.矩形選択Datas = new DrawDatas(DrawCondition.依存);
            this.矩形選択Datas.TempColor = Color.Orange;
            this.吸着描画Datas = new DrawDatas(DrawCondition.アプリケーション);
            this.TwinDragDrawDatas = new DrawDatas(DrawCondition.アプリケーション);
            this.TwinDragMarkDrawDatas = new DrawDatas(DrawCondition.アプリケーション);
            this.backDatasControl = new DrawDatasControl();
            this.frontDatasControl = new DrawDatasControl();
            this.移動操作Datas = new DrawDatas(DrawCondition.アプリケーション);
            this.ResizeDrawDatas = new DrawDatas(DrawCondition.アプリケーション);
            this.移動操作中Datas = new DrawDatas(DrawCondition.依存);
            this.移動操作中Datas.TempColor = Color.Orange;
            this.Resize中DrawDatas = new DrawDatas(DrawCondition.依存);
            this.Resize中DrawDatas.TempColor = Color.Orange;
            this.グループ選択Datas = new DrawDatas(DrawCondition.アプリケーション);
        }

        internal LinkedDrawDatasControl AppDatas { get; set; }

        internal LinkedDrawDatas 選択Datas { get; private set; }

        internal DrawDatas グループ選択Datas { get; private set; }

        internal LinkedDrawDatas 仮表示Datas { get; private set; }

        internal LinkedDrawDatas 仮表示DropLinkDatas { get; private set; }

        internal DrawDatas 矩形選択Datas { get; private set; }

        internal DrawDatas TwinDragDrawDatas { get; private set; }

        internal DrawDatas TwinDragMarkDrawDatas { get; private set; }

        private DrawDatas 吸着描画Datas { get; set; }

        internal DrawDatas 移動操作Datas { get; private set; }

        internal DrawDatas 移動操作中Datas { get; private set; }

        internal DrawDatas ResizeDrawDatas { get; private set; }

        internal DrawDatas Resize中DrawDatas { get; private set; }

        /// <summary>
        /// Draws a 2×2 square centred on the point together with both of its diagonals. For point
        /// (10,5) the square runs from (9,4) to (11,6), and the diagonals join (9,4)–(11,6) and
        /// (9,6)–(11,4).
        /// </summary>
        public void Add吸着点描画データ(PointD point)
        {
            Pen pen = new Pen(Brushes.Red, 0.04f);
            RectangleD rectangle = new RectangleD(point.X - 1.0, point.Y - 1.0, 2.0, 2.0);
            PolyLineD outline = new PolyLineD(rectangle);
            this.吸着描画Datas.Write(pen, outline);
            LineD diagonal1 = new LineD(new PointD(rectangle.Left, rectangle.Top), new PointD(rectangle.Right, rectangle.Bottom));
            this.吸着描画Datas.Write(pen, diagonal1);
            LineD diagonal2 = new LineD(new PointD(rectangle.Left, rectangle.Bottom), new PointD(rectangle.Right, rectangle.Top));
            this.吸着描画Datas.Write(pen, diagonal2);
            // The whole layer's extent is invalidated, not just the new mark.
            RectangleD maxRectangle = this.吸着描画Datas.GetMaxRectangle();
            this.view.InvalidateCell(maxRectangle);
        }

        /// <summary>
        /// Appends the line to the same layer as the point marks, so both are cleared together by
        /// Clear吸着描画データ.
        /// </summary>
        public void Add吸着線描画データ(LineD line)
        {
            Pen pen = new Pen(Brushes.Aqua, 0.04f);
            this.吸着描画Datas.Write(pen, line);
            RectangleD maxRectangle = this.吸着描画Datas.GetMaxRectangle();
            this.view.InvalidateCell(maxRectangle);
        }

        /// <summary>
        /// An empty layer returns early so no repaint is requested. Otherwise the extent is read
        /// before Clear, because afterwards there is nothing left to measure.
        /// </summary>
        public void Clear吸着描画データ()
        {
            if (!this.吸着描画Datas.IsWriteDatas)
            {
                return;
            }
            RectangleD maxRectangle = this.吸着描画Datas.GetMaxRectangle();
            this.吸着描画Datas.Clear();
            this.view.InvalidateCell(maxRectangle);
        }

        /// <summary>
        /// Same pattern as Clear吸着描画データ: skip when empty, otherwise invalidate the extent the layer
        /// had before clearing.
        /// </summary>
        public void Clear移動操作中データ()
        {
            if (!this.移動操作中Datas.IsWriteDatas)
            {
                return;
            }
            RectangleD maxRectangle = this.移動操作中Datas.GetMaxRectangle();
            this.移動操作中Datas.Clear();
            this.view.InvalidateCell(maxRectangle);
        }

        /// <summary>
        /// Same pattern for the resize layer: skip when empty, otherwise invalidate the pre-clear
        /// extent.
        /// </summary>
        public void ClearResize中データ()
        {
            if (!this.Resize中DrawDatas.IsWriteDatas)
            {
                return;
            }
            RectangleD maxRectangle = this.Resize中DrawDatas.GetMaxRectangle();
            this.Resize中DrawDatas.Clear();
            this.view.InvalidateCell(maxRectangle);
        }

        /// <summary>
        /// Rebuilds one 0.2-wide frame per movable element and tags each frame with its element. It
        /// returns the union of the old and new extents so the caller repaints frames that have
        /// vanished as well as new ones.
        /// </summary>
        private RectangleD UpdateMoveFrames(IEnumerable<IDrawElement> 描画要素)
        {
            RectangleD maxRectangle = this.移動操作Datas.GetMaxRectangle();
            this.移動操作Datas.Clear();
            foreach (IDrawElement element in 描画要素.Where<IDrawElement>(q => q.CanMove))
            {
                // GroupOutlineElement frames are transparent, so a group's frame adds no second
                // visible outline over the orange one.
                this.移動操作Datas.Write(new System.Drawing.Pen((element is GroupOutlineElement) ? Color.Transparent : Color.Gray, 0.2f), element.GetRectangle()).Tag = element;
            }
            return RectangleD.Union(this.移動操作Datas.GetMaxRectangle(), maxRectangle);
        }

        /// <summary>
        /// Replaces the handles with ControlPointElements tagged with their element and returns the
        /// union of the old and new extents. For bounds (0,0,10,4) the eight handles sit at the
        /// corners and at (5,0), (10,2), (5,4) and (0,2).
        /// </summary>
        private RectangleD UpdateResizeHandles(IEnumerable<IDrawElement> 描画要素)
        {
            RectangleD maxRectangle = this.ResizeDrawDatas.GetMaxRectangle();
            this.ResizeDrawDatas.Clear();
            foreach (IDrawElement element in 描画要素.Where<IDrawElement>(q => q.CanResize))
            {
                RectangleD bounds = element.GetRectangle();
                // For a flat element only the left and right handles are made. The height is
                // tested first, so if both sides are zero the element gets two handles at the same
                // point.
                if (MathEx.IsZero(bounds.Height))
                {
                    ControlPointElement r = new ControlPointElement(new PointD(bounds.Right, bounds.Center.Y), 制御点Type.右);
                    r.Tag = element;
                    this.ResizeDrawDatas.Write(r);
                    ControlPointElement r2 = new ControlPointElement(new PointD(bounds.Left, bounds.Center.Y), 制御点Type.左);
                    r2.Tag = element;
                    this.ResizeDrawDatas.Write(r2);
                }
                else if (MathEx.IsZero(bounds.Width))
                {
                    ControlPointElement r3 = new ControlPointElement(new PointD(bounds.Center.X, bounds.Top), 制御点Type.上);
                    r3.Tag = element;
                    this.ResizeDrawDatas.Write(r3);
                    ControlPointElement r4 = new ControlPointElement(new PointD(bounds.Center.X, bounds.Bottom), 制御点Type.下);
                    r4.Tag = element;
                    this.ResizeDrawDatas.Write(r4);
                }
                else
                {
                    ControlPointElement r5 = new ControlPointElement(bounds.TopLeft, 制御点Type.左上);
                    r5.Tag = element;
                    this.ResizeDrawDatas.Write(r5);
                    ControlPointElement r6 = new ControlPointElement(bounds.TopRight, 制御点Type.右上);
                    r6.Tag = element;
                    this.ResizeDrawDatas.Write(r6);
                    ControlPointElement r7 = new ControlPointElement(bounds.BottomRight, 制御点Type.右下);
                    r7.Tag = element;
                    this.ResizeDrawDatas.Write(r7);
                    ControlPointElement r8 = new ControlPointElement(bounds.BottomLeft, 制御点Type.左下);
                    r8.Tag = element;
                    this.ResizeDrawDatas.Write(r8);
                    ControlPointElement r9 = new ControlPointElement(new PointD(bounds.Center.X, bounds.Top), 制御点Type.上);
                    r9.Tag = element;
                    this.ResizeDrawDatas.Write(r9);
                    ControlPointElement r10 = new ControlPointElement(new PointD(bounds.Right, bounds.Center.Y), 制御点Type.右);
                    r10.Tag = element;
                    this.ResizeDrawDatas.Write(r10);
                    ControlPointElement r11 = new ControlPointElement(new PointD(bounds.Center.X, bounds.Bottom), 制御点Type.下);
                    r11.Tag = element;
                    this.ResizeDrawDatas.Write(r11);
                    ControlPointElement r12 = new ControlPointElement(new PointD(bounds.Left, bounds.Center.Y), 制御点Type.左);
                    r12.Tag = element;
                    this.ResizeDrawDatas.Write(r12);
                }
            }
            return RectangleD.Union(this.ResizeDrawDatas.GetMaxRectangle(), maxRectangle);
        }

        private float GetRectSelectPenWidth()
        {
            return 0.04f;
        }

        /// <summary>
        /// Replaces the contents of both selection layers. Both element sets together then rebuild
        /// the move frames and resize handles, and one invalidation covers every old and new
        /// extent.
        /// </summary>
        internal void SetSelection(IEnumerable<IDrawElement> 選択描画要素, IEnumerable<IDrawElement> グループ描画要素)
        {
            RectangleD maxRectangle = this.選択Datas.GetMaxRectangle();
            this.選択Datas.Clear();
            foreach (IDrawElement element in 選択描画要素)
            {
                this.選択Datas.WriteLink(element);
            }
            // The group layer's old extent has to be taken before it is cleared, or its removed
            // links would not repaint.
            maxRectangle = RectangleD.Union(this.グループ選択Datas.GetMaxRectangle(), maxRectangle);
            this.グループ選択Datas.Clear();
            foreach (IDrawElement element2 in グループ描画要素)
            {
                this.グループ選択Datas.WriteLink(element2);
            }
            List<IDrawElement> list = new List<IDrawElement>();
            list.AddRange(選択描画要素);
            list.AddRange(グループ描画要素);
            RectangleD rectangle = RectangleD.Union(this.選択Datas.GetMaxRectangle(), maxRectangle);
            rectangle = RectangleD.Union(this.グループ選択Datas.GetMaxRectangle(), rectangle);
            rectangle = RectangleD.Union(this.UpdateMoveFrames(list), rectangle);
            rectangle = RectangleD.Union(this.UpdateResizeHandles(list), rectangle);
            this.view.InvalidateCell(rectangle);
        }

        /// <summary>
        /// Paint order decides stacking, so later layers cover earlier ones. The back layers draw
        /// unclipped, then the application data and the editing overlays draw clipped to the
        /// intersection of rectangle and the current clip. After the clip is restored, the
        /// rectangle selection, twin-drag and front layers draw. The twin-drag mark draws last,
        /// after the transform is undone.
        /// </summary>
        internal void DrawEditLayers(Graphics g, RectangleD rectangle)
        {
            this.BeginMillimeterTransform(g);
            this.backDatasControl.Draw(g, this.view);
            RectangleD clipBounds = (RectangleD)g.ClipBounds;
            g.SetClip((RectangleF)RectangleD.Intersect(rectangle, clipBounds));
            // The links have to be handed over before AppDatas.Draw so it can draw each linked
            // overlay together with its element.
            this.AppDatas.PropagateLinks(new LinkedDrawDatas[] { this.選択Datas, this.仮表示Datas, this.仮表示DropLinkDatas });
            this.AppDatas.Draw(g, this.view);
            this.グループ選択Datas.Draw(g, this.view);
            this.選択Datas.Draw(g, this.view);
            this.仮表示Datas.Draw(g, this.view);
            this.仮表示DropLinkDatas.Draw(g, this.view);
            this.吸着描画Datas.Draw(g, this.view);
            this.移動操作Datas.Draw(g, this.view);
            this.ResizeDrawDatas.Draw(g, this.view);
            this.移動操作中Datas.Draw(g, this.view);
            this.Resize中DrawDatas.Draw(g, this.view);
            g.SetClip((RectangleF)clipBounds);
            this.矩形選択Datas.Draw(g, this.view);
            this.TwinDragDrawDatas.Draw(g, this.view);
            this.frontDatasControl.Draw(g, this.view);
            this.EndMillimeterTransform(g);
            // Drawn in display units with no scroll offset, so its coordinates are not in
            // millimetres.
            this.TwinDragMarkDrawDatas.Draw(g);
        }

        /// <summary>
        /// Scroll origin (30,10) puts a shape at (30,10) mm at the top-left of the page.
        /// EndMillimeterTransform undoes this and only cancels out if the scroll origin is the same
        /// at both calls.
        /// </summary>
        private void BeginMillimeterTransform(Graphics g)
        {
            g.PageUnit = GraphicsUnit.Millimeter;
            PointD origin = this.view.GetScrollOriginMillimeter();
            g.TranslateTransform((float)-origin.X, (float)-origin.Y);
        }

        /// <summary>
        /// Restores display units and translates back by the scroll origin, undoing
        /// BeginMillimeterTransform.
        /// </summary>
        private void EndMillimeterTransform(Graphics g)
        {
            g.PageUnit = GraphicsUnit.Display;
            PointD origin = this.view.GetScrollOriginMillimeter();
            g.TranslateTransform((float)origin.X, (float)origin.Y);
        }

        /// <summary>
        /// Back layers draw beneath the application data, and front layers draw above everything
        /// except the twin-drag mark.
        /// </summary>
        internal void AddDatasControl(DrawDatas datas, bool isBackLayer)
        {
            if (isBackLayer)
            {
                this.backDatasControl.Add(datas);
            }
            else
            {
                this.frontDatasControl.Add(datas);
            }
        }

        /// <summary>
        /// Adds a link without clearing first, so links accumulate until ClearTempDatas. The whole
        /// layer extent is invalidated.
        /// </summary>
        internal void ShowTempLink(IDrawElement element)
        {
            this.仮表示Datas.WriteLink(element);
            RectangleD maxRectangle = this.仮表示Datas.GetMaxRectangle();
            this.view.InvalidateCell(maxRectangle);
        }

        /// <summary>
        /// Accumulates drop links in the same way until ClearTempDropLink.
        /// </summary>
        internal void ShowTempDropLink(IDrawElement element)
        {
            this.仮表示DropLinkDatas.WriteLink(element);
            RectangleD maxRectangle = this.仮表示DropLinkDatas.GetMaxRectangle();
            this.view.InvalidateCell(maxRectangle);
        }

        /// <summary>
        /// Removes the layer from both sets, so the caller does not need to know which one it was
        /// added to.
        /// </summary>
        internal void RemoveDatasControl(DrawDatas datas)
        {
            this.backDatasControl.Remove(datas);
            this.frontDatasControl.Remove(datas);
        }

        internal void ClearTempDatas()
        {
            if (!this.仮表示Datas.IsWriteDatas)
            {
                return;
            }
            RectangleD maxRectangle = this.仮表示Datas.GetMaxRectangle();
            this.仮表示Datas.Clear();
            this.view.InvalidateCell(maxRectangle);
        }

        internal void ClearTempDropLink()
        {
            if (!this.仮表示DropLinkDatas.IsWriteDatas)
            {
                return;
            }
            RectangleD maxRectangle = this.仮表示DropLinkDatas.GetMaxRectangle();
            this.仮表示DropLinkDatas.Clear();
            this.view.InvalidateCell(maxRectangle);
        }

        /// <summary>
        /// Remembers the start corner and writes a dotted red outline of the rectangle spanned by
        /// the two points. It does not clear the layer itself; UpdateRectSelect clears it first.
        /// </summary>
        internal void ShowRectSelect(PointD start, PointD end)
        {
            this.rectSelectStart = start;
            Pen pen = new Pen(Brushes.Red, this.GetRectSelectPenWidth());
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            RectangleD maxRectangle = new RectangleD(start, end);
            this.矩形選択Datas.Write(pen, new PolyLineD(maxRectangle));
            this.view.InvalidateCell(maxRectangle);
        }

        /// <summary>
        /// Only redraws while an outline exists and a start corner is set. The start is copied
        /// first because ClearRectSelect resets it to Empty.
        /// </summary>
        internal void UpdateRectSelect(PointD current)
        {
            if (this.矩形選択Datas.IsWriteDatas && !this.rectSelectStart.IsEmpty)
            {
                PointD start = this.rectSelectStart;
                this.ClearRectSelect();
                this.ShowRectSelect(start, current);
            }
        }

        /// <summary>
        /// Resetting the start stops later UpdateRectSelect calls from redrawing until
        /// ShowRectSelect runs again.
        /// </summary>
        internal void ClearRectSelect()
        {
            this.rectSelectStart = PointD.Empty;
            RectangleD maxRectangle = this.矩形選択Datas.GetMaxRectangle();
            this.矩形選択Datas.Clear();
            this.view.InvalidateCell(maxRectangle);
        }
    }

    /// <summary>
    /// Resize handle that records the side or corner it was made for, alongside the Tag set to its
    /// element by UpdateResizeHandles.
    /// </summary>
    internal class ControlPointElement : PointMarkerElement
    {
        private 制御点Type type;

        public ControlPointElement(PointD point, 制御点Type type) : base(point)
        {
            this.type = type;
        }

        public 制御点Type Type
        {
            get
            {
                return this.type;
            }
        }
    }

    /// <summary>
    /// Closed, filled aqua 1×1 square centred on the point. For point (3,4) the corners run from
    /// (2.5,3.5) to (3.5,4.5), and Point returns the centre.
    /// </summary>
    internal class PointMarkerElement : PolyLineElement
    {
        private PointD point;

        public PointMarkerElement(PointD point) : base(new PolyLineD())
        {
            this.point = point;
            RectangleD bounds = new RectangleD(point.X - 0.5, point.Y - 0.5, 1.0, 1.0);
            base.PolyLine.Add(new PointD(bounds.Left, bounds.Top));
            base.PolyLine.Add(new PointD(bounds.Right, bounds.Top));
            base.PolyLine.Add(new PointD(bounds.Right, bounds.Bottom));
            base.PolyLine.Add(new PointD(bounds.Left, bounds.Bottom));
            base.PolyLine.IsClose = true;
            base.PolyLine.IsFillArea = true;
            base.Pen = new Pen(Color.Aqua, 0.04f);
            base.Brush = Brushes.Aqua;
        }

        public PointD Point
        {
            get
            {
                return this.point;
            }
        }
    }
}
