/*
 * Extender provider that gives each SplitContainer a DistanceRegist flag, restores its
 * SplitterDistance through ExtRegistry at run time, and saves it again when the form closes.
 * Containers are recorded in a hashtable whenever CanExtend, the getter or the setter sees them.
 * When the provider has a site that is not in design mode, recording a container also hooks its
 * Layout event. The first Layout that finds a form unhooks itself, subscribes the provider to that
 * form's FormClosed once, and reads the stored distance if the flag is true. On close, every
 * recorded container whose flag is true is written under a section built from the form and
 * container names.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Valsano.Utils;

namespace Valsano.Controls
{
    /// <summary>
    /// 複数のSplitContainerのサイズを記録することができる機能拡張用コンポーネント
    /// </summary>
    [ProvideProperty("DistanceRegist", typeof(Control))]
    public class SplitContainerProvider : System.ComponentModel.Component, System.ComponentModel.IExtenderProvider
    {
        #region ■フィールド

        /// <summary>
        /// Created only by the parameterless constructor; the IContainer constructor leaves it
        /// null, which is why Dispose checks for null.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// A key's presence means the container is already recorded and, outside design mode,
        /// already has the Layout handler, so the handler is never attached twice.
        /// </summary>
        private Hashtable baseItems; // System.Windows.Forms.SplitContainer - bool
        /// <summary>
        /// One flag per provider, so only the form found by the first Layout that reaches this
        /// point gets the FormClosed handler; containers on other forms are still enumerated at
        /// close, but nothing triggers a save when their own forms close.
        /// </summary>
        private bool registedFormClosed;

        #endregion

        #region □コンストラクタ

        /// <summary>
        /// 既定のコンストラクタ
        /// </summary>
        public SplitContainerProvider()
        {
            InitializeComponent();
            this.baseItems = new Hashtable();
        }

        /// <summary>
        /// IContainerインスタンスを受けるコンストラクタ
        /// </summary>
        public SplitContainerProvider(System.ComponentModel.IContainer container)
        {
            // A null container is accepted here and simply skips site registration.
            if (container != null)
            {
                container.Add(this);
            }

            // InitializeComponent is not called on this path, so components stays null.
            this.baseItems = new Hashtable();
        }

        #endregion

        #region ■メソッド（オーバーライド）

        /// <summary>
        /// リソースを開放する
        /// </summary>
        /// <param name="disposing">Disposeメソッドが呼ばれたか、ファイナライザによって呼ばれたかを示す値</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region ■メソッド

        /// <summary>
        /// デザイナに必要なメソッド
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #region □IExtenderProviderを実装するメソッド

        /// <summary>
        /// 拡張先のコントロールクラスかどうかを返す
        /// <param name="target">拡張対象のインスタンス</param>
        /// <remarks>SplitContainerの場合は登録してからtrueを返す</remarks>
        /// </summary>
        bool System.ComponentModel.IExtenderProvider.CanExtend(object target)
        {
            // Recording the container here means the designer's query alone creates its entry with
            // the default flag false.
            if (target is SplitContainer)
            {
                this.RegistSplitContainer((SplitContainer)target);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 管理用のハッシュテーブルに SplitContainer を登録する
        /// </summary>
        /// <param name="baseWidget"></param>
        private void RegistSplitContainer(SplitContainer baseWidget)
        {
            // The Contains check keeps Hashtable.Add from throwing on a repeat call and prevents a
            // second Layout subscription.
            if (!this.baseItems.Contains(baseWidget))
            {
                this.baseItems.Add(baseWidget, false);// ハッシュテーブルにSplitContainerを登録する

                // 実行時はLayoutイベントでSplitterDistanceの値を読み込む。
                if (this.Site != null && !this.Site.DesignMode)
                {
                    baseWidget.Layout += this.BaseWidget_Layout;
                }
            }
        }


        /// <summary>
        /// Layoutイベントが発生したときの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseWidget_Layout(object sender, LayoutEventArgs e)
        {
            SplitContainer baseWidget = (SplitContainer)sender;
            // Before the container is placed on a form, FindForm returns null and the handler
            // stays subscribed, so the next Layout tries again.
            Form form = baseWidget.FindForm();

            // このコントロールがフォームに結合されていない場合は先に進まない
            if (form == null)
            {
                return;
            }

            // Layoutイベントは一度だけ処理する
            baseWidget.Layout -= this.BaseWidget_Layout;

            // Formのクローズイベントを登録する
            if (!registedFormClosed)
            {
                // Subscribing before the distance is restored ensures that a restored container is
                // also saved on close.
                form.FormClosed += this.Form_FormClosed;
                registedFormClosed = true;
            }

            // コントロールを設定する
            initSetting(baseWidget, this.GetDistanceRegist(baseWidget));
        }

        /// <summary>
        /// Form.FormClosedイベントが発生したときの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // スプリッターの位置をレジストに保存する
            foreach (SplitContainer baseWidget in this.baseItems.Keys)
            {
                // GetDistanceRegist re-runs registration, but every key here is already present,
                // so it only returns the stored flag; containers with the flag false return early
                // inside writeSetting.
                this.writeSetting(baseWidget, this.GetDistanceRegist(baseWidget));
            }
        }

        #endregion ---↑

        /// <summary>
        /// 該当コントロールの保存設定を取得する
        /// </summary>
        /// <param name="control"></param>
        private bool GetRegistExcute(Control control)
        {
            // The control must be a SplitContainer, or the cast fails; registering first
            // guarantees the hashtable holds a value to unbox, false for a container seen for the
            // first time.
            this.RegistSplitContainer((SplitContainer)control);
            return (bool)this.baseItems[control];
        }

        /// <summary>
        /// 該当コントロールの保存設定を設定する
        /// </summary>
        /// <param name="control"></param>
        /// <param name="value"></param>
        private void SetRegistExcute(Control control, bool value)
        {
            this.RegistSplitContainer((SplitContainer)control);
            this.baseItems[control] = value;
        }

        /// <summary>
        /// レジストからスプリッターの位置を読み込んで設定する
        /// </summary>
        /// <param name="baseWidget"></param>
        /// <param name="regist"></param>
        private void initSetting(SplitContainer baseWidget, bool regist)
        {
            Form form = baseWidget.FindForm();
            // Without a form no section name can be built, and a false flag means the user opted
            // out of restoring.
            if (form == null || !regist)
            {
                return;
            }

            ExtRegistry registry = new ExtRegistry();
            registry.Section = this.GetSectionName(form, baseWidget);
            // The section is unique per form and container, so several containers on one form keep
            // separate values.
            baseWidget.SplitterDistance = registry.ReadInteger("SplitterDistance", baseWidget.SplitterDistance);
        }

        /// <summary>
        /// スプリッターの位置をレジストに書き込む
        /// </summary>
        /// <param name="baseWidget"></param>
        /// <param name="regist"></param>
        private void writeSetting(SplitContainer baseWidget, bool regist)
        {
            Form form = baseWidget.FindForm();
            if (form == null || !regist)
            {
                return;
            }

            ExtRegistry registry = new ExtRegistry();
            registry.Section = this.GetSectionName(form, baseWidget);
            registry.WriteInteger("SplitterDistance", baseWidget.SplitterDistance);
        }

        /// <summary>
        /// レジストのセクション名を取得する
        /// </summary>
        /// <param name="form"></param>
        /// <param name="baseWidget"></param>
        private string GetSectionName(Form form, SplitContainer baseWidget)
        {
            // For a form named MainForm and a container named splitMain this yields
            // WinPos\MainForm\splitMain; an unnamed container throws, and that exception surfaces
            // from the Layout or FormClosed handler that triggered the call.
            string section = "WinPos\\" + form.Name + "\\";
            if (string.IsNullOrEmpty(baseWidget.Name))
            {
                throw new Exception("GetSectionName SplitContainerのNameが設定されていません。");
            }
            return section + baseWidget.Name;
        }

        #endregion ---↑

        #region □プロパティ

        /// <summary>
        /// <para>
        /// FormClosedイベンで該当コントロールのスプリッタ位置をレジストに保存するか取得する
        /// </para>
        /// <para>
        /// 初期値（False）
        /// </para>
        /// </summary>
        /// <param name="control"></param>
        [DefaultValue(false)]
        [Description("スプリッターの位置を復旧するかを設定します。")]
        [Category("SplitContainerProvider")]
        public bool GetDistanceRegist(Control control)
        {
            // Together with SetDistanceRegist and the ProvideProperty attribute, this getter forms
            // the DistanceRegist property that the designer shows on each extended control.
            return this.GetRegistExcute(control);
        }

        /// <summary>
        /// <para>
        /// FormClosedイベントで該当コントロールのスプリッタ位置をレジストに保存するかを設定する
        /// </para>
        /// <para>
        /// 初期値（False）
        /// </para>
        /// </summary>
        /// <param name="control"></param>
        public void SetDistanceRegist(Control control, bool value)
        {
            // Takes effect at the next Layout restore or the next FormClosed save; it does not
            // move the splitter immediately.
            this.SetRegistExcute(control, value);
        }

        #endregion ---↑
    }
}
