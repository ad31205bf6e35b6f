/*
 * Extends the framework print preview with stepped zoom, a tracked current page, mouse-driven
 * scrolling and zooming, and its own handling of scrollbar thumb drags. Zoom state lives in two
 * places: base.Zoom holds the exact factor, while m_zoomOperator holds the nearest table level,
 * and the Zoom, AutoZoom and ZoomLevel setters keep them aligned. Page geometry comes from the
 * document's default paper size, the cached screen DPI, the zoom and an 8-pixel gap around each
 * page. The scroll offset is read and written by reflection on the base class's non-public
 * Position property. Mouse handlers pick their behaviour from MouseUIStyle: OldStyle zooms on
 * click, and any other style drags to scroll.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Valsano.Utils;
using Valsano.Win32;
using WarekiDates;

namespace Valsano.Controls
{
    /// <summary>
    /// PrintPreviewControlの機能拡張を行なうクラス
    /// </summary>
    /// <remarks>
    /// PrintPreviewControlを単純に継承して利用すると無限のloopが発生してしまう欠陥に対応している。
    /// デザイナで表示するように設定するには、このソースファイルをビルドして得られた「.dll」を「ツール」⇒「ツールボックスのアイテム選択」からインポートする。
    /// </remarks>
    public class PrintPreviewControlEx : PrintPreviewControl
    {
        public PrintPreviewControlEx()
        {
            InitializeComponent();
            // Seeds the step level from the base's initial Zoom; the operator must exist before
            // any zoom setter or cursor logic uses it.
            m_zoomOperator = new StepZoomLevels(this.Zoom);
            SetLoopeCursor();
        }

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 通常表示制御のパネル
        /// </summary>
        /// <remarks>
        /// 印刷イメージを表示する描画画面取得のためにパネルを用意
        /// </remarks>
        private Panel m_panel = new Panel();

        /// <summary>
        /// マウスUIスタイル
        /// </summary>
        private PrintPreviewMouseUIStyle m_MouseUIStyle = PrintPreviewMouseUIStyle.AcrobatModoki;

        /// <summary>
        /// 拡大縮小操作クラスオブジェクト
        /// </summary>
        private ZoomLevelBase m_zoomOperator;

        /// <summary>
        /// マウスUIスタイルを取得または設定する
        /// </summary>
        public PrintPreviewMouseUIStyle MouseUIStyle
        {
            get { return m_MouseUIStyle; }
            set { m_MouseUIStyle = value; }
        }

        /// <summary>
        /// 印刷文書を拡大/縮小します
        /// </summary>
        /// <remarks>
        /// この値を変更することで、プレビューの大きさが変更されます。
        /// 1未満の値を設定すると、印刷文書は縮小されます。
        /// 1以上の値を設定すると、印刷文書は拡大されます。
        /// 大きな値に設定すると、より多くのページを表示することができます。
        /// </remarks>
        public new double Zoom
        {
            get { return base.Zoom; }
            set
            {
                // The operator snaps to the nearest table level while base.Zoom keeps the exact
                // factor. After setting 0.6 the level is 4 (0.5) but Zoom reads 0.6, and the next
                // step in goes from level 4 to 0.75.
                m_zoomOperator.Zoom = value;
                base.Zoom = value;
                OnZoomChanged();
            }
        }

        /// <summary>
        /// 印刷文書をサイズに合わせて自動調整するかどうかを設定します
        /// </summary>
        /// <remarks>
        /// trueの時はZoomプロパティの値は無視
        /// </remarks>
        public new bool AutoZoom
        {
            get { return base.AutoZoom; }
            set
            {
                base.AutoZoom = value;
                // Resyncs the step level from the Zoom the base now reports.
                m_zoomOperator.Zoom = Zoom;
            }
        }

        /// <summary>
        /// ズームレベルの最大値を返す
        /// </summary>
        public int MaxZoomLevel
        {
            get { return m_zoomOperator.MaxZoomLevel; }
        }

        /// <summary>
        /// ズームレベルを設定または取得する
        /// </summary>
        public int ZoomLevel
        {
            get { return m_zoomOperator.ZoomLevel; }
            set
            {
                if (m_zoomOperator.ZoomLevel != value)
                {
                    // z1 and z2 are the factors before and after the level change. base.Zoom is
                    // set directly, so the level just chosen is not re-derived. Zoomx then keeps
                    // the page point at the control's centre at the centre.
                    double z1 = m_zoomOperator.Zoom;
                    m_zoomOperator.ZoomLevel = value;
                    base.Zoom = m_zoomOperator.Zoom;
                    double z2 = m_zoomOperator.Zoom;

                    //画面中央で拡大縮小
                    Point p = new Point(this.Width / 2, this.Height / 2); ;
                    Zoomx(p, z1, z2);

                    OnZoomChanged();
                }
            }
        }

        /// <summary>
        /// Zoomプロパティの値が変更されたら発生する
        /// </summary>
        public event EventHandler ZoomChanged;

        /// <summary>
        /// ZoomChangedイベントを発生
        /// </summary>
        private void OnZoomChanged()
        {
            EventHandler ev = ZoomChanged;
            if (ev != null)
            {
                ev(this, new EventArgs());
            }
        }

        /// <summary>
        /// ズームレベルを１段階縮小する
        /// </summary>
        public void MinusZoomLevel()
        {
            ZoomOperation(true);
        }

        /// <summary>
        /// ズームレベルを１段階拡大する
        /// </summary>
        public void PlusZoomLevel()
        {
            ZoomOperation(false);
        }

        /// <summary>
        /// ズームレベルを１段階縮小できるかどうか
        /// </summary>
        public bool CanMinusZoomLevel()
        {
            return !m_zoomOperator.IsAtMinLevel();
        }

        /// <summary>
        /// ズームレベルを１段階拡大できるかどうか
        /// </summary>
        public bool CanPlusZoomLevel()
        {
            return !m_zoomOperator.IsAtMaxLevel();
        }

        /// <summary>
        /// ページリストの幅を印刷用紙幅に合わせる
        /// </summary>
        public void AdjustWidth()
        {
            // Fits the page width into the control. The zoom is (control width, minus a scrollbar
            // when there are several columns, minus 16) divided by the page width in pixels at
            // zoom 1; paper sizes are in hundredths of an inch. For example, width 816, one column
            // and paper 850 at 96 dpi give (816 − 16) / 816 ≈ 0.98. With no document the paper
            // width is 0, the quotient is infinite or NaN, and the zoom is left unchanged.
            Point dpi = CalcDpi();
            int paneW;
            
            //パネルサイズを取得
            Size size = this.Size;
            paneW = size.Width;

            //複数列のとき、スクロールバーを差し引く
            if (this.Columns > 1)
            {
                paneW -= SystemInformation.VerticalScrollBarWidth;
            }
            //余白
            double zoom = (paneW - 16) / (PaperSize().Width * dpi.X / 100.0);
            if (zoom > 0 && !double.IsInfinity(zoom))
            {
                this.Zoom = zoom;
                ScrollPageOut(ScrollKind.BothXY);
            }
        }

        /// <summary>
        /// ページリストの幅を印刷用紙高さに合わせる
        /// </summary>
        public void AdjustHeight()
        {
            // Same calculation on the vertical axis, using the paper height and subtracting the
            // horizontal scrollbar height when Rows > 1.
            Point dpi = CalcDpi();
            int paneH;

            //パネルサイズを取得
            Size size = this.Size;
            paneH = size.Height;

            //複数行のとき、スクロールバーを差し引く
            if (Rows > 1)
            {
                paneH -= SystemInformation.HorizontalScrollBarHeight;
            }
            //余白
            double zoom = (paneH - 16) / (PaperSize().Height * dpi.Y / 100.0);
            if (zoom > 0 && !double.IsInfinity(zoom))
            {
                this.Zoom = zoom;
                ScrollPageOut(ScrollKind.BothXY);
            }
        }

        /// <summary>
        /// Zero-based index into the Rows × Columns grid of pages on screen, not into the
        /// document's pages.
        /// </summary>
        private int m_pageIndex;
        /// <summary>
        /// ページ位置を取得する
        /// </summary>
        public int CurrentPage
        {
            get { return m_pageIndex; }
            // Each assignment raises CurrentPageChanged, even for an unchanged value, and then
            // scrolls the page's top-left corner to the view's origin. Clicks use the other
            // SetPageIndex path, which does not scroll.
            set { SetPageIndex(value, true); }
        }
        /// <summary>
        /// ページ位置を取得する(表示用 : 0 → 1 基点)
        /// </summary>
        public int CurrentPageStart1
        {
            get { return m_pageIndex + 1; }
        }

        private void SetPageIndex(int pageIndex, bool adjustPageScroll)
        {
            m_pageIndex = pageIndex;
            OnCurrentPageChanged();
            if (adjustPageScroll)
            {
                ScrollPageOut(ScrollKind.BothXY);
            }
        }

        /// <summary>
        /// ページ位置が変更されたら発生する
        /// </summary>
        public event EventHandler CurrentPageChanged;
        private void OnCurrentPageChanged()
        {
            EventHandler ev = CurrentPageChanged;
            if (ev != null)
            {
                ev(this, new EventArgs());
            }
        }

        /// <summary>
        /// 現在のページを前に戻す
        /// </summary>
        public void TurnPageToPrevious()
        {
            // There is no range check here. CanTurnPageToPrevious and CanTurnPageToNext give the
            // bounds callers are expected to test first.
            SetPageIndex(m_pageIndex - 1, true);
        }

        /// <summary>
        /// 現在のページを次に進める
        /// </summary>
        public void TurnPageToNext()
        {
            SetPageIndex(m_pageIndex + 1, true);
        }
        /// <summary>
        /// 戻るボタンの有効状態を計算
        /// </summary>
        public bool CanTurnPageToPrevious()
        {
            return m_pageIndex > 0;
        }
        /// <summary>
        /// 進むボタンの有効状態を計算
        /// </summary>
        public bool CanTurnPageToNext()
        {
            return (m_pageIndex < this.MaxPageIndex());
        }
        private int MaxPageIndex()
        {
            // Counts the grid cells on screen: with 2 rows and 3 columns the last index is 5.
            return (Rows * Columns) - 1;
        }

        /// <summary>
        /// 印刷画像の指定位置を表示画面に映す
        /// </summary>
        private void ScrollPageOut(ScrollKind kind)
        {
            // Pages are laid out row by row with an 8-pixel gap. Index 4 with 3 columns sits at
            // column 1, row 1, which is one page plus gap to the right and one down.
            Size pageSizeWithSpace = PrintPreviewSize(Zoom) + new Size(8, 8);
            Point pagePosition = new Point(
                (m_pageIndex % Columns) * pageSizeWithSpace.Width,
                (m_pageIndex / Columns) * pageSizeWithSpace.Height);
            ScrollPageOut(pagePosition, kind);
        }

        /// <summary>
        /// マウスダウンハンドラ
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            //キーボードでのスクロールを可能にする
            if (this.CanFocus)
            {
                this.Focus();
            }

            Point p;
            bool zoomout;
            switch (MouseUIStyle)
            {
                case PrintPreviewMouseUIStyle.OldStyle:
                    if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
                    {
                        p = new Point(e.X, e.Y);
                        // In OldStyle the left button zooms in and the right zooms out around the
                        // clicked point, after the clicked page becomes current.
                        zoomout = (e.Button == MouseButtons.Right);
                        SetPageIndex(new Point(e.X, e.Y));
                        ZoomAtPoint(p, zoomout);
                    }
                    else
                    {
                        base.OnMouseDown(e);
                    }
                    break;
                default:
                    //左ボタン
                    if (e.Button == MouseButtons.Left)
                    {
                        SetPageIndex(new Point(e.X, e.Y));
                        // Records where the drag started; OnMouseMove then scrolls relative to
                        // this point while the left button stays down.
                        MouseMove_Begin(new Point(e.X, e.Y));
                    }
                    else
                    {
                        base.OnMouseDown(e);
                    }
                    break;
            }
            //カーソルを設定
            SetLoopeCursor();
            this.Invalidate(); //再描画
        }

        /// <summary>
        /// 移動ハンドラ
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            switch (MouseUIStyle)
            {
                case PrintPreviewMouseUIStyle.OldStyle:
                    break;
                default:
                    // Only left-button moves drag; OldStyle ignores movement apart from the cursor
                    // update.
                    if (e.Button == MouseButtons.Left)
                    {
                        MouseMove_Change(new Point(e.X, e.Y));
                    }
                    break;
            }
            //カーソルを設定
            SetLoopeCursor();
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Refreshes the cursor, so the gripping hand shown during a drag returns to the open hand
        /// once the button is released.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            //カーソルを設定
            SetLoopeCursor();
        }

        /// <summary>
        /// マウスホイールハンドラ
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Modifier keys must match exactly. Shift alone scrolls a page horizontally, and
            // Control alone zooms at the pointer, where negative delta (wheel toward the user)
            // zooms out. Any other combination, including none, scrolls a page vertically. The
            // base handler still runs afterwards.
            if (ModifierKeys == Keys.Shift)
            {
                if (e.Delta < 0)
                {
                    User32DLL.SendMessage(this.Handle, (uint)WindowsMessage.WM_HSCROLL, (int)ScrollBarCommands.SB_PAGEDOWN, 0);
                }
                else
                {
                    User32DLL.SendMessage(this.Handle, (uint)WindowsMessage.WM_HSCROLL, (int)ScrollBarCommands.SB_PAGEUP, 0);
                }
            }
            else if (ModifierKeys == Keys.Control)
            {
                Point p = new Point(e.X, e.Y);
                ZoomAtPoint(p, e.Delta < 0);
            }
            else
            {
                if (e.Delta < 0)
                {
                    User32DLL.SendMessage(this.Handle, (uint)WindowsMessage.WM_VSCROLL, (int)ScrollBarCommands.SB_PAGEDOWN, 0);
                }
                else
                {
                    User32DLL.SendMessage(this.Handle, (uint)WindowsMessage.WM_VSCROLL, (int)ScrollBarCommands.SB_PAGEUP, 0);
                }
            }
            base.OnMouseWheel(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            switch (MouseUIStyle)
            {
                case PrintPreviewMouseUIStyle.OldStyle:
                    base.OnMouseDoubleClick(e);
                    break;
                default:
                    base.OnMouseDoubleClick(e);
                    break;
            }
        }

        /// <summary>
        /// スクロールバーのドラッグハンドリング処理
        /// </summary>
        /// <remarks>
        /// 基底にすると無限ループが発生するのでwinmsgで制御を行なう。
        /// </remarks>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == (int)WindowsMessage.WM_HSCROLL || m.Msg == (int)WindowsMessage.WM_VSCROLL)
            {
                // Thumb drags are handled here instead of by the base: the track position of each
                // bar is read with SIF_TRACKPOS and applied through ScrollPosition. A bar whose
                // GetScrollInfo call fails keeps its current coordinate. All other scroll messages
                // pass to the base.
                if (MathEx.LOWORD(m.WParam) == (int)ScrollBarCommands.SB_THUMBTRACK
                    || MathEx.LOWORD(m.WParam) == (int)ScrollBarCommands.SB_THUMBPOSITION)
                {
                    // One SCROLLINFO is reused for both bars; each successful call overwrites
                    // nTrackPos before it is read.
                    User32DLL.SCROLLINFO scrollInfo = new User32DLL.SCROLLINFO();
                    scrollInfo.fMask = SIF_TRACKPOS;
                    Point p = ScrollPosition;
                    if (User32DLL.GetScrollInfo(new HandleRef(this, this.Handle), (int)ScrollBarType.SB_HORZ, scrollInfo))
                    {
                        p.X = scrollInfo.nTrackPos;
                    }
                    if (User32DLL.GetScrollInfo(new HandleRef(this, this.Handle), (int)ScrollBarType.SB_VERT, scrollInfo))
                    {
                        p.Y = scrollInfo.nTrackPos;
                    }

                    //スクロール位置を変更
                    ScrollCurrentPagePositionTo(p);
                }
                else
                {
                    base.WndProc(ref m);
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// クリックしたページを現在のページに設定
        /// </summary>
        private void SetPageIndex(Point p)
        {
            // Clicks outside the rectangle of all pages leave the current page unchanged; a click
            // inside makes that page current without scrolling.
            Point posInParent = GetPositionInParentControl(p);
            if (IsInsideOfPagesRect(posInParent))
            {
                SetPageIndex(GetPageIndex(posInParent), false);
            }
        }

        private int GetPageIndex(Point posInParent)
        {
            Size pageSizeWithSpace = PrintPreviewSize(Zoom);
            // Integer division by page plus gap finds the cell, clamped to the last row and
            // column. For example, with 100×140 pages in 2 columns, point (230, 50) gives 230/108
            // = 2, clamped to 1, and 50/148 = 0, so the index is 1.
            return Math.Min(posInParent.X / (pageSizeWithSpace.Width + 8), Columns - 1)
                + Math.Min(posInParent.Y / (pageSizeWithSpace.Height + 8), Rows - 1) * Columns;
        }

        #region "地味な計算とか"

        /// <summary>
        /// 全ページ分の矩形の中に点が入っているか
        /// </summary>
        private bool IsInsideOfPagesRect(Point parentPos)
        {
            // The rectangle starts at the origin and spans all pages plus gaps, so it uses the
            // same coordinates that GetPositionInParentControl returns.
            Rectangle pagesRectangle = new Rectangle(new Point(0, 0), this.PageSizeWithMargin(Zoom));
            return pagesRectangle.Contains(parentPos);
        }

        private Point GetPositionInParentControl(Point mousePos)
        {
            Point posInParent;
            posInParent = new Point();

            Size pagesSize = this.PageSizeWithMargin(Zoom);
            Point delta = ScrollPosition;
            // When the pages are narrower than the control they are centred and do not scroll, so
            // half the spare width is subtracted. For example, a control 500 wide with pages 300
            // wide turns mouse X 150 into 150 − 100 = 50. Otherwise the scroll offset is added.
            // The vertical axis follows the same rule.
            if (pagesSize.Width < this.Width)
            {
                posInParent.X = mousePos.X - (this.Width - pagesSize.Width) / 2;
            }
            else
            {
                posInParent.X = delta.X + mousePos.X;
            }

            if (pagesSize.Height < this.Height)
            {
                posInParent.Y = mousePos.Y - (this.Height - pagesSize.Height) / 2;
            }
            else
            {
                posInParent.Y = delta.Y + mousePos.Y;
            }
            return posInParent;
        }

        #endregion


        private Point m_DragStartMousePositionInParent;
        private Point m_DragStartScrollPosition;

        private void MouseMove_Begin(Point p)
        {
            m_DragStartMousePositionInParent = p;
            m_DragStartScrollPosition = ScrollPosition;
        }

        private void MouseMove_Change(Point p)
        {
            // The new scroll position is the start scroll plus (start mouse − current mouse),
            // clamped at 0, so the content follows the pointer. For example, start scroll (0, 200)
            // and a drag from (100, 100) to (100, 60) give (0, 240).
            Point b = m_DragStartScrollPosition + (Size)(m_DragStartMousePositionInParent - (Size)p);
            b = new Point(Math.Max(0, b.X), Math.Max(0, b.Y));
            ScrollCurrentPagePositionTo(b);
        }

        private void ZoomOperation(bool zoomOut)
        {
            // TryStep has already moved the level, so Zoom is read back from the operator. At
            // either end of the range nothing changes.
            if (m_zoomOperator.TryStep(zoomOut))
            {
                this.Zoom = m_zoomOperator.Zoom;
            }
        }

        private void ZoomAtPoint(Point p, bool zoomOut)
        {
            // z1 is the factor for the new level, while this.Zoom still holds the old one. z2 must
            // therefore be read before this.Zoom is assigned. The scroll position is recomputed
            // around p only when the pages at z1 overflow the control; otherwise they fit and no
            // scrolling is needed.
            if (m_zoomOperator.TryStep(zoomOut))
            {
                double z1 = m_zoomOperator.Zoom;
                Size a2 = this.PageSizeWithMargin(z1);
                if (a2.Height > this.Height || a2.Width > this.Width)
                {
                    double z2 = this.Zoom;
                    this.Zoom = z1;
                    Zoomx(p, z2, this.Zoom);
                }
                else
                {
                    this.Zoom = z1;
                }
            }
        }

        /// <summary>
        /// 画面表示位置を指定位置・指定倍率に変更する
        /// </summary>
        /// <param name="p">変更前倍率を見たときのマウス座標</param>
        /// <param name="z1">変更前倍率</param>
        /// <param name="z2">変更後倍率</param>
        private void Zoomx(Point p, double z1, double z2)
        {
            //① p は表示位置からのオフセットなので原寸を表示した時の座標に直す
            Point p2 = ScrollPosition + (Size)p;

            //② 差分込みで、拡大縮小後のポインタ位置を算出
            Point p3 = new Point((int)((double)p2.X / z1 * z2),
                (int)((double)p2.Y / z1 * z2));

            //③ 変更後のポインタ位置から、指定位置が画面中央になるような表示座標を算出
            Point p4 = new Point(Math.Max(0, p3.X - this.Width / 2),
                Math.Max(0, p3.Y - this.Height / 2));

            // Traced: scroll (100, 50), p (200, 150), z1 1, z2 2 and a 400×300 control give p2
            // (300, 200), p3 (600, 400) and p4 (400, 250). The spot under the pointer lands at the
            // centre of the view, and negative results are clamped to 0.
            ScrollCurrentPagePositionTo(p4);
        }

        private Cursor GetLoopeCursor()
        {
            // At the top level only zooming out remains, and at the bottom only zooming in, so the
            // cursor shows which clicks still have an effect.
            if (m_zoomOperator.IsAtMaxLevel())
            {
                return CursorsEx.Loope_Minus;
            }
            else if (m_zoomOperator.IsAtMinLevel())
            {
                return CursorsEx.Loope_Plus;
            }
            else
            {
                return CursorsEx.Loope_PlusMinus;
            }
        }

        private void SetLoopeCursor()
        {
            switch (MouseUIStyle)
            {
                case PrintPreviewMouseUIStyle.OldStyle:
                    this.Cursor = GetLoopeCursor();
                    break;
                default:
                    this.Cursor = GetPlierCursor();
                    break;
            }
        }

        private Cursor GetPlierCursor()
        {
            // Control.MouseButtons reads the live button state, so the gripping hand appears only
            // while the left button is down.
            if (Control.MouseButtons == MouseButtons.Left)
            {
                return CursorsEx.Hand_Hold;
            }
            else
            {
                return CursorsEx.Hand;
            }
        }

        #region "地味な計算とか"
        /// <summary>
        /// 用紙の幅と高さを取得
        /// </summary>
        private Size PaperSize()
        {
            // PaperSize dimensions are in hundredths of an inch, and landscape swaps them. With no
            // document the size is empty, so the page sizes derived from it are zero.
            if (this.Document != null)
            {
                Size size = new Size(
                    this.Document.DefaultPageSettings.PaperSize.Width,
                    this.Document.DefaultPageSettings.PaperSize.Height);
                if (this.Document.DefaultPageSettings.Landscape)
                {
                    return new Size(size.Height, size.Width); //幅、高さを逆にする
                }
                else
                {
                    return size;
                }
            }
            else
            {
                return new Size(0, 0);
            }
        }

        /// <summary>
        /// 印刷文書の幅と高さを取得
        /// </summary>
        /// <param name="zoom">倍率(1倍を100とする)</param>
        private Size PrintPreviewSize(double zoom)
        {
            Point dpi = this.CalcDpi();
            Size size = this.PaperSize();
            // Hundredths of an inch × DPI / 100 × zoom gives pixels: 850 at 96 dpi and zoom 1.5 is
            // 1224.
            size.Width = (int)Math.Round(size.Width * zoom * dpi.X / 100.0);
            size.Height = (int)Math.Round(size.Height * zoom * dpi.Y / 100.0);
            return size;
        }

        /// <summary>
        /// 全ページ分の印刷文書の幅と高さに余白分を加算した値を取得
        /// </summary>
        /// <param name="zoom">倍率(1倍を100とする)</param>
        private Size PageSizeWithMargin(double zoom)
        {
            Size size = this.PrintPreviewSize(zoom);
            // Each page gets 8 pixels after it, plus one leading 8-pixel margin. Two columns of
            // 794-pixel pages give (794 + 8) × 2 + 8 = 1612.
            size = new Size(
                (size.Width + 8) * Columns + 8,
                (size.Height + 8) * Rows + 8);
            return size;
        }

        private Point? m_dpi;
        /// <summary>
        /// 画面表示解像度を返す
        /// </summary>
        private Point CalcDpi()
        {
            // Measured once through CreateGraphics, which creates the window handle if it does not
            // exist yet, and cached for later calls.
            if (!m_dpi.HasValue)
            {
                using (var g = CreateGraphics())
                {
                    m_dpi = new Point((int)g.DpiX, (int)g.DpiY);
                }
            }
            return m_dpi.Value;
        }
        #endregion

        /// <summary>
        /// スクロール位置を用紙端にあわせる
        /// </summary>
        /// <param name="initPos">初期表示位置(先頭ページ表示位置)に戻したかどうか</param>
        public void ScrollAdjustPaperSize(out bool initPos)
        {
            Point p = ScrollPosition;
            Size size = PageSizeWithMargin(Zoom);

            // A scroll offset beyond the total page area leaves nothing in view. Setting
            // CurrentPage = 0 then raises the change event and scrolls back to the first page.
            // Otherwise the page under the view's centre becomes current without scrolling.
            initPos = (p.X > size.Width || p.Y > size.Height);
            if (initPos)
            {
                //初期位置にリセット
                CurrentPage = 0;
            }
            else
            {
                //中央に該当するページへ戻す
                Point center = p;
                center.Offset(this.Width / 2, this.Height / 2);
                SetPageIndex(GetPageIndex(center), false);
            }
        }

        private void ScrollCurrentPagePositionTo(Point offsetPagePosition)
        {
            //縦方向と横方向の移動
            ScrollPageOut(offsetPagePosition, ScrollKind.BothXY);
        }

        /// <summary>
        /// ページを表示する領域を指定した位置に移動する
        /// </summary>
        /// <param name="distancePoint">移動後表示位置</param>
        private void ScrollPageOut(Point distancePoint, ScrollKind kind)
        {
            //画面を再描画
            //何故か縦方向にスクロール時キャレットレイヤが残ってしまう不具合を解消する為に
            //再描画処理を加える 
            Graphics g = m_panel.CreateGraphics();
            Rectangle rectange = new Rectangle(0, 0, 0, 0);
            PaintEventArgs pe = new PaintEventArgs(g, rectange);
            base.OnPaint(pe);
            g.Dispose();

            //スクロールチェック
            Point p = ScrollPosition;
            // OnlyX keeps the current Y and OnlyY keeps the current X. Every caller in this class
            // passes BothXY, so both coordinates are applied.
            switch (kind)
            {
                case ScrollKind.OnlyX:
                    distancePoint.Y = p.Y;
                    break;
                case ScrollKind.OnlyY:
                    distancePoint.X = p.X;
                    break;
                default:
                    break;
            }
            ScrollPosition = distancePoint;
        }

        private enum ScrollKind
        {
            OnlyX,
            OnlyY,
            BothXY
        }

        private Point ScrollPosition
        {
            get
            {
                // Position is a non-public instance property of the framework PrintPreviewControl
                // that this class uses as the scroll offset. Every scroll read and write here goes
                // through this reflection call, and InvokeMember throws MissingMethodException if
                // the member is absent.
                return (Point)typeof(PrintPreviewControl).InvokeMember("Position",
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.GetProperty |
                System.Reflection.BindingFlags.NonPublic, null, this, null);
            }
            set
            {
                typeof(PrintPreviewControl).InvokeMember("Position",
                    System.Reflection.BindingFlags.Instance |
                    System.Reflection.BindingFlags.SetProperty |
                    System.Reflection.BindingFlags.NonPublic,
                    null, this, new object[] { value });
            }
        }

        /// <summary>
        /// 使用しているリソースに後処理を行ないます
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。コード エディタでこのメソッドの内容を
        /// 変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
        }

        #endregion

        /// <summary>
        /// WindowsMessage定数テーブル
        /// </summary>
        enum WindowsMessage : uint
        {
            WM_HSCROLL = (uint)0x0114//, HORIZONTAL SCROLL BAR MESSAGE
        , WM_VSCROLL = (uint)0x0115//, VERTICAL SCROLL BAR MESSAGE
        }

        /// <summary>
        /// Horizontal and vertical command names share numeric codes; SB_LINELEFT and SB_LINEUP are
        /// both 0. Which one is meant depends on whether the message is WM_HSCROLL or WM_VSCROLL.
        /// </summary>
        private enum ScrollBarCommands : int
        {
            SB_LINELEFT = 0
        , SB_LINERIGHT = 1
        , SB_PAGELEFT = 2
        , SB_PAGERIGHT = 3
        , SB_LEFT = 6
        , SB_RIGHT = 7
        , SB_LINEUP = 0
        , SB_LINEDOWN = 1
        , SB_PAGEUP = 2
        , SB_PAGEDOWN = 3
        , SB_TOP = 6
        , SB_BOTTOM = 7
        , SB_THUMBTRACK = 5
        , SB_ENDSCROLL = 8
        , SB_THUMBPOSITION = 4
        }

        private enum ScrollBarType : int
        {
            SB_HORZ = 0
        , SB_VERT = 1
        }

        /// <summary>
        /// Asks GetScrollInfo to fill nTrackPos, the thumb position during a drag.
        /// </summary>
        private const int SIF_TRACKPOS = 0x0010;
    }
}
