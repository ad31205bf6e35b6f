// Stand-in for the commercial DotNetBar control library (DevComponents): a small ribbon. A row of quick-access items
// and a row of tab headers are painted at the top; clicking a tab shows its panel below. Key tips are drawn next to
// the items while ShowKeyTips is on.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>
    /// リボンのタブのパネル
    /// </summary>
    public class RibbonPanel : Panel
    {
    }

    /// <summary>
    /// リボンのタブ
    /// </summary>
    public class RibbonTabItem : ButtonItem
    {
        /// <summary>タブが選ばれたときに表示するパネル</summary>
        public RibbonPanel Panel { get; set; }
    }

    /// <summary>
    /// クイックアクセスの項目とタブを持つリボン
    /// </summary>
    public class RibbonControl : ContainerControl
    {
        private RibbonTabItem m_SelectedTab;
        private bool m_ShowKeyTips;

        /// <summary>
        /// RibbonControl クラスの新しいインスタンスを初期化します
        /// </summary>
        public RibbonControl()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            Items = new SubItemsCollection(null);
            Items.ItemAdded = item =>
            {
                RibbonTabItem tab = item as RibbonTabItem;
                if (tab == null) return;
                if (tab.Panel != null) Controls.Add(tab.Panel);
                if (m_SelectedTab == null) SelectedRibbonTabItem = tab;
                else if (tab.Panel != null) tab.Panel.Visible = false;
                RecalcLayout();
            };
            QuickToolbarItems = new SubItemsCollection(null);
            QuickToolbarItems.ItemAdded = item => RecalcLayout();
        }

        /// <summary>タブ（RibbonTabItem）</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SubItemsCollection Items { get; }

        /// <summary>クイックアクセスツールバーの項目</summary>
        [Browsable(false)]
        public SubItemsCollection QuickToolbarItems { get; }

        /// <summary>
        /// 選ばれているタブ。設定するとそのタブのパネルだけを表示する
        /// </summary>
        [Browsable(false)]
        public RibbonTabItem SelectedRibbonTabItem
        {
            get { return m_SelectedTab; }
            set
            {
                if (value == m_SelectedTab) return;
                m_SelectedTab = value;
                foreach (BaseItem item in Items)
                {
                    RibbonTabItem tab = item as RibbonTabItem;
                    if (tab != null)
                    {
                        tab.Checked = tab == value;
                        if (tab.Panel != null) tab.Panel.Visible = tab == value;
                    }
                }
                RecalcLayout();
                OnSelectedRibbonTabChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// キーヒントを表示するか。変わると OnShowKeyTipsChanged を呼ぶ
        /// </summary>
        [Browsable(false)]
        public bool ShowKeyTips
        {
            get { return m_ShowKeyTips; }
            set
            {
                if (value == m_ShowKeyTips) return;
                m_ShowKeyTips = value;
                OnShowKeyTipsChanged(value);
                Invalidate();
            }
        }

        /// <summary>キーヒントの表示が変わったときの処理</summary>
        protected virtual void OnShowKeyTipsChanged(bool showKeyTips)
        {
        }

        /// <summary>クイックアクセスツールバーのカスタマイズが適用された後の処理</summary>
        protected virtual void OnAfterQatDialogChangesApplied()
        {
        }

        /// <summary>選ばれているタブが変わったときの処理</summary>
        protected virtual void OnSelectedRibbonTabChanged(EventArgs e)
        {
        }

        /// <summary>一行（クイックアクセス、タブ見出し）の高さ</summary>
        private int RowHeight => Font.Height + 8;

        /// <summary>
        /// 選ばれているタブのパネルを見出しの下に広げ、描き直す
        /// </summary>
        public virtual void RecalcLayout()
        {
            int top = RowHeight * 2;
            if (m_SelectedTab?.Panel != null)
                m_SelectedTab.Panel.SetBounds(0, top, Width, Math.Max(0, Height - top));
            Invalidate();
        }

        /// <summary>大きさが変わったら配置し直す</summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            RecalcLayout();
        }

        /// <summary>
        /// 項目を左から並べたときの各項目の範囲
        /// </summary>
        private Rectangle[] GetItemBounds(Graphics g, SubItemsCollection items, int row)
        {
            Rectangle[] bounds = new Rectangle[items.Count];
            int x = 2;
            for (int i = 0; i < items.Count; i++)
            {
                if (!items[i].Visible) continue;
                int w = TextRenderer.MeasureText(g, items[i].Text, Font).Width + 12;
                bounds[i] = new Rectangle(x, row * RowHeight, w, RowHeight);
                x += w + 2;
            }
            return bounds;
        }

        /// <summary>
        /// クイックアクセスの項目とタブの見出しを描き、キーヒント表示中はその文字も描く
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            for (int row = 0; row < 2; row++)
            {
                SubItemsCollection items = row == 0 ? QuickToolbarItems : Items;
                Rectangle[] bounds = GetItemBounds(g, items, row);
                for (int i = 0; i < items.Count; i++)
                {
                    BaseItem item = items[i];
                    if (!item.Visible) continue;
                    if (item == m_SelectedTab)
                    {
                        g.FillRectangle(SystemBrushes.ControlLightLight, bounds[i]);
                        g.DrawRectangle(SystemPens.ControlDark, bounds[i].X, bounds[i].Y, bounds[i].Width - 1, bounds[i].Height);
                    }
                    TextRenderer.DrawText(g, item.Text, Font, bounds[i], ForeColor);
                    if (m_ShowKeyTips && !string.IsNullOrEmpty(item.KeyTips))
                    {
                        Size size = TextRenderer.MeasureText(g, item.KeyTips, Font);
                        Rectangle tip = new Rectangle(bounds[i].Right - size.Width, bounds[i].Bottom - size.Height, size.Width, size.Height);
                        g.FillRectangle(SystemBrushes.Info, tip);
                        g.DrawRectangle(SystemPens.InfoText, tip);
                        TextRenderer.DrawText(g, item.KeyTips, Font, tip, SystemColors.InfoText);
                    }
                }
            }
        }

        /// <summary>
        /// タブの見出しがクリックされたらそのタブを選ぶ。クイックアクセスの項目ならクリックを発生させる
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left) return;
            using (Graphics g = CreateGraphics())
            {
                for (int row = 0; row < 2; row++)
                {
                    SubItemsCollection items = row == 0 ? QuickToolbarItems : Items;
                    Rectangle[] bounds = GetItemBounds(g, items, row);
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (!items[i].Visible || !bounds[i].Contains(e.Location)) continue;
                        if (items[i] is RibbonTabItem tab) SelectedRibbonTabItem = tab;
                        else (items[i] as ButtonItem)?.RaiseClick();
                        return;
                    }
                }
            }
        }
    }
}
