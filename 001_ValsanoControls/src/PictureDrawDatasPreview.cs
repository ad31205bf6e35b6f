/*
 * Shows one or more DrawDatas drawings in a picture box with zoom, scroll bars and mouse gestures.
 * Painting switches the Graphics to millimetre units and shifts it by an offset from
 * GetScrollPoint. That offset centres the zoomed drawing and then moves it by the scroll positions
 * times Margin_Control pixels. The effective zoom is unitSize (the user level) times
 * unitSizeOffset (the fit-to-window factor). Redraw and OnResize recompute unitSizeOffset, and
 * AdjustScrollSize then rebuilds the scroll ranges. A cached previous zoom and scroll position
 * lets a gesture step back, and loupe mode maps left and right clicks to zooming in and out.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Valsano.Utils;
using Valsano.Utils.Drawing;
using Valsano.Drawing;
using Valsano.Drawing.DrawElement;

namespace Valsano.Controls
{
    /// <summary>
    /// 図面描画データをプレビュー表示するコントロール
    /// </summary>
    public class PictureDrawDatasPreview : PictureScrollablePanel, IPictureDrawDatasPreview, IDrawElementView
    {
        /// <summary>
        /// Constructing the control leaves the one-shot fit after the first paint switched off
        /// until a caller turns it on.
        /// </summary>
        public PictureDrawDatasPreview()
        {
            UseOnPaintAdjust = false;
        }

        #region フィールド
        /// <summary>
        /// スクロールバーの位置座標から、倍率に設定するコントロールマージン。倍率全域をコントロールの大きさで割った数より、小さくすること。
        /// </summary>
        private const int Margin_Control = 10;

        /// <summary>
        /// 水平スクロールバーの現在の位置
        /// </summary>
        private int 現在のスクロール位置_X;
        /// <summary>
        /// 垂直スクロールバーの現在の位置
        /// </summary>
        private int 現在のスクロール位置_Y;

        /// <summary>
        /// ルーペモードに入る前のカーソル
        /// </summary>
        private Cursor 元カーソル;

        /// <summary>
        /// 大きさに合わせる時の余白の割合。100%の時、2倍になる
        /// </summary>
        private double FitMargin割合;
        /// <summary>
        /// 拡大率1倍の時の図寸法
        /// </summary>
        private RectangleD 単位マージン寸法;
        /// <summary>
        /// Union of every drawing's maximum rectangle in mm, inflated by FitMargin割合. It is the
        /// base the zoom is applied to when computing offsets and scroll ranges.
        /// </summary>
        private RectangleD 単位矩形寸法;
        /// <summary>
        /// ルーペモードかどうか
        /// </summary>
        private bool IsLoupeModeFlag = false;

        /// <summary>
        /// 水平スクロールバーコントロール
        /// </summary>
        private HScrollBar hScrollBar;
        /// <summary>
        /// 垂直スクロールバーコントロール
        /// </summary>
        private VScrollBar vScrolBar;

        /// <summary>
        /// 倍率が変更されたときに発生します。
        /// </summary>
        public event OnPictureDrawDatasPreviewZoomDelegate OnZoom;

        /// <summary>
        /// ウィンドウのDPI
        /// </summary>
        private Point? WindowDPI = null;

        /// <summary>
        /// Scroll values and unitSize saved before a zoom change. Set前倍率Zoom swaps it with the
        /// current state.
        /// </summary>
        private 前倍率キャッシュ mビ前倍率キャッシュ;

        /// <summary>
        /// マウスが押されたときの座標[px]
        /// </summary>
        private Point マウスDonw座標;
        /// <summary>
        /// マウスが押されたときの座標[mm]
        /// </summary>
        private PointD マウスDonw絶対座標;

        /// <summary>
        /// ズーム倍率
        /// </summary>
        private double unitSize = 1;
        /// <summary>
        /// 全体表示に合わせるための倍率
        /// </summary>
        private double unitSizeOffset = 1;
        /// <summary>
        /// ユーザ倍率の段数
        /// </summary>
        private int mIUserMagnificationCount = 20;
        /// <summary>
        /// 現在のユーザ倍率
        /// </summary>
        private int unitSizeLimit = 10;
        /// <summary>
        /// Upper and lower limits for unitSize. SetUnitSize clamps to them, and the ZoomLevel
        /// mapping spreads its levels linearly between them and 1.0.
        /// </summary>
        private double mFlUserMagnificationMax = 3;
        private double mFlUserMagnificationMin = 0.2;

        /// <summary>
        /// When false, pressing both mouse buttons does not start the two-button drag gestures.
        /// </summary>
        private bool useTwinDrag = true;
        /// <summary>
        /// TwinDrag時のマークの長さ
        /// </summary>
        private double TwinDragマーク長さ = 25;

        /// <summary>
        /// Drawings painted in array order, followed by the selection overlay. Both are drawn in
        /// the scrolled millimetre space; DragOverlay is drawn afterwards in plain pixels.
        /// </summary>
        internal DrawDatas[] DrawDataItems = new DrawDatas[0];
        internal DrawDatas SelectionOverlay = new DrawDatas(DrawCondition.Temporary);
        internal DrawDatas DragOverlay = new DrawDatas(DrawCondition.Temporary);
        #endregion

        /// <summary>
        /// Creates both scroll bars and lays them out. LargeChange is 1 because WinForms lets the
        /// user scroll only up to Maximum - LargeChange + 1, and 1 keeps the whole symmetric range
        /// -sc..sc reachable.
        /// </summary>
        protected override void SetUp()
        {
            base.SetUp();

            hScrollBar = new HScrollBar();
            hScrollBar.Name = "hScrollBar";
            hScrollBar.LargeChange = 1;
            Controls.Add(hScrollBar);
            this.hScrollBar.Scroll += new ScrollEventHandler(this.OnHscrolled);

            vScrolBar = new VScrollBar();
            vScrolBar.Name = "vScrolBar";
            vScrolBar.LargeChange = 1;
            Controls.Add(vScrolBar);
            this.vScrolBar.Scroll += new ScrollEventHandler(this.OnVscrolled);

            // Places the bars along the right and bottom edges and sizes the picture box to the
            // remaining area.
            ChildContorlsSetBounds();

        }

        #region プロパティ(Browsable(false))
        [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DrawDatas[] DrawDatas
        {
            get { return DrawDataItems; }
            set
            {
                // Saves the current scroll and zoom before replacing the drawings, so a later
                // "previous zoom" gesture returns to the view of the old content.
                mビ前倍率キャッシュ = new 前倍率キャッシュ(
                    new Point(hScrollBar.Value, vScrolBar.Value), unitSize);

                // A null assignment becomes an empty array, so the rest of the class never has to
                // test for null.
                if (value != null) DrawDataItems = value;
                else DrawDataItems = new DrawDatas[0];
                // New content starts at user zoom 1. Together with the fit factor from Redraw,
                // that shows the whole drawing.
                unitSize = 1;

                ZoomLevel更新();

                Redraw(true);
            }
        }

        public bool UseOnPaintAdjust { get; set; }

        public bool UseTwinDrag
        {
            get { return useTwinDrag; }
            set { useTwinDrag = value; }
        }
        #endregion プロパティ(Browsable(false))
        #region パブリック(一般)メソッド
        /// <summary>
        /// PictureBoxを再び描画するようにします。
        /// </summary>
        /// <param name="updata">まず図を更新してください</param>
        public void Redraw(bool updata)
        {
            if (updata)
            {
                if (DrawDataItems.Length > 0)
                {
                    // Only the pixel Width and Height of this rectangle are used, to compare
                    // against the client area.
                    単位マージン寸法 = (RectangleD)GetPictureSize();
                    単位矩形寸法 = TotalSize();
                    System.Drawing.Size ClientSize = PictureBox.ClientSize;
                    double X倍率 = 単位マージン寸法.Width / ClientSize.Width;
                    double Y倍率 = 単位マージン寸法.Height / ClientSize.Height;

                    // The fit factor is the inverse of the larger overflow ratio. A 2000x1000 px
                    // drawing in a 1000x800 client gives ratios 2 and 1.25, so the factor is 0.5.
                    // A zero-width client gives an infinite ratio, which clamps to 0.0001.
                    SetInitialMagnification(1 / Math.Max(X倍率, Y倍率));
                }
                else
                    AdjustScrollSize();

                Enabled = DrawDataItems.Length > 0;
            }
            Invalidate();
        }

        public void SetBackColor(Color color)
        {
            BackColor = color;
            PictureBox.BackColor = color;
        }
        #endregion パブリック(一般)メソッド

        #region 描画
        protected override void OnPicturePaint(object sender, PaintEventArgs e)
        {
            // Nothing is painted, not even the overlays, while no drawings are loaded.
            if (DrawDataItems.Length == 0) return;

            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            // Order matters. Switch to mm and translate, draw the drawings and selection overlay
            // in that space, then restore pixel units before DragOverlay. The drag marks are built
            // from pixel mouse coordinates.
            pictureBox_Paint(e.Graphics);
            foreach (DrawDatas a in DrawDataItems)
            {
                a.Draw(e.Graphics, this);
            }
            SelectionOverlay.Draw(e.Graphics, this);
            描画座標復元(e.Graphics);
            DragOverlay.Draw(e.Graphics);

            // One-shot fit-to-window after the first paint, when the client size is known. The
            // flag is cleared first so AdjustSize's invalidate does not repeat it.
            if (UseOnPaintAdjust)
            {
                UseOnPaintAdjust = false;
                AdjustSize();
            }
            base.OnPicturePaint(sender, e);
        }

        /// <summary>
        /// Keeps the whole drawing fitted after a resize by recomputing the fit factor from the
        /// stored pixel size. Before any drawing is measured that size is zero: the ratios are 0
        /// and the factor clamps to 50.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ChildContorlsSetBounds();
            System.Drawing.Size ClientSize = PictureBox.ClientSize;
            double X倍率 = 単位マージン寸法.Width / ClientSize.Width;
            double Y倍率 = 単位マージン寸法.Height / ClientSize.Height;
            SetInitialMagnification(1 / Math.Max(X倍率, Y倍率));
            PictureBox.Invalidate();
        }
        #endregion 描画

        #region ゲッター等

        /// <summary>
        /// スクロールバーとピクチャの配置のみのラッパー。
        /// </summary>
        private void ChildContorlsSetBounds()
        {
            vScrolBar.SetBounds(this.Width - vScrolBar.Width, 0, vScrolBar.Width, this.Height - hScrollBar.Height);
            hScrollBar.SetBounds(0, this.Height - hScrollBar.Height, this.Width - vScrolBar.Width, hScrollBar.Height);
            PictureBox.SetBounds(0, 0, this.Width - vScrolBar.Width, this.Height - hScrollBar.Height);
        }
        #endregion ゲッター等
        #region models.描画・generic
        /// <summary>
        /// Prepares the Graphics for drawing in millimetres, shifted by the scroll and centering
        /// offset.
        /// </summary>
        void pictureBox_Paint(Graphics gr)
        {
            gr.PageUnit = GraphicsUnit.Millimeter;
            Valsano.Drawing.SizeD s = GetScrollPoint();
            gr.TranslateTransform((float)s.Width, (float)s.Height);
        }

        /// <summary>
        /// 描画座標の単位と移動を元に戻す
        /// </summary>
        void 描画座標復元(Graphics gr)
        {
            // Returns to device units and applies the opposite shift, so later drawing uses client
            // pixels again.
            gr.PageUnit = GraphicsUnit.Display;
            Valsano.Drawing.SizeD s = GetScrollPoint();
            gr.TranslateTransform(-(float)s.Width, -(float)s.Height);
        }

        /// <summary>
        /// 座標移動に使用するオフセット距離を求める
        /// </summary>
        /// <returns></returns>
        private Valsano.Drawing.SizeD GetScrollPoint()
        {
            RectangleD a = 単位矩形寸法; //元の矩形から
            a.Zoom(new PointD(UnitSize, UnitSize),
                   new PointD(0, 0));
            PointD Clie = GetDrawSize(new PointD(PictureBox.ClientSize.Width, PictureBox.ClientSize.Height));
            Valsano.Drawing.SizeD sa = new Valsano.Drawing.SizeD(
                Clie.X / 2 - a.Center.X,
                Clie.Y / 2 - a.Center.Y);
            PointD m余白 = Get余白寸法();

            sa.Width -= m余白.X;
            sa.Height -= m余白.Y;
            return sa;
        }
        /// <summary>
        /// スクロール位置に応じた余白 [mm]。
        /// </summary>
        PointD Get余白寸法()
        {
            // Each scroll step is Margin_Control pixels. Position 4 is 40 px, which becomes about
            // 10.58 mm at 96 DPI.
            PointD p = new PointD(0, 0);
            p.X = 現在のスクロール位置_X * Margin_Control;
            p.Y = 現在のスクロール位置_Y * Margin_Control;
            return GetDrawSize(p);
        }

        /// <summary>
        /// 座標[px]を実寸[mm]へ変換して返す。
        /// </summary>
        /// <param name="a">座標[px]</param>
        /// <returns>実寸[mm]</returns>
        PointD GetDrawSize(PointD a)
        {
            Point dpi = WindowDPI値();
            return new PointD(a.X / dpi.X * 25.4, a.Y / dpi.Y * 25.4);
        }

        /// <summary>
        /// 実寸[mm]を座標[px]へ変換して返す。
        /// </summary>
        /// <param name="a">実寸[mm]</param>
        /// <returns>座標[px]</returns>
        Point GetDrawPoint(PointD a)
        {
            // The cast truncates toward zero, so fractional pixels are dropped rather than
            // rounded.
            Point dpi = WindowDPI値();
            return new Point(
                (int)(a.X * dpi.X / 25.4),
                (int)(a.Y * dpi.Y / 25.4));
        }

        /// <summary>
        /// ピクチャのクライアント矩形内、マウス座標を、単位マージン矩形内座標として取得。
        /// </summary>
        public PointD TranslatePointToMilliPoint(Point pt)
        {
            var M = GetScrollPoint();
            {
                PointD pt2 = GetDrawSize(new PointD(pt.X, pt.Y));
                pt2.X -= M.Width;
                pt2.Y -= M.Height;
                pt2.X /= UnitSize;
                pt2.Y /= UnitSize;
                return pt2;
            }
        }

        /// <summary>
        /// 単位マージン矩形内座標からピクチャのクライアント矩形内、座標を取得。
        /// </summary>
        public Point TranslateMilliPointToPoint(PointD ptMM)
        {
            //倍率
            ptMM.X *= UnitSize;
            ptMM.Y *= UnitSize;
            var M = GetScrollPoint();
            //スクロール
            ptMM.X += M.Width;
            ptMM.Y += M.Height;

            return GetDrawPoint(ptMM);
        }

        /// <summary>
        /// 実寸[mm]を座標[px]へ変換して返す。
        /// </summary>
        /// <param name="a">実寸[mm]</param>
        /// <returns>座標[px]</returns>
        private double ConvertTomm_To_px(double a)
        {
            // Uses only the horizontal DPI, so it assumes square pixels.
            return a * WindowDPI値().X / 25.4;
        }

        /// <summary>
        /// 座標[px]を、実寸[mm]へ変換して返す。
        /// </summary>
        /// <param name="a">座標[px]</param>
        /// <returns>実寸[mm]</returns>
        private double ConvertPX_To_mm(double a)
        {
            return a / WindowDPI値().X * 25.4;
        }

        /// <summary>
        /// Reads the DPI once from a picture-box Graphics and caches it for every later conversion.
        /// </summary>
        private Point WindowDPI値()
        {
            if (WindowDPI == null)
            {
                Graphics g = PictureBox.CreateGraphics();
                WindowDPI = new Point((int)g.DpiX, (int)g.DpiY);//プログラム起動中、変更されないからでいいと思います。
            }
            return WindowDPI.Value;
        }

        #endregion models.描画・generic
        #region 倍率周り
        #region はwindowsforms用です。
        /// <summary>
        ///  ズーム倍率 (1.0=100%)
        /// </summary>
        public double UnitSize { get { return unitSize * unitSizeOffset; } }
        #endregion はwindowsforms用です。

        /// <summary>
        /// ズーム倍率 (1.0=100%)
        /// </summary>

        public void SetUnitSize(double size)
        {
            // Clamps to the user zoom limits, for example 5 becomes 3 with the defaults, and
            // rebuilds the scroll ranges for the new size.
            unitSize = Math.Max(mFlUserMagnificationMin, Math.Min(mFlUserMagnificationMax, size));
            AdjustScrollSize();
        }

        /// <summary>
        /// 全体表示用の倍率を設定し、スクロールバーの大きさを調整する
        /// </summary>
        private void SetInitialMagnification(double a)
        {
            // The fit factor is kept within 0.0001..50, which also catches the infinities produced
            // by zero-sized clients or drawings.
            unitSizeOffset = Math.Max(0.0001, Math.Min(50, a));
            AdjustScrollSize();
        }

        /// <summary>
        /// 単位「拡大率」(1.0「等倍）」での図面全体の矩形寸法をピクセルで返す
        /// </summary>
        /// <returns>描画矩形サイズ [px]</returns>
        private Rectangle GetPictureSize()
        {
            RectangleD r = TotalSize();

            // Millimetre values are truncated to whole mm before conversion to pixels.
            if (r.IsEmpty) return Rectangle.Empty;

            double y = GraphicUtility.MillimeterToPixel((int)r.Top);
            double x = GraphicUtility.MillimeterToPixel((int)r.Left);
            double w = GraphicUtility.MillimeterToPixel((int)r.Width);
            double h = GraphicUtility.MillimeterToPixel((int)r.Height);


            return new Rectangle((int)y, (int)x, (int)w, (int)h);
        }

        /// <summary>
        /// 単位「拡大率」(1.0「等倍）」での図面全体の矩形寸法を各図面の最大矩形から割り出して返す
        /// </summary>
        /// <returns>描画矩形サイズ [mm]</returns>
        private RectangleD TotalSize()
        {
            // Drawings with an empty maximum rectangle are skipped. The first non-empty one starts
            // the union, so an empty start never widens the result.
            RectangleD r = RectangleD.Empty;

            foreach (DrawDatas a in DrawDataItems)
            {
                RectangleD b = a.GetMaxRectangle();

                if (!b.IsEmpty)
                {
                    if (r.IsEmpty)
                        r = b;
                    else
                        r = RectangleD.Union(r, b);
                }
            }

            // Each Inflate argument is half the ratio times the side. With ratio 0.2 and width 100
            // mm that is 10 mm.
            if (Valsano.Utils.MathEx.IsZeroGR(FitMargin割合))
                r.Inflate(r.Width * FitMargin割合 / 2,
                          r.Height * FitMargin割合 / 2);

            return r;
        }

        /// <summary>
        /// 拡大率と図面寸法を考慮してスクロールバーの大きさを調整する。
        /// </summary>
        private void AdjustScrollSize()
        {
            // Overflow is the zoomed drawing size minus the client size, in mm. Half of it,
            // converted to pixels, is how far the view may scroll each way from centre.
            RectangleD p = 単位矩形寸法;
            p.Zoom(new PointD(UnitSize, UnitSize),
                   new PointD(0, 0));
            PointD Clie = GetDrawSize(new PointD(PictureBox.ClientSize.Width, PictureBox.ClientSize.Height));
            Valsano.Drawing.SizeD sa = new Valsano.Drawing.SizeD(p.Width - Clie.X,
                                    p.Height - Clie.Y);
            Point m余白 = GetDrawPoint(new PointD(sa.Width / 2, sa.Height / 2));

            bool hS = false;
            bool vS = false;
            // A bar is enabled only when the half-overflow is at least Margin_Control px.
            // Otherwise it is reset to 0, which recentres the drawing.
            hS = m余白.X > Margin_Control - 1;
            vS = m余白.Y > Margin_Control - 1;
            hScrollBar.Enabled = hS;
            vScrolBar.Enabled = vS;
            if (hS)
            {
                // Half-overflow 150 px gives sc = ceil(150 / 10) = 15, so the range is -15..15.
                int sc = (int)Math.Ceiling((m余白.X) / (double)Margin_Control);
                hScrollBar.Minimum = -sc;
                hScrollBar.Maximum = sc;
            }
            else
                hScrollBar.Value = 0;
            if (vS)
            {
                int sc = (int)Math.Ceiling((m余白.Y) / (double)Margin_Control);
                vScrolBar.Minimum = -sc;
                vScrolBar.Maximum = sc;
            }
            else
                vScrolBar.Value = 0;

            // The cached positions follow the bars, which may have been clamped or zeroed above,
            // so GetScrollPoint matches what the bars show.
            if (現在のスクロール位置_X != hScrollBar.Value)
                現在のスクロール位置_X = hScrollBar.Value;
            if (現在のスクロール位置_Y != vScrolBar.Value)
                現在のスクロール位置_Y = vScrolBar.Value;
        }
        #endregion 倍率周り

        #region 水平／垂直スクロール
        /// <summary>
        /// 水平スクロールイベント
        /// </summary>
        private void OnHscrolled(object sender, ScrollEventArgs e)
        {
            // The Scroll event repeats for the same value while a thumb is held. Repainting only
            // on change avoids redundant synchronous repaints.
            if (現在のスクロール位置_X == e.NewValue)
                return;
            現在のスクロール位置_X = e.NewValue;
            PictureBox.Refresh();
        }

        /// <summary>
        /// 垂直スクロールイベント
        /// </summary>
        private void OnVscrolled(object sender, ScrollEventArgs e)
        {
            if (現在のスクロール位置_Y == e.NewValue)
                return;
            現在のスクロール位置_Y = e.NewValue;
            PictureBox.Refresh();
        }
        #endregion 水平／垂直スクロール

        #region マウス処理
        /// <summary>
        /// ミドルボタンが押されたときのカーソル座標[px]
        /// </summary>
        private Point ScrollByMouse_Middle_CurrentPoint = Point.Empty;

        private bool isTwinDraging;
        /// <summary>
        /// ミドルボタンが押されたときのスクロール位置
        /// </summary>
        private Point ScrollByMouse_Middle_CurrentScrollLocationXY;


        /// <summary>
        /// マウス移動
        /// </summary>
        protected override void OnPictureMouseMove(object sender, MouseEventArgs e)
        {
            // Displacement from the mouse-down point. Its length, passed through
            // ConvertTomm_To_px, must exceed 2 before middle-drag panning switches to the hand
            // cursor and starts scrolling.
            Point d = new Point(e.X - マウスDonw座標.X, e.Y - マウスDonw座標.Y);
            double v = MathEx.Hypot(d.X, d.Y);
            v = ConvertTomm_To_px(v);

            // During a two-button drag, moves only redraw the gesture feedback. No panning or base
            // handling happens.
            if (isTwinDraging)
            {
                TwinDrag描画(e, d);
                return;
            }

            if (!マウスDonw座標.IsEmpty)
            {
                if (e.Button == MouseButtons.Middle)
                {
                    bool カーソル変更をした = true;
                    if (Cursor != CursorsEx.Hand_Hold)
                        if (v > 2) Cursor = CursorsEx.Hand_Hold;
                        else カーソル変更をした = false;

                    if (カーソル変更をした)
                    {
                        // Panning is measured from the scroll values saved at mouse down. Every 10
                        // px of drag moves one step against the drag, so a 35 px drag to the right
                        // lowers the value by 3 and the content follows the pointer.
                        int x = ScrollByMouse_Middle_CurrentScrollLocationXY.X;
                        int y = ScrollByMouse_Middle_CurrentScrollLocationXY.Y;

                        if (hScrollBar.Enabled)
                        {
                            x -= d.X / 10;
                        }
                        if (vScrolBar.Enabled)
                        {
                            y -= d.Y / 10;
                        }
                        if (x != hScrollBar.Value || y != vScrolBar.Value)
                        {
                            ScrollBarSectionAdjustScrollValue(x, y);
                        }
                    }
                }
            }

            base.OnPictureMouseMove(sender, e);
        }
        /// <summary>
        /// マウスダウン
        /// </summary>
        protected override void OnPictureMouseDown(object sender, MouseEventArgs e)
        {
            // Takes focus so the control receives wheel events afterwards.
            this.Focus();

            マウスDonw座標 = new Point(e.X, e.Y);

            // The press point in drawing mm is kept for the zoom rectangle and its final area.
            マウスDonw絶対座標 = TranslatePointToMilliPoint(マウスDonw座標);

            if (!isTwinDraging)
            {
                // A two-button drag starts only when both buttons are already down at this press
                // and the feature is enabled. It then skips the base handler.
                if (IsTwinMouseButtonDown)
                {
                    if (UseTwinDrag)
                    {
                        isTwinDraging = true;
                        TwinDrag描画(e, new Point(0, 0));
                        return;
                    }
                }
            }
            if (e.Button == MouseButtons.Middle)
            {
                ScrollByMouse_Middle_CurrentPoint = e.Location;
                ScrollByMouse_Middle_CurrentScrollLocationXY
                    = new Point(hScrollBar.Value, vScrolBar.Value);
            }


            base.OnPictureMouseDown(sender, e);
        }

        /// <summary>
        /// マウスアップ
        /// </summary>
        protected override void OnPictureMouseUp(object sender, MouseEventArgs e)
        {
            // A two-button gesture is applied only when its last button is released. Releasing one
            // button inside the picture while the other is held returns early and keeps the
            // gesture open.
            if (isTwinDraging)
            {
                bool IsDrag = false;
                // A release outside the client area is not treated as a drag, so a zoom rectangle
                // dragged off the control is discarded.
                if (PictureBox.ClientRectangle.Contains(e.Location))
                    IsDrag = true;

                if (IsDrag && ((Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left
                            || (Control.MouseButtons & MouseButtons.Right) == MouseButtons.Right))
                    return; //まだボタン押されたまま

                SelectionOverlay.Clear();
                DragOverlay.Clear();

                {
                    PointD pt = TranslatePointToMilliPoint(e.Location);
                    System.Drawing.Point pp = new System.Drawing.Point(e.X - マウスDonw座標.X, e.Y - マウスDonw座標.Y);
                    TwinDragType ワンドロップタイプ = TwinDrag種別取得(pp);

                    switch (ワンドロップタイプ)
                    {
                        case TwinDragType.拡大:
                            {
                                if (IsDrag)
                                {
                                    // The rectangle spans the press and release points in mm. An
                                    // empty one, with no width or height, is ignored.
                                    RectangleD r = new RectangleD(pt, マウスDonw絶対座標);
                                    if (!r.IsEmpty)
                                    {
                                        SetRectToTotalArea(r);
                                    }
                                }
                            }
                            break;
                        case TwinDragType.全体:
                            {
                                AdjustSize();
                            }
                            break;
                        case TwinDragType.前倍率:
                            {
                                Set前倍率Zoom();
                            }
                            break;
                        case TwinDragType.移動:
                            {
                                // Recentres the view on the release point at the current user zoom
                                // without saving the previous-zoom cache.
                                SetZoom_Mili(
                                    unitSize,
                                    pt,
                                    false);
                                break;
                            }
                    }

                    isTwinDraging = false;
                    Invalidate();
                }
                return;
            }

            // Ends middle-button panning by restoring the cursor, and re-applies the loupe cursor
            // when loupe mode is on.
            if (e.Button == MouseButtons.Middle)
            {
                Cursor = Cursors.Default;
                カーソル変更(!IsLoupeModeFlag);
                ScrollByMouse_Middle_CurrentPoint = Point.Empty;
            }
            else if (IsLoupeModeFlag)
            {
                ルーペクリック(e);
                return;
            }
            base.OnPictureMouseUp(sender, e);
        }

        /// <summary>
        /// マウスダブルクリック
        /// </summary>
        protected override void OnPictureMouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (IsLoupeModeFlag) return;

            // A middle double-click fits the whole drawing, except in loupe mode, where
            // double-clicks are ignored.
            if (e.Button == MouseButtons.Middle)
            {
                AdjustSize();
            }
            base.OnPictureMouseDoubleClick(sender, e);
        }

        /// <summary>
        /// マウスホイール操作
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Wheel coordinates are relative to this control, so they are shifted into picture-box
            // client coordinates before conversion to mm.
            MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks,
                e.X - PictureBox.Left, e.Y - PictureBox.Top, e.Delta);
            // Ctrl plus wheel zooms one level around the point under the cursor.
            if (Control.ModifierKeys == Keys.Control)
            {
                PointD M座標 = TranslatePointToMilliPoint(me.Location);
                倍率操作(me.Delta > 0, M座標);
            }
            else
            {
                int x = hScrollBar.Value;
                int y = vScrolBar.Value;

                // Shift, or a missing vertical bar, sends the wheel to the horizontal bar. A
                // standard notch of delta 120 moves 2 steps, and scrolling down increases the
                // value.
                if (hScrollBar.Enabled
                    && (Control.ModifierKeys == Keys.Shift || !vScrolBar.Enabled))
                {
                    x = hScrollBar.Value - me.Delta / 60;
                }
                else if (vScrolBar.Enabled)
                {
                    y = vScrolBar.Value - me.Delta / 60;
                }
                if (x != hScrollBar.Value || y != vScrolBar.Value)
                {
                    ScrollBarSectionAdjustScrollValue(x, y);
                }
            }

            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Clamps the requested values into each bar's range and writes only enabled bars that
        /// change. It keeps the cached positions in sync, because setting Value does not raise the
        /// Scroll event, and refreshes once at the end.
        /// </summary>
        private void ScrollBarSectionAdjustScrollValue(int x, int y)
        {
            bool PictureBox_Renew = false;

            x = Math.Max(hScrollBar.Minimum, Math.Min(hScrollBar.Maximum, x));
            y = Math.Max(vScrolBar.Minimum, Math.Min(vScrolBar.Maximum, y));

            if (hScrollBar.Enabled && x != hScrollBar.Value)
            {
                hScrollBar.Value = x;
                現在のスクロール位置_X = hScrollBar.Value;
                PictureBox_Renew = true;
            }
            if (vScrolBar.Enabled && y != vScrolBar.Value)
            {
                vScrolBar.Value = y;
                現在のスクロール位置_Y = vScrolBar.Value;
                PictureBox_Renew = true;
            }
            if (PictureBox_Renew)
            {
                PictureBox.Refresh();
            }
        }
        #endregion マウス処理

        #region ズーム
        /// <summary>
        /// 倍率を設定します。
        /// </summary>
        private void SetZoom(double zoom)
        {
            // Saves the current view as the previous zoom, applies the new user zoom, updates the
            // level, cursor and scroll ranges, then repaints.
            mビ前倍率キャッシュ = new 前倍率キャッシュ(new Point(hScrollBar.Value, vScrolBar.Value), unitSize);
            SetUnitSize(zoom);
            ZoomLevel更新();
            カーソル更新();
            AdjustScrollSize();
            Invalidate();
        }

        /// <summary>
        /// 倍率を設定し、指定座標[mm]を中心に表示します。
        /// </summary>
        private void SetZoom_Mili(double zoom, PointD center, bool 前倍率保存)
        {
            // Callers choose whether to save the previous zoom. The 移動 gesture does not save it,
            // so recentring leaves the cached zoom intact.
            if (前倍率保存)
                mビ前倍率キャッシュ = new 前倍率キャッシュ(new Point(hScrollBar.Value, vScrolBar.Value), unitSize);
            SetUnitSize(zoom);
            ZoomLevel更新();
            カーソル更新();
            AdjustScrollSize();
            中心移動(center);
        }

        /// <summary>
        /// 前の倍率とスクロール位置に戻します。
        /// </summary>
        public void Set前倍率Zoom()
        {
            // Swaps the cached and current views, so calling this twice toggles between them. If
            // nothing was cached, the zero zoom clamps to MinZoom.
            前倍率キャッシュ 前 = mビ前倍率キャッシュ;
            mビ前倍率キャッシュ = new 前倍率キャッシュ(new Point(hScrollBar.Value, vScrolBar.Value), unitSize);
            SetUnitSize(前.Zoom);
            ZoomLevel更新();
            カーソル更新();
            AdjustScrollSize();
            // The saved scroll values are clamped against the ranges rebuilt for the restored
            // zoom.
            ScrollBarSectionAdjustScrollValue(前.ScrollLocation.X, 前.ScrollLocation.Y);
        }

        /// <summary>
        /// 図面全体を表示します。
        /// </summary>
        public void AdjustSize()
        {
            // User zoom 1 combined with the fit factor shows the whole drawing.
            SetZoom(1);
        }

        /// <summary>
        /// 指定矩形[mm]が表示領域いっぱいになるように倍率を設定します。
        /// </summary>
        private void SetRectToTotalArea(RectangleD r)
        {
            RectangleD 全体 = 単位矩形寸法;
            if (全体.IsEmpty) return;

            // The ratio of client size to rectangle size, both in pixels, is the effective zoom
            // that fills the client. Dividing by the fit factor turns it into a user zoom. A
            // 200x100 px rectangle in an 800x600 client gives 4 and 6, so 4; with factor 0.5 that
            // is 8, clamped to MaxZoom.
            Point 寸法px = GetDrawPoint(new PointD(r.Width, r.Height));
            System.Drawing.Size cs = PictureBox.ClientSize;
            double X倍率 = (double)cs.Width / (double)寸法px.X;
            double Y倍率 = (double)PictureBox.ClientSize.Height / (double)寸法px.Y;
            double 倍率 = Math.Min(X倍率, Y倍率);
            倍率 /= unitSizeOffset;
            SetZoom_Mili(倍率, r.Center, true);
        }

        /// <summary>
        /// 指定座標[mm]が中心に来るようにスクロールします。
        /// </summary>
        private void 中心移動(PointD pt)
        {
            // Finds where the target lands on screen now and moves each enabled bar by the pixel
            // distance from the client centre divided by 10. A point 250 px right of centre moves
            // 25 steps, clamped to the range.
            Point p = TranslateMilliPointToPoint(pt);
            System.Drawing.Size cs = PictureBox.ClientSize;
            Point 領域 = new Point(cs.Width, PictureBox.ClientSize.Height);
            System.Drawing.Size ずれ = new System.Drawing.Size(p.X - 領域.X / 2, p.Y - 領域.Y / 2);

            if (hScrollBar.Enabled)
            {
                int x = hScrollBar.Value + ずれ.Width / 10;
                hScrollBar.Value = Math.Max(hScrollBar.Minimum, Math.Min(hScrollBar.Maximum, x));
                // Writing Value does not raise Scroll, so the cached position is updated here
                // directly.
                現在のスクロール位置_X = hScrollBar.Value;
            }
            if (vScrolBar.Enabled)
            {
                int y = vScrolBar.Value + ずれ.Height / 10;
                vScrolBar.Value = Math.Max(vScrolBar.Minimum, Math.Min(vScrolBar.Maximum, y));
                現在のスクロール位置_Y = vScrolBar.Value;
            }
            PictureBox.Refresh();
        }

        /// <summary>
        /// 現在の倍率からユーザ倍率を求め直します。
        /// </summary>
        private void ZoomLevel更新()
        {
            // Inverts the ZoomLevel mapping from the current unitSize. Level 10 is zoom 1 with the
            // defaults, and zoom 0.6 gives (0.6 - 0.2) / 0.08 = 5, matching the setter. OnZoom
            // fires only when the level changes, with true when it went up.
            int 前ZoomLevel = unitSizeLimit;
            int 中央 = mIUserMagnificationCount / 2;
            if (MathEx.CompareDbl(unitSize, 1) >= 0)
            {
                double 刻み = (mFlUserMagnificationMax - 1) / 中央;
                unitSizeLimit = (int)MathEx.RoundHalfAway((unitSize + 刻み / 2 - 1) / 刻み, 1) + 中央;
            }
            else
            {
                double 刻み = (1 - mFlUserMagnificationMin) / 中央;
                unitSizeLimit = (int)MathEx.RoundHalfAway((unitSize - mFlUserMagnificationMin) / 刻み, 1);
            }
            if (OnZoom != null && 前ZoomLevel != unitSizeLimit)
                OnZoom(前ZoomLevel < unitSizeLimit);
        }
        #endregion ズーム

        #region TwinDrag

        private enum TwinDragType { 拡大, 前倍率, 全体, 移動 }

        /// <summary>
        /// Snapshot of scroll-bar values and user zoom (not the fit factor), taken before zoom
        /// changes so they can be restored.
        /// </summary>
        private struct 前倍率キャッシュ
        {
            public Point ScrollLocation;
            public double Zoom;

            public 前倍率キャッシュ(Point scrollLocation, double zoom)
            {
                ScrollLocation = scrollLocation;
                Zoom = zoom;
            }
        }

        /// <summary>
        /// マウスの左右ボタンが押されているかどうかを表す値を取得します。
        /// </summary>
        private bool IsTwinMouseButtonDown
        {
            // Reads the live button state, so it is true only while left and right are both held.
            get
            {
                return (Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left
                    && (Control.MouseButtons & MouseButtons.Right) == MouseButtons.Right;
            }
        }

        private bool IsTwinDraging
        {
            get { return isTwinDraging; }
        }

        /// <summary>
        /// 相対座標から、TwinDragの種別を求める
        /// </summary>
        private TwinDragType TwinDrag種別取得(Point P相対座標)
        {
            // Tests run in order and the first match wins. Any movement within 2 px on both axes
            // counts as 移動. Otherwise the signs of dx and dy, tested with MathEx helpers, choose
            // the type, and unmatched directions fall back to 移動.
            if (Math.Abs(P相対座標.X) <= 2 && Math.Abs(P相対座標.Y) <= 2)
            {
                return TwinDragType.移動;
            }
            if (MathEx.IsZeroGR(P相対座標.X) && MathEx.IsZeroGR(P相対座標.Y))
            {
                return TwinDragType.拡大;
            }
            if (MathEx.IsZeroOver(P相対座標.X) && MathEx.IsZeroUnder(P相対座標.Y))
            {
                return TwinDragType.全体;
            }
            if (MathEx.IsZeroUnder(P相対座標.X) && MathEx.IsZeroUnder(P相対座標.Y))
            {
                return TwinDragType.全体;
            }
            if (MathEx.IsZeroUnder(P相対座標.X) && MathEx.IsZeroOver(P相対座標.Y))
            {
                return TwinDragType.前倍率;
            }
            return TwinDragType.移動;
        }

        private void TwinDrag描画(MouseEventArgs e, Point 相対座標)
        {
            // Both overlays are cleared on every move, so only the feedback for the current drag
            // direction is shown.
            SelectionOverlay.Clear();
            DragOverlay.Clear();
            TwinDragType ワンドロップタイプ = TwinDrag種別取得(相対座標);
            switch (ワンドロップタイプ)
            {
                case TwinDragType.拡大:
                    {
                        // The zoom rectangle is built in drawing mm from the press point to the
                        // current point. Its pen width is 0.1 divided by the effective zoom, for
                        // example 0.05 at zoom 2.
                        PointD r = TranslatePointToMilliPoint(e.Location);
                        float w = 0.1f / (float)UnitSize;
                        RectangleD rect = new RectangleD(マウスDonw絶対座標, r);
                        var el = new PolyLineElement(new PolyLineD(rect));
                        el.Pen = new Pen(Color.Red, w);
                        el.Pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                        SelectionOverlay.Write(el);
                        if (IsLoupeModeFlag)
                            PictureBox.Cursor = CursorsEx.Loope_Rectangle;
                    }
                    break;
                case TwinDragType.全体:
                    // These marks are anchored at the pixel press point and go into DragOverlay,
                    // which paints after the transform is restored, so they stay put while the
                    // view changes.
                    ポイントLikeフック描画(DragOverlay, (PointD)マウスDonw座標);
                    マイナスLikeフック描画(DragOverlay, (PointD)マウスDonw座標);
                    文字列描画(DragOverlay, (PointD)マウスDonw座標, "全体");
                    break;
                case TwinDragType.前倍率:
                    マイナスLikeフック描画(DragOverlay, (PointD)マウスDonw座標);
                    文字列描画(DragOverlay, (PointD)マウスDonw座標, "前倍率");
                    break;
                case TwinDragType.移動:
                    文字列描画(DragOverlay, (PointD)マウスDonw座標, "移動");
                    break;
            }
            PictureBox.Invalidate();
        }
        /// <summary>
        /// Outlines a square of side TwinDragマーク長さ whose bottom-right corner is the given point,
        /// with a thick pen.
        /// </summary>
        private void ポイントLikeフック描画(Valsano.Drawing.DrawDatas GRItems, Valsano.Drawing.PointD Imes)
        {
            // 座標 にマークを描画します。
            RectangleD rect = new RectangleD(new PointD(Imes.X - TwinDragマーク長さ, Imes.Y - TwinDragマーク長さ), Imes);
            var el = new PolyLineElement(new PolyLineD(rect));
            el.Pen = new Pen(Color.Orange, 3);
            GRItems.Write(el);
        }
        private void マイナスLikeフック描画(Valsano.Drawing.DrawDatas GRItems, Valsano.Drawing.PointD Imes)
        {
            // 座標 にマークを描画します。
            RectangleD rect = new RectangleD(new PointD(Imes.X - TwinDragマーク長さ, Imes.Y - TwinDragマーク長さ), Imes);
            // The same square shrunk by 20% of the mark length on each side and drawn with a thin
            // pen, nested inside the thick one when both are used.
            rect.Inflate(-TwinDragマーク長さ * 0.2, -TwinDragマーク長さ * 0.2);
            var el = new PolyLineElement(new PolyLineD(rect));
            el.Pen = new Pen(Color.Orange, 1);
            GRItems.Write(el);
        }
        private void プラスLikeフック描画(Valsano.Drawing.DrawDatas GRItems, Valsano.Drawing.PointD Imes)
        {
            // 座標 にマークを描画します。
            RectangleD rect = new RectangleD(new PointD(Imes.X - TwinDragマーク長さ, Imes.Y - TwinDragマーク長さ), Imes);
            // Draws an X across the mark square, using one pen for both diagonals.
            Pen ペイントエレメント = new Pen(Color.Orange, 1);
            GRItems.Write(ペイントエレメント, new LineD(rect.TopLeft, rect.BottomRight));
            GRItems.Write(ペイントエレメント, new LineD(rect.BottomLeft, rect.TopRight));
        }

        private void 文字列描画(Valsano.Drawing.DrawDatas GRItems, Valsano.Drawing.PointD Imes, string str)
        {
            // 座標 に文字列を描画します。
            System.Drawing.Font f = new System.Drawing.Font("MS UI Gothic", 12, FontStyle.Bold);
            StringFormat st = new StringFormat();
            st.Alignment = StringAlignment.Near;
            st.LineAlignment = StringAlignment.Near;
            GRItems.Write(str, f, Color.Orange, Imes, st);
        }
        #endregion TwinDrag

        #region models.倍率
        /// <summary>
        /// The setter only stores the limit. The current zoom stays as it is until the next
        /// SetUnitSize call clamps against it.
        /// </summary>
        public double MaxZoom
        {
            get { return mFlUserMagnificationMax; }
            set
            {
                mFlUserMagnificationMax = value;
            }
        }

        public double MinZoom
        {
            get { return mFlUserMagnificationMin; }
            set
            {
                mFlUserMagnificationMin = value;
            }
        }

        /// <summary>
        /// 	図面全体を表示するときに図面回りの余白に設定する割合（0～0.5）
        /// </summary>
        public double FitMarginRatio
        {
            get { return FitMargin割合; }
            set
            {
                // Assigning the current value is ignored. Other values outside the accepted range
                // throw, and accepted ones re-measure and refit the drawing.
                if (FitMargin割合 == value) return;

                if (MathEx.IsZeroSM(value) || MathEx.IsZeroOver(value - 0.5))
                    throw new System.Exception("余白が狭すぎるか広すぎます。 0～0.5の間で設定してください。");

                FitMargin割合 = value;
                Redraw(true);
            }
        }
        #endregion models.倍率
        #region models.ルーペ

        /// <summary>
        /// ルーペモードかどうか
        /// </summary>
        public bool IsLoupeMode
        {
            set
            {
                // Entering loupe mode subscribes the cursor refresh to OnZoom, and leaving
                // unsubscribes it. The early return keeps the handler from being added twice.
                if (IsLoupeModeFlag == value) return;

                if (value) OnZoom += Zoom時カーソル更新;
                else OnZoom -= Zoom時カーソル更新;

                IsLoupeModeFlag = value;
                カーソル変更(!value);
            }
            get { return IsLoupeModeFlag; }
        }

        /// <summary>
        /// 倍率変更時の、カーソル更新
        /// </summary>
        /// <param name="拡大したか"></param>
        private void Zoom時カーソル更新(bool 拡大したか)
        {
            カーソル更新();
        }

        /// <summary>
        /// カーソル表示更新
        /// </summary>
        private void カーソル更新()
        {
            if (IsLoupeModeFlag)
            {
                // At the top level only zooming out is possible, at level 0 or below only zooming
                // in, and anything between allows both. The cursor shows which.
                if (MaxZoomLevel <= unitSizeLimit)
                    PictureBox.Cursor = CursorsEx.Loope_Minus;
                else
                    if (unitSizeLimit <= 0)
                    PictureBox.Cursor = CursorsEx.Loope_Plus;
                else
                    PictureBox.Cursor = CursorsEx.Loope_PlusMinus;
            }
        }

        /// <summary>
        /// ルーペ時の、カーソル変更
        /// </summary>
        /// <param name="カーソルするか"></param>
        private void カーソル変更(bool カーソルするか)
        {
            // true restores the default control cursor and the picture cursor saved on entry.
            // false saves the current picture cursor before switching to a loupe cursor.
            if (カーソルするか == true)
            {
                Cursor = Cursors.Default;
                if (元カーソル != null)
                    PictureBox.Cursor = 元カーソル;
            }
            else
            {
                元カーソル = PictureBox.Cursor;
                カーソル更新();
            }
        }

        /// <summary>
        /// ルーペクリックメソッド
        /// </summary>
        /// <param name="e"></param>
        private void ルーペクリック(MouseEventArgs e)
        {
            // The click point is taken in drawing mm before zooming, so 倍率操作 can bring the same
            // spot to the centre afterwards.
            PointD p座標 = TranslatePointToMilliPoint(e.Location);
            if (e.Button == MouseButtons.Left)
            {
                倍率操作(true, p座標);
            }
            else if (e.Button == MouseButtons.Right)
            {
                倍率操作(false, p座標);
            }
        }

        /// <summary>
        /// 相対倍率操作
        /// </summary>
        /// <param name="拡大するか"></param>
        private void 倍率操作(bool 拡大するか, PointD Px)
        {
            // Steps the level by one within 0..MaxZoomLevel. OnZoom fires even when the level is
            // already at a limit, and the view recentres on the point only if the user zoom
            // actually changed.
            double C = unitSize;
            if (拡大するか == true)
            {
                if (MaxZoomLevel > unitSizeLimit)
                {
                    ZoomLevel += 1;
                }
            }
            else
            {
                if (unitSizeLimit > 0)
                {
                    ZoomLevel -= 1;
                }
            }
            if (OnZoom != null) OnZoom(拡大するか);
            {
                double n = unitSize;
                if (C != n) 中心移動(Px);
            }
        }

        /// <summary>
        /// 表示中心で、ユーザ倍率を変更します。
        /// </summary>
        public void ZoomCenter(int value)
        {
            // Uses the client centre in drawing mm as the anchor, so the part of the drawing in
            // the middle stays in the middle after the zoom change.
            int w = PictureBox.ClientSize.Width / 2;
            int h = PictureBox.ClientSize.Height / 2;
            PointD p = TranslatePointToMilliPoint(new Point(w, h));
            ZoomCenter(value, p);
        }

        /// <summary>
        /// Recentres only when the level change moved the zoom, since an unchanged level leaves
        /// unitSize as it was.
        /// </summary>
        private void ZoomCenter(int value, Valsano.Drawing.PointD p)
        {
            double C = unitSize;
            ZoomLevel = value;

            double n = unitSize;
            if (C != n) 中心移動(p);
        }
        /// <summary>
        /// 倍率の最大数
        /// </summary>
        public int MaxZoomLevel { get { return mIUserMagnificationCount; } }

        /// <summary>
        /// ユーザ倍率
        /// </summary>
        public int ZoomLevel
        {
            set
            {
                if (unitSizeLimit != value)
                {
                    // The previous view is cached only when the level really changes. The value is
                    // not range-checked, but the resulting zoom is clamped by SetUnitSize.
                    mビ前倍率キャッシュ = new 前倍率キャッシュ(new Point(hScrollBar.Value, vScrolBar.Value), unitSize);

                    unitSizeLimit = value;

                    // Above the middle level the zoom rises linearly to MaxZoom: level 15 gives 1
                    // + 2 * (5 / 10) = 2. At or below the middle it rises from MinZoom: level 5
                    // gives 0.2 + 0.08 * 5 = 0.6, and level 10 gives 1.
                    if (unitSizeLimit > MaxZoomLevel / 2)
                    {
                        double s = mFlUserMagnificationMax - 1;
                        int j1 = mIUserMagnificationCount / 2;
                        int j2 = unitSizeLimit - j1;

                        SetUnitSize(1 + s * ((double)j2 / (double)j1));
                    }
                    else
                    {
                        double p = ((1 - mFlUserMagnificationMin) / (MaxZoomLevel / 2.0));
                        SetUnitSize(mFlUserMagnificationMin + (p * unitSizeLimit));
                    }

                    Invalidate();
                    カーソル更新();
                }
            }
            get
            {
                return unitSizeLimit;
            }
        }
        #endregion models.ルーペ
    }
}
