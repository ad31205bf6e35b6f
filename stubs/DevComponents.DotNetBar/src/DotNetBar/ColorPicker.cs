// Stand-in for the commercial DotNetBar control library (DevComponents): the colour picker button and its drop-down.
// The drop-down lists basic colours and a "more colours" entry (ColorDialog) as a menu; the button shows the
// drop-down's image with the selected colour drawn into SelectedColorImageRectangle.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>
    /// 色を選ぶドロップダウンの項目
    /// </summary>
    public class ColorPickerDropDown : ButtonItem
    {
        private static readonly Color[] s_Colors =
        {
            Color.Black, Color.Gray, Color.Silver, Color.White, Color.Maroon, Color.Red, Color.Olive, Color.Yellow,
            Color.Green, Color.Lime, Color.Teal, Color.Aqua, Color.Navy, Color.Blue, Color.Purple, Color.Fuchsia,
        };
        private Color m_SelectedColor = Color.Empty;
        private Rectangle m_SelectedColorImageRectangle = Rectangle.Empty;
        private bool m_Initialized;

        /// <summary>ユーザーが色を選んだときに発生します</summary>
        public event EventHandler SelectedColorChanged;

        /// <summary>選ばれている色。設定すると画像の色の部分を描き直す</summary>
        public virtual Color SelectedColor
        {
            get { return m_SelectedColor; }
            set
            {
                m_SelectedColor = value;
                UpdateSelectedColorImage();
            }
        }

        /// <summary>画像の中で選ばれている色を描く範囲</summary>
        public Rectangle SelectedColorImageRectangle
        {
            get { return m_SelectedColorImageRectangle; }
            set
            {
                m_SelectedColorImageRectangle = value;
                UpdateSelectedColorImage();
            }
        }

        /// <summary>
        /// 色の項目と「その他の色」の項目を SubItems に加える
        /// </summary>
        protected virtual void InitializeColorDropDown()
        {
            foreach (Color color in s_Colors)
            {
                Bitmap swatch = new Bitmap(16, 16);
                using (Graphics g = Graphics.FromImage(swatch))
                {
                    g.Clear(color);
                    g.DrawRectangle(Pens.DimGray, 0, 0, 15, 15);
                }
                ButtonItem item = new ButtonItem("sys_CP" + color.Name, color.Name) { Image = swatch, Tag = color };
                item.Click += (s, e) => SetSelectedColor((Color)((ButtonItem)s).Tag);
                SubItems.Add(item);
            }
            ButtonItem more = new ButtonItem("sys_CPMoreColors", "その他の色...") { BeginGroup = true };
            more.Click += MoreColors_Click;
            SubItems.Add(more);
        }

        private void MoreColors_Click(object sender, EventArgs e)
        {
            using (ColorDialog dialog = new ColorDialog { Color = m_SelectedColor, FullOpen = true })
            {
                if (dialog.ShowDialog(ContainerControl) == DialogResult.OK)
                    SetSelectedColor(dialog.Color);
            }
        }

        /// <summary>開く前に一度だけ項目を作り、選ばれている色の項目にチェックを付ける</summary>
        internal override void PrepareSubItems()
        {
            if (!m_Initialized)
            {
                m_Initialized = true;
                InitializeColorDropDown();
            }
            foreach (BaseItem sub in SubItems)
            {
                if (sub is ButtonItem button && button.Tag is Color color)
                    button.Checked = !m_SelectedColor.IsEmpty && color.ToArgb() == m_SelectedColor.ToArgb();
            }
        }

        /// <summary>
        /// 画像の SelectedColorImageRectangle の範囲を選ばれている色で塗る
        /// </summary>
        public virtual void UpdateSelectedColorImage()
        {
            Rectangle r = m_SelectedColorImageRectangle;
            if (Image == null || r.Width <= 0 || r.Height <= 0) return;
            using (Graphics g = Graphics.FromImage(Image))
            using (SolidBrush brush = new SolidBrush(m_SelectedColor.IsEmpty ? Color.Transparent : m_SelectedColor))
            {
                g.FillRectangle(brush, r);
            }
            OnImageChanged();
        }

        /// <summary>
        /// 色を選び、SelectedColorChanged を発生させる（ユーザーの選択）
        /// </summary>
        protected void SetSelectedColor(Color color)
        {
            SelectedColor = color;
            SelectedColorChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// 色を選ぶボタン。押すと ColorPickerDropDown を開く
    /// </summary>
    public class ColorPickerButton : ButtonX
    {
        private readonly ColorPickerDropDown m_DropDown;

        /// <summary>
        /// ColorPickerButton クラスの新しいインスタンスを初期化します
        /// </summary>
        public ColorPickerButton()
        {
            m_DropDown = (ColorPickerDropDown)CreateButtonItem();
            m_DropDown.ContainerControl = this;
            m_DropDown.SelectedColorChanged += (s, e) => OnSelectedColorChanged(e);
            m_DropDown.ImageChanged += (s, e) =>
            {
                base.Image = m_DropDown.Image;
                Invalidate();
            };
            ImageAlign = ContentAlignment.MiddleLeft;
        }

        /// <summary>ユーザーが色を選んだときに発生します</summary>
        public event EventHandler SelectedColorChanged;

        /// <summary>
        /// ドロップダウンの項目を作る
        /// </summary>
        protected virtual ButtonItem CreateButtonItem()
        {
            return new ColorPickerDropDown();
        }

        /// <summary>ドロップダウンの項目を返す</summary>
        public ColorPickerDropDown GetColorPickerDropDown()
        {
            return m_DropDown;
        }

        /// <summary>選ばれている色</summary>
        [Browsable(false)]
        public Color SelectedColor
        {
            get { return m_DropDown.SelectedColor; }
            set { m_DropDown.SelectedColor = value; }
        }

        /// <summary>画像の中で選ばれている色を描く範囲</summary>
        [Browsable(false)]
        public Rectangle SelectedColorImageRectangle
        {
            get { return m_DropDown.SelectedColorImageRectangle; }
            set { m_DropDown.SelectedColorImageRectangle = value; }
        }

        /// <summary>ボタンの画像（ドロップダウンの項目の画像）</summary>
        public new Image Image
        {
            get { return m_DropDown.Image; }
            set { m_DropDown.Image = value; }
        }

        /// <summary>ドロップダウンが開いているか</summary>
        [Browsable(false)]
        public bool Expanded
        {
            get { return m_DropDown.Expanded; }
            set { m_DropDown.Expanded = value; }
        }

        /// <summary>
        /// SelectedColorChanged を発生させる
        /// </summary>
        protected virtual void OnSelectedColorChanged(EventArgs e)
        {
            SelectedColorChanged?.Invoke(this, e);
        }

        /// <summary>
        /// 押されたらドロップダウンを開く
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (!Expanded) Expanded = true;
        }

        /// <summary>
        /// 右端にドロップダウンの矢印を描く
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int x = Width - 14, y = Height / 2 - 2;
            e.Graphics.FillPolygon(Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText,
                new[] { new Point(x, y), new Point(x + 7, y), new Point(x + 3, y + 4) });
        }
    }
}
