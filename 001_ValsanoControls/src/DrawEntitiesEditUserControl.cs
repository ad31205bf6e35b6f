/*
 * Shows the application's drawing data in millimetre coordinates. The user can select elements
 * with the mouse or the arrow keys and drag resize handles with snapping. Each mouse handler
 * converts the pixel point to millimetres through the cached DPI and the scroll origin, does its
 * own work, then raises the matching Picture* event. Every selection path goes through
 * SetSelection, which feeds the editor layers, the cell navigator and EntitySelectChanged. A
 * finished resize only reports scale factors through EntityResized, then reloads the data through
 * UpdateDrawDatas.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using App.CellNavigation;
using Valsano.Controls.DrawEntities;
using Valsano.Drawing;
using Valsano.Drawing.DrawElement;

namespace Valsano.Controls
{
	/// <summary>
	/// 図面構成要素の編集キャンバス。座標はミリメートルで、アプリケーションの描画データの上に
	/// 選択・仮表示・矩形選択・吸着・移動枠・リサイズハンドルの層 (DrawEntitiesEditor) を重ねて描きます
	/// </summary>
	public class DrawEntitiesEditUserControl : UserControl, IDrawEntitiesPreview
	{
		#region フィールド
		/// <summary>
		/// 吸着・ハンドルをつかむ距離 [ピクセル]
		/// </summary>
		private const int 吸着距離Pixel = 8;

		private readonly DrawEntitiesEditor editor;
		private readonly CellNavigator cellNavigator = new CellNavigator();
		private readonly Entities吸着点Helper 吸着点Helper = new Entities吸着点Helper();
		/// <summary>
		/// The selection in the order it was made; it starts empty rather than null, so comparisons
		/// and Array.IndexOf always have an array.
		/// </summary>
		private IDrawElement[] selectedItems = new IDrawElement[0];
		private IDrawElement activeItem;
		/// <summary>
		/// The fixed end of a Shift range; a plain click or a plain arrow move sets it, and Shift
		/// extensions keep it.
		/// </summary>
		private IDrawElement rangeAnchor;
		private bool isRectSelecting;
		private PointD rectSelectStart;
		/// <summary>
		/// Non-null only between a mouse down on a handle and the matching mouse up; OnMouseMove
		/// uses it to tell a resize drag from hovering.
		/// </summary>
		private ControlPointElement resizeHandle;
		private RectangleD resizeRect;
		private SizeF dpi = SizeF.Empty;
		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DrawEntitiesEditUserControl()
		{
			this.DoubleBuffered = true;
			this.AutoScroll = true;
			this.BackColor = Color.White;
			this.editor = new DrawEntitiesEditor(this);
			this.吸着点Helper.SetSnapDrawTarget(this.editor);
		}

		#region IDrawEntitiesPreview メンバ
		/// <summary>
		/// 読み取り専用 (選択・リサイズをしない)
		/// </summary>
		public bool ReadOnly { get; set; }

		public event DrawEntitiesMouseEventHandler PictureMouseDown;
		public event DrawEntitiesMouseEventHandler PictureMouseMove;
		public event DrawEntitiesMouseEventHandler PictureMouseWheel;
		public event DrawEntitiesMouseEventHandler PictureMouseUp;
		public event DrawEntitiesMouseEventHandler PictureMouseDoubleClick;
		#endregion

		/// <summary>
		/// 選択が変わった
		/// </summary>
		public event EntitySelectChangedEventHandler EntitySelectChanged;

		/// <summary>
		/// リサイズハンドルで大きさが変えられた (要素を変えるのは受け取る側)
		/// </summary>
		public event EntityResizedEventHandler EntityResized;

		#region 公開メソッド
		/// <summary>
		/// アプリケーションの描画データを追加します (セル移動の対象も読み直します)
		/// </summary>
		public void AddDrawDatas(DrawDatas_WithLinkDraw datas)
		{
			this.editor.AppDatas.Add(datas);
			this.UpdateDrawDatas();
		}

		/// <summary>
		/// スクロールの原点 (表示の左上) [mm]
		/// </summary>
		public PointD GetScrollOriginMillimeter()
		{
			SizeF d = this.Dpi;
			// AutoScrollPosition is zero or negative once scrolled, so it is negated; at 96 DPI a
			// position of (−96, −192) gives an origin of (25.4, 50.8) mm.
			return new PointD(-this.AutoScrollPosition.X * 25.4 / d.Width, -this.AutoScrollPosition.Y * 25.4 / d.Height);
		}

		/// <summary>
		/// 図面の矩形 [mm] の範囲を再描画します (線の太さの分だけ広げます)
		/// </summary>
		public void InvalidateCell(RectangleD rect)
		{
			Point tl = this.MillimeterToPixel(rect.TopLeft, true);
			Point br = this.MillimeterToPixel(rect.BottomRight, true);
			// FromLTRB excludes the right and bottom edges, so 1 is added to keep the pixel under
			// the bottom-right corner inside.
			Rectangle r = Rectangle.FromLTRB(tl.X, tl.Y, br.X + 1, br.Y + 1);
			r.Inflate(3, 3);
			this.Invalidate(r);
		}
		#endregion

		#region 描画
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			PointD origin = this.GetScrollOriginMillimeter();
			SizeF d = this.Dpi;
			RectangleD visible = new RectangleD(origin.X, origin.Y, this.ClientSize.Width * 25.4 / d.Width, this.ClientSize.Height * 25.4 / d.Height);
			this.editor.DrawEditLayers(e.Graphics, visible);
		}

		protected override void OnScroll(ScrollEventArgs se)
		{
			base.OnScroll(se);
			this.Invalidate();
		}
		#endregion

		#region マウス
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Takes focus so that the arrow keys that follow reach OnKeyDown.
			this.Focus();
			PointD pt = this.PixelToMillimeter(e.Location);
			if (e.Button == MouseButtons.Left && !this.ReadOnly)
			{
				double tolerance = this.吸着距離Millimeter;
				double distance;
				// Resize handles are checked before elements, so a handle lying over an element
				// wins; it must be closer than the snap distance, which is 8 px (about 2.12 mm at
				// 96 DPI).
				this.resizeHandle = this.editor.ResizeDrawDatas.FindNearestElement(pt, out distance) as ControlPointElement;
				if (this.resizeHandle != null && distance < tolerance)
				{
					this.BeginResize();
				}
				else
				{
					this.resizeHandle = null;
					IDrawElement hit = this.FindElementAt(pt);
					if (hit == null)
					{
						this.isRectSelecting = true;
						this.rectSelectStart = pt;
						this.editor.ShowRectSelect(pt, pt);
					}
					else if ((ModifierKeys & Keys.Shift) == Keys.Shift && this.rangeAnchor != null)
					{
						this.SelectRange(hit);
					}
					else
					{
						this.rangeAnchor = hit;
						this.SetSelection(new[] { hit });
					}
				}
			}
			RaiseMouse(PictureMouseDown, e, pt);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			PointD pt = this.PixelToMillimeter(e.Location);
			if (this.isRectSelecting)
			{
				this.editor.UpdateRectSelect(pt);
			}
			else if (this.resizeHandle != null)
			{
				this.UpdateResize(pt);
			}
			else if (e.Button == MouseButtons.None)
			{
				// カーソルの下の要素を仮表示する
				IDrawElement hit = this.FindElementAt(pt);
				// The previous hover mark is cleared on every move; only an element that is not
				// already selected gets a temporary mark.
				this.editor.ClearTempDatas();
				if (hit != null && Array.IndexOf(this.selectedItems, hit) < 0)
				{
					this.editor.ShowTempLink(hit);
				}
			}
			RaiseMouse(PictureMouseMove, e, pt);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			PointD pt = this.PixelToMillimeter(e.Location);
			if (this.isRectSelecting)
			{
				this.isRectSelecting = false;
				RectangleD rect = new RectangleD(this.rectSelectStart, pt);
				this.editor.ClearRectSelect();
				// 右から左へ囲んだときは交差選択
				bool isIntersect = pt.X < this.rectSelectStart.X;
				// Dragging from x = 40 back to x = 10 makes isIntersect true, and an equal x
				// counts as left to right; the result replaces the selection, so an empty area
				// clears it.
				this.SetSelection(this.editor.AppDatas.EnumerateElementsInRectangle(rect, isIntersect).ToArray());
			}
			else if (this.resizeHandle != null)
			{
				this.EndResize();
			}
			RaiseMouse(PictureMouseUp, e, pt);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			RaiseMouse(PictureMouseWheel, e, this.PixelToMillimeter(e.Location));
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			RaiseMouse(PictureMouseDoubleClick, e, this.PixelToMillimeter(e.Location));
		}

		private void RaiseMouse(DrawEntitiesMouseEventHandler handler, MouseEventArgs e, PointD pt)
		{
			if (handler != null)
			{
				handler(this, new DrawEnitiesMouseEventArgs(e.Button, e.Clicks, e.Delta, pt));
			}
		}
		#endregion

		#region リサイズ
		private void BeginResize()
		{
			IDrawElement target = (IDrawElement)this.resizeHandle.Tag;
			this.resizeRect = target.GetRectangle();
			// 他の要素の端点と角に吸着する
			this.吸着点Helper.ClearPoints();
			// The target itself is left out so the drag never snaps to its own points;
			// BaseNodeDrawElement items are left out too.
			this.吸着点Helper.AddPositionTipPoint(this.editor.AppDatas.ListUpAllElement().Where(q => q != target && !(q is BaseNodeDrawElement)));
		}

		private void UpdateResize(PointD pt)
		{
			this.吸着点Helper.Clear吸着描画データ();
			PointD dst;
			double tolerance = this.吸着距離Millimeter;
			// A Point or XandY snap moves pt to dst on both axes; an X or Y snap takes only that
			// coordinate and draws a guide line reaching 1000 mm each way. With no snap, pt stays
			// as it is.
			switch (this.吸着点Helper.FindNearPoint(pt, tolerance, out dst))
			{
				case Entities吸着Result.Point:
					pt = dst;
					this.吸着点Helper.Add吸着点描画データ(dst);
					break;
				case Entities吸着Result.X:
					pt = new PointD(dst.X, pt.Y);
					this.吸着点Helper.Add吸着線描画データ(new LineD(new PointD(dst.X, pt.Y - 1000), new PointD(dst.X, pt.Y + 1000)));
					break;
				case Entities吸着Result.Y:
					pt = new PointD(pt.X, dst.Y);
					this.吸着点Helper.Add吸着線描画データ(new LineD(new PointD(pt.X - 1000, dst.Y), new PointD(pt.X + 1000, dst.Y)));
					break;
				case Entities吸着Result.XandY:
					pt = dst;
					this.吸着点Helper.Add吸着点描画データ(dst);
					break;
			}
			this.editor.ClearResize中データ();
			this.resizeRect = this.GetResizedRectangle(pt);
			this.editor.Resize中DrawDatas.Write(new Pen(Color.Orange, 0.2f), this.resizeRect);
			this.InvalidateCell(this.resizeRect);
		}

		private void EndResize()
		{
			IDrawElement target = (IDrawElement)this.resizeHandle.Tag;
			RectangleD before = target.GetRectangle();
			// The handle type is read before resizeHandle is cleared, because clearing it ends the
			// drag for OnMouseMove.
			制御点Type type = this.resizeHandle.Type;
			this.resizeHandle = null;
			this.吸着点Helper.Clear吸着描画データ();
			this.editor.ClearResize中データ();
			PointD basePoint = GetBasePoint(before, type);
			DrawEntitiesResizeInfo info = new DrawEntitiesResizeInfo();
			info.Group = new List<IDrawElement> { target };
			info.BasePoint = basePoint;
			info.Type = type;
			// Each scale factor is the new size over the old one: a width going from 20 to 30 mm
			// gives 1.5; a zero width or height gives 1 instead of a division by zero.
			info.Zoom = new PointD(
				before.Width == 0 ? 1 : this.resizeRect.Width / before.Width,
				before.Height == 0 ? 1 : this.resizeRect.Height / before.Height);
			if (EntityResized != null)
			{
				// Only the event reports the resize; the element keeps its rectangle until a
				// handler changes it.
				EntityResized(this, new[] { info });
			}
			this.UpdateDrawDatas();
		}

		/// <summary>
		/// つかんだハンドルの反対側 (大きさを変えても動かない点)
		/// </summary>
		private static PointD GetBasePoint(RectangleD r, 制御点Type type)
		{
			switch (type)
			{
				// A side handle keeps the middle of the opposite side fixed; a corner handle keeps
				// the opposite corner fixed.
				case 制御点Type.左: return new PointD(r.Right, r.Center.Y);
				case 制御点Type.右: return new PointD(r.Left, r.Center.Y);
				case 制御点Type.上: return new PointD(r.Center.X, r.Bottom);
				case 制御点Type.下: return new PointD(r.Center.X, r.Top);
				case 制御点Type.左上: return r.BottomRight;
				case 制御点Type.右上: return r.BottomLeft;
				case 制御点Type.右下: return r.TopLeft;
				default: return r.TopRight;
			}
		}

		private RectangleD GetResizedRectangle(PointD pt)
		{
			// Starts from the element's unchanged rectangle each time, not from resizeRect, so
			// only the dragged sides follow pt: with 左 on a rectangle from x = 10 to 30, pt.X = 5
			// gives 5 to 30.
			RectangleD r = ((IDrawElement)this.resizeHandle.Tag).GetRectangle();
			double l = r.Left, t = r.Top, rt = r.Right, b = r.Bottom;
			switch (this.resizeHandle.Type)
			{
				case 制御点Type.左: l = pt.X; break;
				case 制御点Type.右: rt = pt.X; break;
				case 制御点Type.上: t = pt.Y; break;
				case 制御点Type.下: b = pt.Y; break;
				case 制御点Type.左上: l = pt.X; t = pt.Y; break;
				case 制御点Type.右上: rt = pt.X; t = pt.Y; break;
				case 制御点Type.右下: rt = pt.X; b = pt.Y; break;
				case 制御点Type.左下: l = pt.X; b = pt.Y; break;
			}
			return new RectangleD(new PointD(l, t), new PointD(rt, b));
		}
		#endregion

		#region キー (セル移動)
		protected override bool IsInputKey(Keys keyData)
		{
			// Arrow keys are claimed as input keys; otherwise WinForms would use them to move
			// focus and they would never reach OnKeyDown.
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up:
				case Keys.Down:
				case Keys.Left:
				case Keys.Right:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			EntitiesMoveType moveType;
			switch (e.KeyCode)
			{
				case Keys.Up: moveType = EntitiesMoveType.Up; break;
				case Keys.Down: moveType = EntitiesMoveType.Down; break;
				case Keys.Left: moveType = EntitiesMoveType.Left; break;
				case Keys.Right: moveType = EntitiesMoveType.Right; break;
				default: return;
			}
			if (this.ReadOnly || !this.cellNavigator.IsValidMove)
			{
				return;
			}
			IDrawElement next = this.cellNavigator.MoveSelection(moveType);
			if (next == null)
			{
				return;
			}
			if (e.Shift && this.rangeAnchor != null)
			{
				this.SelectRange(next);
			}
			else
			{
				this.rangeAnchor = next;
				this.SetSelection(new[] { next });
			}
			// Marked as handled only when the selection actually moved.
			e.Handled = true;
		}

		/// <summary>
		/// 範囲の起点から element までのセルを選択します
		/// </summary>
		private void SelectRange(IDrawElement element)
		{
			IDrawElement[] range = this.cellNavigator.GetElementsBetween(this.rangeAnchor, element);
			// An empty range falls back to selecting just the target element.
			this.SetSelection(range.Length == 0 ? new[] { element } : range);
		}
		#endregion

		#region 内部
		/// <summary>
		/// 描画データの中身が変わったとき: セル移動の対象とスクロール範囲を更新して再描画します
		/// </summary>
		private void UpdateDrawDatas()
		{
			// Cells are reloaded before the selection is reapplied, because SetSelection passes
			// the active item to the navigator.
			this.cellNavigator.LoadCells(this.editor.AppDatas);
			RectangleD bounds = this.editor.AppDatas.GetUnionBounds();
			Point br = this.MillimeterToPixel(bounds.BottomRight, false);
			// The scroll area reaches the bottom right of all the drawing data, converted without
			// the scroll origin.
			this.AutoScrollMinSize = new Size(br.X + 1, br.Y + 1);
			// Reapplies the same array so the layers are rebuilt for the new data; SequenceEqual
			// then finds no change, so no selection event is raised.
			this.SetSelection(this.selectedItems);
			this.Invalidate();
		}

		/// <summary>
		/// 要素を選択します。利用者が作ったグループは外枠で示します
		/// </summary>
		private void SetSelection(IEnumerable<IDrawElement> items)
		{
			IDrawElement[] all = items.ToArray();
			IDrawElement[] elements = all.Where(q => !IsUserGroup(q)).ToArray();
			GroupOutlineElement[] outlines = all.Where(IsUserGroup).Cast<GroupElement>().ToGroupItemInfoArray().ToArray();
			this.editor.SetSelection(elements, outlines.Cast<IDrawElement>());
			// Order matters here: the same items in a different order count as a change.
			bool changed = !all.SequenceEqual(this.selectedItems);
			this.selectedItems = all;
			// The last item is the active one, or null for an empty selection; the navigator is
			// updated only when there is an active item.
			this.activeItem = all.LastOrDefault();
			if (this.activeItem != null)
			{
				this.cellNavigator.SelectElement(this.activeItem);
			}
			if (changed && EntitySelectChanged != null)
			{
				EntitySelectChanged(this, this.activeItem, all);
			}
		}

		/// <summary>
		/// 点 [mm] にある一番上の選択できる要素 (無ければ null)
		/// </summary>
		private IDrawElement FindElementAt(PointD point)
		{
			return this.editor.AppDatas.FindElementAtPoint(point, q => q.CanSelect ? q : null);
		}

		/// <summary>
		/// 画面上の点 [ピクセル] を図面の座標 [mm] にします
		/// </summary>
		private PointD PixelToMillimeter(Point pt)
		{
			PointD origin = this.GetScrollOriginMillimeter();
			SizeF d = this.Dpi;
			return new PointD(origin.X + pt.X * 25.4 / d.Width, origin.Y + pt.Y * 25.4 / d.Height);
		}

		private static bool IsUserGroup(IDrawElement e)
		{
			return e.Tag is DrawEntitiesGroupingInfo && e is GroupElement;
		}

		private SizeF Dpi
		{
			get
			{
				// Measured once from a Graphics of this control, then kept for the control's
				// lifetime.
				if (this.dpi.IsEmpty)
				{
					using (Graphics g = this.CreateGraphics())
					{
						this.dpi = new SizeF(g.DpiX, g.DpiY);
					}
				}
				return this.dpi;
			}
		}

		private double 吸着距離Millimeter
		{
			// Converts 8 px to millimetres at the horizontal DPI: 8 × 25.4 / 96 ≈ 2.12 mm at 96
			// DPI.
			get { return 吸着距離Pixel * 25.4 / this.Dpi.Width; }
		}

		private Point MillimeterToPixel(PointD pt, bool scrolled)
		{
			PointD origin = scrolled ? this.GetScrollOriginMillimeter() : PointD.Empty;
			SizeF d = this.Dpi;
			// Floors rather than truncates, so points left of or above the view round toward minus
			// infinity; 10 mm at 96 DPI is 37.8 px, which gives 37.
			return new Point((int)Math.Floor((pt.X - origin.X) * d.Width / 25.4), (int)Math.Floor((pt.Y - origin.Y) * d.Height / 25.4));
		}
		#endregion
	}
}
