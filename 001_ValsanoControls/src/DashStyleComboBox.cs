using System;
using DevComponents.DotNetBar.Controls;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace Valsano.Controls
{
    /// <summary>
    /// Windowsグリッドコントロールを扱い易くするコンボボックスコントロール群
    /// </summary>
    public class DashStyleComboBox : ComboBoxEx
    {
        /// <summary>
        /// DashStyle用コンボボックス
        /// </summary>
        public DashStyleComboBox()
            : this(null)
        {
        }

        /// <summary>
        /// DashStyle用コンボボックス
        /// </summary>
        /// <param name="container">コンテナ</param>
        public DashStyleComboBox(IContainer container)
        {
            if (container != null)
            {
                container.Add(this);
            }

            // DropDownList blocks free text, so only the listed DashStyle values can be chosen.
            DropDownStyle = ComboBoxStyle.DropDownList;
            this.DrawMode = DrawMode.OwnerDrawFixed;
            // Only the dash line is drawn for each item, no text.
            IsDrawString = false;
            AddItems();
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (this.DesignMode)
            {
                // In the designer the list is emptied so the DashStyle values are not saved into
                // the form's code.
                this.Items.Clear();
            }
        }

        /// <summary>
        /// DashStyle列挙型を持つブラシスタイルをセットしていく
        /// </summary>
        protected void AddItems()
        {
            // Cleared first so calling AddItems again does not add the styles twice.
            Items.Clear();
            //選択ペン
            foreach (DashStyle style in
                Enum.GetValues(typeof(DashStyle)))
            {
                // Custom is skipped because drawing it needs a dash pattern that is not set here.
                if (style == DashStyle.Custom)
                    continue;

                Items.Add(style);
            }
        }

        /// <summary>
        /// 独自アイテム描画
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);

            //Make sure there is an item present at the specified index
            if (e.Index == -1)
            {
                // Index -1 means there is no item, for example the edit area of an empty combo
                // box.
                return;
            }


            //Get the dash style
            Pen penEx = new Pen(Color.Black);
            penEx.DashStyle = (DashStyle)(Items[e.Index]);
            //Getting a rectangle inside the item's bounds would be nicer, but
            //this will work
            Rectangle pendRect = new Rectangle(e.Bounds.X + 1, e.Bounds.Y + 1, e.Bounds.Width - 3, e.Bounds.Height - 3);
            // Very narrow bounds give a negative width; nothing is drawn in that case.
            if (pendRect.Left > pendRect.Right)
            {
                return;
            }
            //Ensure vertical centering
            int pos = pendRect.Top + (pendRect.Height / 2);
            e.Graphics.DrawLine(penEx, pendRect.Left, pos, pendRect.Right, pos);
        }

        /// <summary>
        /// 項目追加不可能なので...
        /// </summary>
        [Browsable(false)]
        new public ObjectCollection Items
        {
            get { return base.Items; }
        }
    }
}
