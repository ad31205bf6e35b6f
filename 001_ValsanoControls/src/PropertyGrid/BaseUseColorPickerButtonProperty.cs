/*
 * Base for color-valued properties: it paints the color into the grid cell and edits it with a
 * DevComponents color picker button. Two items count as the same data when their colors have the
 * same ARGB value, and they can share an editor only when their DisplayNoColor settings match. The
 * nested editor ends the edit on each color selection and commits when the selected color differs
 * from the one recorded at setup.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using Valsano.Data.UndoRedo;
using Valsano.Controls.PropertyGrid.Interface;

namespace Valsano.Controls.PropertyGrid
{
    /// <summary>
    /// カラー選択ボタンを使用する用の継承クラス
    /// </summary>
    public abstract class BaseUseColorPickerButtonProperty : BasePropertyDataItem
    {
        public abstract Color GetColor();

        public abstract void SetColor(Color color, IUndoRedoBlock block);

        public virtual Boolean DisplayNoColor
        {
            get { return false; }
        }

        protected override bool IsSameDataProtected(IPropertyDataItem item)
        {
            Color color = ((BaseUseColorPickerButtonProperty)item).GetColor();

            // Comparing ARGB values makes a named color equal to an unnamed color with the same
            // components.
            return (color.ToArgb() == this.GetColor().ToArgb());
        }

        protected override bool IsSameControlProtected(IPropertyDataItem item)
        {
            BaseUseColorPickerButtonProperty p;
            p = (BaseUseColorPickerButtonProperty)item;

            return (DisplayNoColor == p.DisplayNoColor);
        }

        public override bool DrawValue(Graphics g, Rectangle rect)
        {
            Color color = GetColor();

            // Empty and Transparent both have zero alpha but different ARGB values, so both are
            // tested; either one draws the empty cross instead of a fill.
            if (color.ToArgb() != Color.Empty.ToArgb() &&
                 color.ToArgb() != Color.Transparent.ToArgb())
            {
                g.FillRectangle(new SolidBrush(color), rect);
            }
            else
            {
                this.DrawEmpty(g, rect);
            }

            // Returns true in both branches, because the cell has been painted either way.
            return true;
        }

        public override bool DrawEmpty(Graphics g, Rectangle rect)
        {
            // The smoothing mode and the clip are saved and restored at the end, so the caller's
            // Graphics keeps its state and the 2-pixel pen stays inside rect.
            SmoothingMode backupMode = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            Region bkReg = g.Clip;

            //範囲外に描かない
            g.SetClip(rect);

            // Two diagonals from corner to corner form a gray cross that marks "no color".
            Pen p = new Pen(Color.Gray, 2);
            g.DrawLine(p, new Point(rect.Left, rect.Top), new Point(rect.Right, rect.Bottom));
            g.DrawLine(p, new Point(rect.Left, rect.Bottom), new Point(rect.Right, rect.Top));

            g.Clip = bkReg;

            g.SmoothingMode = backupMode;

            return true;
        }

        public override IPropertyEditingControl CreateEditingControl()
        {
            return new ColorPickerEditingControl();
        }

        private class ColorPickerEditingControl : BasePropertyEditingControl
        {
            private Color m_BeforeColor;

            ColorPickerButtonEx m_ColorPicker;

            public ColorPickerEditingControl()
            {
                m_ColorPicker = new ColorPickerButtonEx();
                m_ColorPicker.Height = PropertyGridConsts.ItemHeight + 1;
                m_ColorPicker.AccessibleRole = AccessibleRole.PushButton;
                m_ColorPicker.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
                m_ColorPicker.SelectedColorChanged += new EventHandler(m_ColorPicker_SelectedColorChanged);
            }

            void m_ColorPicker_SelectedColorChanged(object sender, EventArgs e)
            {
                // During SetUpControl the base suppresses this call, so only user selections end
                // the edit.
                DoEndEdit();
            }

            public override Control GetControl()
            {
                return m_ColorPicker;
            }

            public override void SetDisplayRect(Rectangle rect)
            {
                base.SetDisplayRect(rect);

                // The swatch image is sized from the button after resizing. For a 100×21 button, w
                // is 100−24 = 76 and h is 21−10 = 11, giving a 76×11 bitmap with a black border
                // and a 74×9 color area at (1,1). Both sizes are clamped to at least 1, so the
                // Bitmap constructor never gets a zero or negative size.
                int w, h;
                w = m_ColorPicker.Size.Width - 24;  //ボタンの矢印分削る
                h = m_ColorPicker.Size.Height - 10; //下の隙間分削る

                if (w < 1)
                {
                    w = 1;
                }

                if (h < 1)
                {
                    h = 1;
                }

                m_ColorPicker.Image = new Bitmap(w, h);
                Graphics g = Graphics.FromImage(m_ColorPicker.Image);
                g.DrawRectangle(Pens.Black, 0, 0, w - 1, h - 1);

                m_ColorPicker.SelectedColorImageRectangle = new Rectangle(1, 1, w - 2, h - 2);
            }

            /// <summary>
            /// Compares against the color saved by UpDateBackUp. A blanked merged mix holds Empty,
            /// so it counts as changed once any color is picked.
            /// </summary>
            public override bool NeedCommit
            {
                //DevColorはNullがなく、Emptyを返すので、それに従っています
                get { return m_BeforeColor != m_ColorPicker.SelectedColor; }
            }

            protected override void SetEmpty()
            {
                m_ColorPicker.SelectedColor = Color.Empty;
            }

            protected override void SetUpControlProtected(IPropertyDataItem dataItem)
            {
                m_ColorPicker.DisplayNoColor = ((BaseUseColorPickerButtonProperty)dataItem).DisplayNoColor;
                m_ColorPicker.SelectedColor = ((BaseUseColorPickerButtonProperty)dataItem).GetColor();
            }

            protected override void CommitControlProtected(IPropertyDataItem dataItem, IUndoRedoBlock block)
            {
                ((BaseUseColorPickerButtonProperty)dataItem).SetColor(m_ColorPicker.SelectedColor, block);
            }

            protected override bool UseableItemProtected(IPropertyDataItem dataItem)
            {
                return (dataItem is BaseUseColorPickerButtonProperty);
            }

            protected override void UpDateBackUp()
            {
                m_BeforeColor = m_ColorPicker.SelectedColor;
            }
        }
    }
}
