// Stand-in for the commercial DotNetBar control library (DevComponents): toolbar items (BaseItem, ButtonItem,
// ControlContainerItem) and their sub-item collection. A ButtonItem with sub-items opens them as a drop-down menu.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>
    /// バーやメニューに載る項目の基底クラス
    /// </summary>
    public class BaseItem : Component
    {
        private string m_Text = "";
        /// <summary>大きさの再計算が必要か。RecalcSize で下ろす</summary>
        protected bool m_NeedRecalcSize = true;

        /// <summary>
        /// BaseItem クラスの新しいインスタンスを初期化します
        /// </summary>
        public BaseItem() : this("", "")
        {
        }

        /// <summary>
        /// 名前と表示文字列を指定して初期化します
        /// </summary>
        public BaseItem(string name, string text)
        {
            Name = name;
            m_Text = text ?? "";
            SubItems = new SubItemsCollection(this);
        }

        /// <summary>項目の名前</summary>
        public string Name { get; set; }

        /// <summary>任意のデータ</summary>
        public object Tag { get; set; }

        /// <summary>アクセスキー（0 でなし）</summary>
        public char AccessKey { get; set; }

        /// <summary>キーヒントに表示する文字列</summary>
        public string KeyTips { get; set; } = "";

        /// <summary>表示するか</summary>
        public bool Visible { get; set; } = true;

        /// <summary>親の項目</summary>
        [Browsable(false)]
        public BaseItem Parent { get; internal set; }

        /// <summary>子の項目</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SubItemsCollection SubItems { get; }

        /// <summary>表示文字列</summary>
        public virtual string Text
        {
            get { return m_Text; }
            set
            {
                m_Text = value ?? "";
                m_NeedRecalcSize = true;
            }
        }

        /// <summary>子の項目のポップアップが開いているか</summary>
        [Browsable(false)]
        public virtual bool Expanded { get; set; }

        /// <summary>マウスが項目の上に留まったときに発生します</summary>
        public event EventHandler MouseHover;

        /// <summary>
        /// 大きさを再計算します
        /// </summary>
        public virtual void RecalcSize()
        {
            // In this stub RecalcSize only clears the flag; in DotNetBar it measures the item and
            // sets its display size.
            m_NeedRecalcSize = false;
        }

        /// <summary>
        /// マウスが項目の上に留まったことを処理し、MouseHover を発生させます
        /// </summary>
        protected void InternalMouseHover()
        {
            MouseHover?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 項目とその親たちの開いているポップアップをすべて閉じます
        /// </summary>
        public static void CollapseAll(BaseItem item)
        {
            for (BaseItem current = item; current != null; current = current.Parent)
            {
                if (current.Expanded) current.Expanded = false;
            }
        }
    }

    /// <summary>
    /// 子の項目の集まり。加えた項目の Parent を持ち主にする
    /// </summary>
    public class SubItemsCollection : Collection<BaseItem>
    {
        private readonly BaseItem m_Owner;
        /// <summary>項目が加わったときの持ち主側の処理</summary>
        internal Action<BaseItem> ItemAdded;

        /// <summary>
        /// 持ち主を指定して初期化します
        /// </summary>
        public SubItemsCollection(BaseItem owner)
        {
            m_Owner = owner;
        }

        /// <summary>項目を加え、親を設定する</summary>
        protected override void InsertItem(int index, BaseItem item)
        {
            base.InsertItem(index, item);
            item.Parent = m_Owner;
            ItemAdded?.Invoke(item);
        }

        /// <summary>項目を除き、親を外す</summary>
        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }
    }

    /// <summary>
    /// ボタンの項目。子の項目があれば Expanded でドロップダウンメニューとして開く
    /// </summary>
    public class ButtonItem : BaseItem
    {
        private Image m_Image;
        private ToolStripDropDownMenu m_Popup;

        /// <summary>
        /// ButtonItem クラスの新しいインスタンスを初期化します
        /// </summary>
        public ButtonItem()
        {
        }

        /// <summary>
        /// 名前と表示文字列を指定して初期化します
        /// </summary>
        public ButtonItem(string name, string text) : base(name, text)
        {
        }

        /// <summary>ユーザーがカスタマイズできるか（保持するだけ）</summary>
        public bool CanCustomize { get; set; } = true;

        /// <summary>前にグループの区切りを置くか</summary>
        public bool BeginGroup { get; set; }

        /// <summary>チェック状態</summary>
        public bool Checked { get; set; }

        /// <summary>画像</summary>
        public Image Image
        {
            get { return m_Image; }
            set
            {
                m_Image = value;
                OnImageChanged();
            }
        }

        /// <summary>クリックされたときに発生します</summary>
        public event EventHandler Click;

        /// <summary>画像が変わったとき（載せているコントロールが描き直す）</summary>
        internal event EventHandler ImageChanged;

        /// <summary>ポップアップを載せるコントロール</summary>
        internal Control ContainerControl { get; set; }

        /// <summary>画像が変わったことを知らせる</summary>
        internal void OnImageChanged()
        {
            ImageChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>クリックを発生させる</summary>
        internal void RaiseClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>ポップアップを開く直前に子の項目を整える</summary>
        internal virtual void PrepareSubItems()
        {
        }

        /// <summary>子の項目のポップアップが開いているか</summary>
        public override bool Expanded
        {
            get { return m_Popup != null && m_Popup.Visible; }
            set
            {
                if (value == Expanded) return;
                if (value) ShowPopup();
                else ClosePopup();
            }
        }

        /// <summary>
        /// 子の項目をメニューにして ContainerControl の下に開く
        /// </summary>
        private void ShowPopup()
        {
            if (ContainerControl == null) return;
            PrepareSubItems();
            m_Popup?.Dispose();
            m_Popup = new ToolStripDropDownMenu();
            foreach (BaseItem sub in SubItems)
            {
                ButtonItem button = sub as ButtonItem;
                // Sub-items that are not ButtonItem are skipped in this stub, whereas DotNetBar's
                // popup also shows other item kinds such as labels and control containers.
                if (button == null) continue;
                if (button.BeginGroup && m_Popup.Items.Count > 0)
                    m_Popup.Items.Add(new ToolStripSeparator());
                ToolStripMenuItem menuItem = new ToolStripMenuItem(button.Text, button.Image)
                {
                    Name = button.Name,
                    Checked = button.Checked,
                    Available = button.Visible,
                };
                menuItem.Click += (s, e) => button.RaiseClick();
                m_Popup.Items.Add(menuItem);
            }
            m_Popup.Show(ContainerControl, new Point(0, ContainerControl.Height));
        }

        /// <summary>
        /// 開いているポップアップを閉じる
        /// </summary>
        public void ClosePopup()
        {
            if (m_Popup != null && m_Popup.Visible) m_Popup.Close();
        }
    }

    /// <summary>
    /// コントロールを載せる項目
    /// </summary>
    public class ControlContainerItem : BaseItem
    {
        /// <summary>載せるコントロール</summary>
        public Control Control { get; set; }

        /// <summary>
        /// 載せているコントロールの表示を項目の Visible に合わせ、再計算の要求を下ろす
        /// </summary>
        public override void RecalcSize()
        {
            if (Control != null) Control.Visible = Visible;
            base.RecalcSize();
        }
    }
}
