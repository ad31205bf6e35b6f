/*
 * An extender provider that gives each Panel, except SplitterPanel, four flags choosing whether
 * its left, top, width and height are restored from and saved to an ExtRegistry section. The flags
 * are kept per panel in a Hashtable of PANEL_REG_DATA, and any Get or Set call registers the panel
 * first. At run time a registered panel waits for its first layout on a form, then loads its
 * stored bounds once and hooks the form's FormClosed, whose handler saves all registered panels.
 * The section name is built from the form and panel names, and a panel without a Name throws.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
// ---
using Valsano.Win32;
using Valsano.Utils;

namespace Valsano.Controls
{
    [
        ProvideProperty("LeftRegist", typeof(Control)),
        ProvideProperty("TopRegist", typeof(Control)),
        ProvideProperty("WidthRegist", typeof(Control)),
        ProvideProperty("HeightRegist", typeof(Control)),
    ]
    public class PanelProvider : System.ComponentModel.Component, IExtenderProvider
    {
        #region Constractor & Dispose

        public PanelProvider()
        {
            InitializeComponent();

            // Maps each registered panel to its PANEL_REG_DATA.
            m_Hashtable = new Hashtable();
        }

        public PanelProvider(System.ComponentModel.IContainer container)
        {
            if (container != null)
            {
                container.Add(this);
            }

            this.m_Hashtable = new Hashtable();            
        }

        // ---

        /// <summary>
        /// コンポーネントが使用しているリソースをクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region コンポーネントデザイナで生成されたコード

        private System.ComponentModel.Container components = null;

        // ---

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion

        #region IExtenderProvider メンバ

        bool IExtenderProvider.CanExtend(Object target)
        {
            // form を listening である旨を宣言
            if (target is Panel && !(target is SplitterPanel))
            {
                InitPanelExt((Panel)target);

                return true;
            }
            return false;

            /*
             * CanExtend は、コンポーネントがターゲットに影響を与えることができるか
             * どうかを決定するのに呼び出されます。 ターゲットが拡張プロパティを
             * 提供できる場合はブール値の真でリターンします。 これは、フォーム上の
             * 全てのターゲットコントロールで呼び出されます。
             */
        }
        #endregion

        #region プロパティ

        private void InitPanelExt(Panel control)
        {
            // A panel is added only once; later calls keep its existing flags.
            if (!m_Hashtable.Contains(control))
            {
                m_Hashtable.Add(control, new PANEL_REG_DATA());

                // Panel が open されるまで
                if (Site != null && !Site.DesignMode)
                {
                    // The Layout hook is attached only when the provider is sited outside design
                    // mode, so the designer never loads or saves bounds.
                    control.Layout += new LayoutEventHandler(Control_Layout);
                }
            }
        }
        private Hashtable m_Hashtable;

        #endregion


        // ---

        private void Control_Layout(object sender, LayoutEventArgs e)
        {
            // パネルで layout につながるのは limit されているため、
            // form.open を リスニングする
            Panel panel = (Panel)sender;
            Form formParent = panel.FindForm();
            // A panel not yet on a form keeps its Layout hook and tries again on the next layout.
            if (formParent == null)
            {
                // マネージドなコードで描画されているフォームではない場合
                return;
            }

            // Unhooking before loading makes the load happen only once per panel.
            panel.Layout -= new LayoutEventHandler(Control_Layout);

            if (!m_IsFormClosed)
            {
                // The flag belongs to the provider, so FormClosed is hooked only on the form of
                // the first panel to lay out, and that handler saves every registered panel.
                formParent.FormClosed += new FormClosedEventHandler(Form_FormClosed);
                m_IsFormClosed = true;
            }

            // 読み込みは 1回
            PANEL_REG_DATA regInfo = GetPanelExtProperty(panel);
            LoadLocation(panel, regInfo);
        }

        bool m_IsFormClosed = false;

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // SaveLocation skips panels whose flags are all false or which are no longer on a
            // form.
            foreach (Panel panel in m_Hashtable.Keys)
            {
                PANEL_REG_DATA regInfo = GetPanelExtProperty(panel);
                SaveLocation(panel, regInfo);
            }
        }



        [
            System.ComponentModel.DefaultValue(false),
            System.ComponentModel.Category("PanelProvider"),
            System.ComponentModel.Description("パネルの左位置を表示時に復旧するかを設定します。")
        ]
        public bool GetLeftRegist(Control control)
        {
            PANEL_REG_DATA regInfo = GetPanelExtProperty(control);

            return regInfo.LeftRegist;
        }

        public void SetLeftRegist(Control control, bool value)
        {
            // PANEL_REG_DATA is a struct boxed in the Hashtable, so each setter reads a copy,
            // changes it and writes it back; changing the copy alone would be lost.
            PANEL_REG_DATA regInfo = GetPanelExtProperty(control);
            regInfo.LeftRegist = value;
            SetPanelExtProperty(control, regInfo);
            /*
             * Set メソッドは、今回のように値の処理やデータの保存を自分で
             * 処理したいときのために実装するメソッドです。
             */
        }


        [
            System.ComponentModel.Category("PanelProvider"),
            System.ComponentModel.DefaultValue(false),
            System.ComponentModel.Description("パネルの上位置を表示時に復旧するかを設定します。")
        ]
        public bool GetTopRegist(Control control)
        {
            PANEL_REG_DATA regInfo = GetPanelExtProperty(control);
            return regInfo.TopRegist;
        }

        public void SetTopRegist(Control control, bool value)
        {
            PANEL_REG_DATA regInfo = GetPanelExtProperty(control);
            regInfo.TopRegist = value;
            SetPanelExtProperty(control, regInfo);
        }


        [
            System.ComponentModel.Category("PanelProvider"),
            System.ComponentModel.DefaultValue(false),
            System.ComponentModel.Description("パネルの幅を表示時に復旧するかを設定します。")
        ]
        public bool GetWidthRegist(Control control)
        {
            PANEL_REG_DATA regInfo = GetPanelExtProperty(control);
            return regInfo.WidthRegist;
        }

        public void SetWidthRegist(Control control, bool value)
        {
            PANEL_REG_DATA regInfo = GetPanelExtProperty(control);
            regInfo.WidthRegist = value;
            SetPanelExtProperty(control, regInfo);
        }


        [
            System.ComponentModel.Category("PanelProvider"),
            System.ComponentModel.DefaultValue(false),
            System.ComponentModel.Description("パネルの高さを表示時に復旧するかを設定します。")
        ]
        public bool GetHeightRegist(Control control)
        {
            PANEL_REG_DATA regInfo = GetPanelExtProperty(control);
            return regInfo.HeightRegist;
        }

        public void SetHeightRegist(Control control, bool value)
        {
            PANEL_REG_DATA regInfo = GetPanelExtProperty(control);
            regInfo.HeightRegist = value;
            SetPanelExtProperty(control, regInfo);
        }

        /// <summary>
        /// Per-panel flags; when all are false the panel is never read or written.
        /// </summary>
        public struct PANEL_REG_DATA
        {
            public bool LeftRegist;
            public bool TopRegist;
            public bool WidthRegist;
            public bool HeightRegist;
        }

        private PANEL_REG_DATA GetPanelExtProperty(Control Control)
        {
            // The cast throws InvalidCastException for a control that is not a Panel.
            InitPanelExt((Panel)Control);
            return (PANEL_REG_DATA)m_Hashtable[Control];
        }

        private void SetPanelExtProperty(Control Control, PANEL_REG_DATA Value)
        {
            InitPanelExt((Panel)Control);
            m_Hashtable[Control] = Value;
        }

        private bool IsRegist(PANEL_REG_DATA regInfo)
        {
            return regInfo.LeftRegist
                || regInfo.TopRegist
                || regInfo.WidthRegist
                || regInfo.HeightRegist;
        }

        // ---
        private void LoadLocation(Panel control, PANEL_REG_DATA regInfo)
        {
            Form formParent = control.FindForm();
            if (formParent == null || !IsRegist(regInfo))
            {
                return;
            }

            ExtRegistry reg = new ExtRegistry();
            reg.Section = GetSectionName(formParent, control);

            // デフォルト値を先に入手しておく
            // ---

            Point rPos = control.Location;
            // Each enabled value is read with the panel's current value passed as ReadInteger's
            // default, and disabled values keep the current value. For example, with only
            // WidthRegist set, a panel at (10, 20) sized 200x100 keeps its position and height and
            // takes its width from ReadInteger.
            if (regInfo.TopRegist)
            {
                rPos.Y = reg.ReadInteger("Top", rPos.Y);
            }
            if (regInfo.LeftRegist)
            {
                rPos.X = reg.ReadInteger("Left", rPos.X);
            }

            Size rSize = control.Size;
            if (regInfo.WidthRegist)
            {
                rSize.Width = reg.ReadInteger("Width", rSize.Width);
            }
            if (regInfo.HeightRegist)
            {
                rSize.Height = reg.ReadInteger("Height", rSize.Height);
            }

            Rectangle rNewRect = new Rectangle(rPos.X, rPos.Y, rSize.Width, rSize.Height);

            // All four values are applied in a single SetBounds call.
            control.SetBounds(rNewRect.X, rNewRect.Y, rNewRect.Width, rNewRect.Height);
        }

        private void SaveLocation(Panel control, PANEL_REG_DATA regInfo)
        {
            Form formParent = control.FindForm();
            if (formParent == null || !IsRegist(regInfo))
            {
                return;
            }

            ExtRegistry reg = new ExtRegistry();
            reg.Section = GetSectionName(formParent, control);

            // ---

            Point rNewPos = control.Location;
            // Only enabled values are written, so stored entries for disabled ones are left as
            // they were.
            if (regInfo.TopRegist)
            {
                reg.WriteInteger("Top", rNewPos.Y);
            }
            if (regInfo.LeftRegist)
            {
                reg.WriteInteger("Left", rNewPos.X);
            }

            Size rNewSize = control.Size;
            if (regInfo.WidthRegist)
            {
                reg.WriteInteger("Width", rNewSize.Width);
            }
            if (regInfo.HeightRegist)
            {
                reg.WriteInteger("Height", rNewSize.Height);
            }
        }

        private string GetSectionName(Form form, Panel control)
        {
            // For example, form MainForm and panel panel1 give the section WinPos\MainForm\panel1.
            string section = "WinPos\\" + form.Name + "\\";
            if (String.IsNullOrEmpty(control.Name))
            {
                throw new System.Exception("GetSectionName PanelのNameが設定されていません。");
            }
            return section + control.Name;
        }


    }
}
