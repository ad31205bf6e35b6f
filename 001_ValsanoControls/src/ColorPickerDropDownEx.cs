using System;
using DevComponents.DotNetBar;
using System.Reflection;
using System.Resources;
using System.Drawing;
using System.IO;

namespace Valsano.Controls
{
    /// <summary>
    /// Color picker drop-down that can show an extra button for choosing no color (transparent),
    /// and that paints the selected color as a swatch onto its image.
    /// </summary>
    public class ColorPickerDropDownEx : ColorPickerDropDown
    {
        private bool m_DisplayNoColor;
        /// <summary>
        /// Null until InitializeColorDropDown runs, so every use of it checks for null first.
        /// </summary>
        private ButtonItem _NoColorButton;
        /// <summary>
        /// Set on the first UpdateSelectedColorImage call and never replaced, so each redraw starts
        /// from the clean image instead of the last painted swatch.
        /// </summary>
        private Image m_OriginalImage;
        private bool m_OriginalImageInitialized;
        
        public ColorPickerDropDownEx()
        {
        }
        public bool DisplayNoColor
        {
            get { return m_DisplayNoColor; }
            set
            {
                m_DisplayNoColor = value;
                if (_NoColorButton != null) _NoColorButton.Visible = m_DisplayNoColor;
            }
        }

        public override Color SelectedColor
        {
            get
            {
                return base.SelectedColor;
            }
            set
            {
                // Compares ARGB values, so a color with the same ARGB value as Color.Transparent
                // becomes the named Color.Transparent; the == check in UpdateSelectedColorImage
                // would not match such a color otherwise.
                if (value.ToArgb() == Color.Transparent.ToArgb())
                    base.SelectedColor = Color.Transparent;
                else
                    base.SelectedColor = value;
            }
        }

        protected override void InitializeColorDropDown()
        {
            base.InitializeColorDropDown();

            _NoColorButton = new ButtonItem("", "色なし");
            _NoColorButton.CanCustomize = false;
            _NoColorButton.Click += new EventHandler(_NoColorButton_Click);
            UpdateNoColorButton();

            Assembly exe = Assembly.GetExecutingAssembly();
            Stream stream = exe.GetManifestResourceStream(
                "Valsano.Controls.Images.Bitmap.NoColor.bmp");

            _NoColorButton.Image = Image.FromStream(stream);

            _NoColorButton.BeginGroup = true;

            // Finds the "sys_CPMoreColors" item so the no-color button goes directly above it; if
            // several items have that name, the last one wins, and with none the button is added
            // at the end.
            int subPosition = -1;
            foreach (BaseItem subItem in SubItems)
            {
                if (subItem.Name == "sys_CPMoreColors")
                {
                    subPosition = SubItems.IndexOf(subItem);
                }
            }
            if (subPosition >= 0)
            {
                SubItems.Insert(subPosition, _NoColorButton);
            }
            else
                SubItems.Add(_NoColorButton);

            // Applies a DisplayNoColor value that may have been set before this button existed.
            _NoColorButton.Visible = m_DisplayNoColor;
        }

        public override void UpdateSelectedColorImage()
        {
            if (SelectedColorImageRectangle.IsEmpty ||
                SelectedColorImageRectangle.Width <= 0 ||
                SelectedColorImageRectangle.Height <= 0 ||
                Image == null || DesignMode) return;

            // On the first call Image is still the caller's image, so it is kept as the base for
            // all later swatches.
            if (!m_OriginalImageInitialized)
            {
                m_OriginalImage = Image;
            }

            Bitmap resource = new Bitmap(m_OriginalImage.Width, m_OriginalImage.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (Graphics graphics = Graphics.FromImage(resource))
            {
                Rectangle rect = SelectedColorImageRectangle;

                graphics.DrawImage(m_OriginalImage, 0, 0);
                Color selectedColor = this.SelectedColor;
                bool transparent = false;
                if (selectedColor.IsEmpty || selectedColor == Color.Transparent)
                {
                    selectedColor = Color.Transparent;
                    transparent = true;
                }

                // Draw selected color underline
                using (SolidBrush brush = new SolidBrush(selectedColor))
                {
                    // When the color is transparent, this fill leaves the underlying pixels as
                    // they were under the default SourceOver compositing, so the original image
                    // shows through.
                    graphics.FillRectangle(brush, rect);
                }

                // Draw a cross if transparent
                if (transparent && rect.Height > 5)
                {
                    using (Pen pen = new Pen(Color.Black))
                    {
                        graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                        graphics.DrawLine(pen, rect.X, rect.Y, rect.Right, rect.Bottom);
                        graphics.DrawLine(pen, rect.Right, rect.Y, rect.X, rect.Bottom);
                        graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
                    }
                }
            }
            // After the first call, Image holds a bitmap this method created, so it can be
            // disposed; on the first call Image is the original and must stay alive.
            if (m_OriginalImageInitialized)
            {
                Image lastImage = Image;
                Image = resource;
                lastImage.Dispose();
            }
            else
            {
                Image = resource;
            }
            m_OriginalImageInitialized = true;
            
            // Keeps the button's checked state in step with the color that was just drawn.
            UpdateNoColorButton();
        }

        private void UpdateNoColorButton()
        {
            if (_NoColorButton != null)
                _NoColorButton.Checked = 
                    (SelectedColor.ToArgb() ==
                    Color.Transparent.ToArgb());
        }

        private void _NoColorButton_Click(object sender, EventArgs e)
        {
            SetSelectedColor(Color.Transparent);
            
            // Closes the open drop-down after the choice is made.
            BaseItem.CollapseAll(this);
        }
    }
}
