/*
 * Command that shows a WinForms UserControl in an Excel custom task pane. Execute gets the control
 * from the subclass and asks the pane manager whether it is already hosted. It then either reuses
 * the existing pane, or adds a new one titled with the command title and subscribes to its close
 * event. In both cases the subclass hook runs before the pane is made visible, and the UI state is
 * refreshed afterwards. Terminate, Sleep and a pane close only hide the pane and never remove it,
 * so a later Execute finds it again. CustomPaneControl and Application must be set before Execute.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using Valsano.Utils.Office.Excel;
using Valsano.Utils.Office.Excel.Interface;
using Valsano.Utils.Office.Excel.Control;

namespace Valsano.Utils.Office.Excel.Command
{
    /// <summary>
    /// EXCEL用ユーザーコントロールコマンド用の基底コマンドクラス
    /// </summary>
    public abstract class ExcelBaseUserControlCommand : ExcelBaseCommand
        , IExcelUserControlCommand
    {
        #region IUserControlCommand メンバ

        /// <summary>
        /// ユーザーコントロールのインスタンスを返す
        /// 固定のIDが与えられるので、タスクパネルの不正な追加が防止される
        /// </summary>
        protected abstract UserControl GetUserControlInstans();

        /// <summary>
        /// カスタムパネルマネージャー
        /// </summary>
        protected IExcelCustomTaskPaneManager customPaneControl;

        /// <summary>
        /// ユーザーコントロールコマンドは複数のExcelに対して常時表示可能か
        /// </summary>
        public abstract bool MultiWindow
        {
            get;
        }

        /// <summary>
        /// ユーザーコントロール
        /// </summary>
        public UserControl UserControl
        {
            get
            {
                return userControl;
            }
        }

        /// <summary>
        /// コントロールパネル
        /// </summary>
        public IExcelCustomTaskPaneManager CustomPaneControl
        {
            get
            {
                return customPaneControl;
            }
            set
            {
                this.customPaneControl = value;
            }
        }
        #endregion

        /// <summary>
        /// ユーザーコントロール
        /// </summary>
        private UserControl userControl;

        /// <summary>
        /// 実行
        /// </summary>
        /// <returns></returns>
        public override Boolean Execute(object lParam)
        {
            // Stores lParam through the base; the base's false result is ignored, and this
            // override returns true.
            base.Execute(lParam);
            userControl = GetUserControlInstans();
            IExcelCustomTaskPane customTaskPane = null;
            if (customPaneControl.Contains(userControl) == true)
            {
                //すでに存在していたら取得
                customTaskPane = GetCustomPane();
                OnBeforeShownCustomTaskPane(customTaskPane);
                customTaskPane.Visible = true;
            }
            else
            {
                //コントロールを新規に配置
                customTaskPane = customPaneControl.Add(userControl, base.CommandTitle);
                OnBeforeShownCustomTaskPane(customTaskPane);
                // The close handler is attached only when the pane is first created, so showing an
                // existing pane again does not subscribe it a second time.
                customTaskPane.OnClosedCustomTaskPane += OnCloseExcelCustomTaskPane;
                customTaskPane.Visible = true;
            }
            // Recomputes the control's Enabled state from the application's current UI condition
            // right after the pane is shown.
            OnUpdateUI(Application.UICondition);
            return true;
        }
        /// <summary>
        /// カスタムペインを閉じる
        /// </summary>
        public override void Terminate()
        {
            // GetCustomPane returns null once the control is disposed, and in that case nothing is
            // hidden.
            IExcelCustomTaskPane customTaskPane = GetCustomPane();
            if (customTaskPane != null)
            {
                customTaskPane.Visible = false;
            }
        }
        /// <summary>
        /// カスタムタスクペイン内のコントロールが閉じられた時に実行されるコントロールイベント
        /// </summary>
        public virtual void OnCloseExcelCustomTaskPane(IExcelCustomTaskPane panel)
        {
            // Closing the pane only puts the command to sleep by hiding the pane; the command is
            // not terminated.
            Sleep();
        }

        //終了時　ブック保存時等に呼ばれる
        public override void DoExit()
        {
            // Only defers to the base, which hands the command to the command manager for
            // termination.
            base.DoExit();
        }

        /// <summary>
        /// コマンドを休止状態にする
        /// </summary>
        public virtual void Sleep()
        {
            IExcelCustomTaskPane customTaskPane = GetCustomPane();
            if (customTaskPane != null)
            {
                customTaskPane.Visible = false;
            }
        }
        /// <summary>
        /// カスタムペインを取得する
        /// </summary>
        /// <returns></returns>
        protected IExcelCustomTaskPane GetCustomPane()
        {
            // Reports no pane once the control has been disposed, without asking the manager;
            // Terminate and Sleep check for that null.
            if (userControl.IsDisposed)
            {
                return null;
            }
            return customPaneControl.GetCustomPane(userControl);
        }
        /// <summary>
        /// カスタムタスクペインを表示する前に処理をします
        /// </summary>
        protected virtual void OnBeforeShownCustomTaskPane(IExcelCustomTaskPane customTaskPane)
        {
        }
        #region IExcelCommand メンバ

        /// <summary>
        /// UI状態変更イベント
        /// </summary>
        /// <param name="condition">状態</param>
        public override void OnUpdateUI(IExcelUICondition condition)
        {
            // The control is enabled only when the condition allows both opening a file and
            // inserting a cell; if either is false, the whole control is disabled.
            userControl.Enabled = condition.CanOpenFile() && condition.CanInsertCell();  
        }

        /// <summary>
        /// RibbonコンポーネントがBackStageViewの表示を表示状態にに切り替わった
        /// </summary>
        public virtual void OnBackStageShow()
        {
        }
        /// <summary>
        /// RibbonコンポーネントがBackStageViewの表示を非表示状態に切り替わった
        /// </summary>
        public virtual void OnBackStageHide()
        {
        }
        /// <summary>
        /// 単独実行コマンドの前
        /// </summary>
        public virtual void OnBeforeExecuteSingleCommand(ref bool cancel)
        {
        }
        /// <summary>
        /// 関連付けされているコマンド群
        /// </summary>
        public virtual List<Type> RelatedCommands
        {
            get
            {
                // A new empty list is returned on each read, so adding to it has no effect on the
                // command.
                return new List<Type>();
            }
        }

        #endregion
    }
}
