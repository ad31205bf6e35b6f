/*
 * A borderless form that is resized by dragging a grip at its bottom-left. The mouse-down handler
 * records the cursor's offset from the client area's left and bottom edges. The move handler then
 * keeps the right edge fixed while the left and bottom edges follow the cursor. The last size of
 * each form type is kept in a static dictionary shared by all instances and is exposed as
 * LastOpenSize.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Valsano.Controls.PropertyGrid
{
    public partial class SizablePropertyForm : Form
    {
        public SizablePropertyForm()
        {
            this.InitializeComponent();
        }

        #region プロパティ
        /// <summary>
        /// フォーム表示前回サイズ
        /// </summary>
        /// <value>サイズ。サイズが保持されていない場合はNullを返す</value>
        public Size? LastOpenSize
        {
            get
            {
                // Sizes are keyed by the runtime type, so each subclass remembers its own size;
                // the value is null until that type has been resized once.
                if (m_LastSize.ContainsKey(this.GetType()))
                {
                    return m_LastSize[this.GetType()];
                }
                else
                {
                    return null;
                }
            }

        }
        #endregion

        #region グリップ部クリック時のイベントハンドラ
        // フォーム移動のために使用する
        private Point beforPoint;

        private const int MIN_WIDTH = 50;
        private const int MIN_HEIGHT = 50;

        /// <summary>
        /// グリップ部移動時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void pbxGrip_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// Right座標を固定して、左上に動かせるようにする
				int right = this.Right;

				// Example: Right 500, Location.Y 100, offset (5, 10) and cursor at (155, 440) give
				// a width of 350 and a height of 350, with the form moved to x 150.
				int width = this.Right - Cursor.Position.X;
				width += this.beforPoint.X;

				Point p = Cursor.Position;
				int height = p.Y - this.Location.Y;
				height += this.beforPoint.Y;

				// Both sides are clamped to 50 pixels so the form cannot be dragged down to
				// nothing.
				if (width < MIN_WIDTH)
					width = MIN_WIDTH;
				if (height < MIN_HEIGHT)
					height = MIN_HEIGHT;

				Point loc = new Point(right - width, this.Location.Y);
				Size size = new Size(width, height);

				this.Location = loc;
				// The size is stored only when it changes, and the stored value is the size the
				// form actually accepted.
				if (size != this.Size)
				{
					this.Size = size;
					if (m_LastSize.ContainsKey(this.GetType()))
					{
						m_LastSize[this.GetType()] = this.Size;
					}
					else
					{
						m_LastSize.Add(this.GetType(), this.Size);
					}
				}
			}
        }

        /// <summary>
        /// グリップ部クリック時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pbxGrip_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                int xp, yp;
                Point ptmp = Cursor.Position;
                xp = Math.Abs(ptmp.X - RectangleToScreen(ClientRectangle).Left);
                yp = Math.Abs(Cursor.Position.Y - (RectangleToScreen(ClientRectangle).Bottom));
                this.beforPoint = new Point(xp, yp);
            }
        }
        #endregion

        #region 前回サイズ保持用ディクショナリ

        /// <summary>
        /// フォームのサイズ保持用ディクショナリ
        /// </summary>
        private static Dictionary<Type, Size> m_LastSize = new Dictionary<Type, Size>();

        #endregion

    }
}
