/*
 * Abstract toolbar item that hosts a panel holding an optional caption label with a subclass-built
 * input control beside it. Focus on the panel is passed to the input control, and hovering the
 * label runs the item's hover handling. Changing Text or ControlWidth marks the size as stale, so
 * RecalcSize redoes the layout.
 */
using System;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using System.ComponentModel;

namespace Valsano.Controls
{
    public abstract class ControlContainerItemEx : ControlContainerItem
    {
        /// <summary>
        /// Called from the base constructor, before any subclass constructor body runs. The
        /// returned control is used with no null check.
        /// </summary>
        protected abstract Control CreateControl();
        private Label lblTitle;

        private Panel _controlPanel;
        private Control _inputControl;
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public Control Control {
            get;
            set;
        }
        public override string Text {
            get {
                return base.Text;
            }
            set {
                base.Text = value;
                lblTitle.Text = value;

                m_NeedRecalcSize = true;    //再描画するため
            }
        }
        public ControlContainerItemEx() {
            InitializeComponent();            
        }

        private void InitializeComponent() {
            this._controlPanel = new Panel();

            lblTitle = new Label() { AutoSize = true };

            _inputControl = CreateControl();

            _controlPanel.Controls.Add(lblTitle);
            _controlPanel.Controls.Add(_inputControl);

            _controlPanel.GotFocus += new EventHandler(_controlPanel_GotFocus);
            lblTitle.MouseHover += new EventHandler(lblTitle_MouseHover);
            base.Control = _controlPanel;
        }

        //入力コントロールにフォーカスを与える
        void _controlPanel_GotFocus(object sender, EventArgs e) {
            _inputControl.Focus();
        }

        //InternalMouseHoverを呼ぶイベントハンドラ
        void lblTitle_MouseHover(object sender, EventArgs e) {
            InternalMouseHover();
        }

        public int ControlWidth {
            get {
                return _inputControl.Width;
            }
            set {
                _inputControl.Width = value;
                m_NeedRecalcSize = true;   
            }
        }

        /// <summary>
        /// Example: a label 40 wide and 20 high with a control 50 wide and 24 high gives a 90 by 24
        /// panel, with the control at left 40, top 0 and the label at top 2. An empty title hides
        /// the label and puts the control at left 0.
        /// </summary>
        public override void RecalcSize() {
            //ラベルとコントロールの幅の合計を横幅にする
            var labelWidth = string.IsNullOrEmpty(lblTitle.Text) ? 0 : lblTitle.Width;
            _controlPanel.Width = labelWidth + _inputControl.Width;
            _controlPanel.Height = Math.Max(_inputControl.Height, lblTitle.Height);

            //レイアウト
            _inputControl.Left = labelWidth;
            _inputControl.Top = (_controlPanel.Height - _inputControl.Height) / 2;

            lblTitle.Visible = (labelWidth > 0);
            if (lblTitle.Visible) {
                lblTitle.Left = 0;
                lblTitle.Top = (_controlPanel.Height - lblTitle.Height) / 2;
            }

            base.RecalcSize();
        }

    }
}
