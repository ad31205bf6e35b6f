/*
 * Warns the user when the Excel add-in menu fails to load and, after Excel is shown, opens a help
 * topic that matches the failure. SetAddInLoadCheckEvents stores the menu and application names
 * used in the messages and subscribes two static handlers. OnLoadAddIn picks a message and a help
 * ID from the reported load state. OnAfterExcelShow then uses that ID and clears it, so the two
 * handlers share one static field and depend on firing in that order. Marker files in two folders
 * can suppress all messages or only the loading-error one.
 */
using System;
using System.Threading;
using System.IO;
using Valsano.Utils;
using Valsano.Utils.Office.Excel;

namespace Valsano.DekiSpart
{
    /// <summary>
    /// アドインの読み込みチェック関連のクラス
    /// </summary>
    public class ExcelAddInManager
    {
        // アドインの読み込みに失敗した場合でも、メッセージを表示するかの判定定数
        private enum AddInLoadMessageState
        {
            /// <summary>
            /// Ordered from least to most suppressed; GetAddInLoadState lets a stronger marker
            /// found in either folder win.
            /// </summary>
            Display = 0,
            NoDisplay_LoadingError = 1,
            NoDisplay_All = 2
        }

        /// <summary>
        /// Base name of the marker files: NoAddInMsgAll.dat suppresses every message, and
        /// NoAddInMsg.dat suppresses only the loading-error message.
        /// </summary>
        private const string _noAddInMsg = "NoAddInMsg";

        //アドインのタグメニュー名
        private static string _addInMenuName = "";
        //アドインアプリ名
        private static string _appName = "";

        private static string _errorHelpIDOfDisabledItem = "";   // Excelメニューのアドインが無効の時のヘルプ:カスタマイズ設定問題のIDを設定
        private static string _errorHelpIDOfSecurity = "";        // 信頼されたソースが不足している時の参照ヘルプIDを設定
        /// <summary>
        /// Set by OnLoadAddIn and read then cleared by OnAfterExcelShow; an empty value means no
        /// help is opened.
        /// </summary>
        private static string _excelAddInHelpID = "";

        /// <summary>
        /// Excel起動イベント等の設定
        /// </summary>
        public static void SetAddInLoadCheckEvents(String addInMenuName, String appName)
        {
            // Stored before subscribing, since the handlers build their message text from these
            // static names.
            _addInMenuName = addInMenuName;
            _appName = appName;
            // アドインの起動イベント設定
            LormedorExcelAddInManager.OnLoadAddIn += new LormedorExcelAddInManager.OnLoadAddInDelegate(OnLoadAddIn);
            // Each call adds another subscription, so calling this twice without
            // RemoveAddInLoadCheckEvents makes each handler run twice per event.
            LormedorExcelAddInManager.OnAfterExcelShow += new LormedorExcelAddInManager.OnExcelExecuteDelegate(OnAfterExcelShow);
        }

        /// <summary>
        /// Excel起動イベント等の削除
        /// </summary>
        public static void RemoveAddInLoadCheckEvents()
        {
            // Removal works with a new delegate because delegates to the same static method
            // compare equal.
            LormedorExcelAddInManager.OnLoadAddIn -= new LormedorExcelAddInManager.OnLoadAddInDelegate(OnLoadAddIn);
            LormedorExcelAddInManager.OnAfterExcelShow -= new LormedorExcelAddInManager.OnExcelExecuteDelegate(OnAfterExcelShow);
        }

        public static void SetAddInErrorHelpID_DisabledItem(String helpId)
        {
            _errorHelpIDOfDisabledItem = helpId;
        }
        public static void SetAddInErrorHelpID_Security(String helpID)
        {
            _errorHelpIDOfSecurity = helpID;
        }

        /// <summary>
        /// アドインメニューの読み込み状態でメッセージを表示するかの判定を行う
        /// </summary>
        private static void OnLoadAddIn(LormedorExcelAddInManager.AddInLoadState state, IWaitAnimation excelWaitCursor)
        {
            String message = "";
            // Reset first so a help ID left from an earlier load is not reopened after this one.
            _excelAddInHelpID = "";

            // アドインの読み込みに失敗した場合でも、メッセージを表示しないようにチェック
            AddInLoadMessageState addInState = GetAddInLoadState();
            // The suppress-all state returns before a help ID is set, so no help opens after Excel
            // is shown either.
            if (addInState == AddInLoadMessageState.NoDisplay_All)
            {
                return;
            }

            switch (state)
            {
                case LormedorExcelAddInManager.AddInLoadState.CannotUseItem:
                    message = "「 " + _addInMenuName + " 」メニューが正常に読み込めませんでした。" + "\n" +
                              "ヘルプの手順に従い、復旧してください。" + "\n\n" +
                              "Excelを起動します。";
                    _excelAddInHelpID = _errorHelpIDOfDisabledItem;
                    break;
                case LormedorExcelAddInManager.AddInLoadState.BlockSecuritySetting:
                    message = "「 " + _addInMenuName + " 」メニューが正常に読み込めませんでした。" + "\n"
                        + "ヘルプの手順に従いExcelの設定を変更した後に、Excelを再起動してください。" + "\n\n"
                        + "Excelを起動します。";
                    _excelAddInHelpID = _errorHelpIDOfSecurity;
                    break;
                // Loading errors set no help ID, so OnAfterExcelShow opens nothing for this state
                // even when the message is shown.
                case LormedorExcelAddInManager.AddInLoadState.LoadingError:
                    // ロード失敗の警告を非表示にしていない時だけ
                    if (addInState != AddInLoadMessageState.NoDisplay_LoadingError)
                    {
                        message = "「 " + _addInMenuName + " 」メニューが読み込めませんでした。" + "\n" +
                                    "「 " + _appName + " 」の再インストールが必要です。" + "\n\n" +
                                    "Excelを起動します。";
                    }
                    break;
                case LormedorExcelAddInManager.AddInLoadState.Loaded:
                default:
                    break;
            }
            if (message != "")
            {
                // The wait animation is closed before the modal message box appears.
                if (excelWaitCursor != null)
                {
                    excelWaitCursor.CloseWaitAnimation();
                }
                MessageBoxEx.Show(message);
            }
        }

        /// <summary>
        /// アドインの読み込みに失敗した場合でも、メッセージを表示するかの判定を取得
        /// </summary>
        private static AddInLoadMessageState GetAddInLoadState()
        {
            AddInLoadMessageState state = AddInLoadMessageState.Display;
            // The common files folder is checked first. If it suppresses everything, the ConstPlan
            // folder is not consulted.
            state = GetAddInLoadState(KsEnvironment.GetCommonFilesPath() + @"ExcelAddIn\");
            if (state != AddInLoadMessageState.NoDisplay_All)
            {
                AddInLoadMessageState tmpState = GetAddInLoadState(KsEnvironment.GetLormedorPath() + @"ConstPlan\");
                // A non-Display result from the ConstPlan folder replaces the first result. For
                // example, NoAddInMsg.dat in the common folder and NoAddInMsgAll.dat in ConstPlan
                // gives NoDisplay_All, while a ConstPlan folder with no marker keeps the common
                // folder's result.
                if (tmpState != AddInLoadMessageState.Display)
                {
                    state = tmpState;
                }
            }
            return state;
        }

        /// <summary>
        /// アドインの読み込みに失敗した場合でも、メッセージを表示するかの判定を取得
        /// </summary>
        private static AddInLoadMessageState GetAddInLoadState(string addInPath)
        {
            //全てのアプリの警告を非表示
            if (File.Exists(addInPath + _noAddInMsg + "All.dat"))
            {
                return AddInLoadMessageState.NoDisplay_All;
            }
            //ロード失敗の警告を非表示
            if (File.Exists(addInPath + _noAddInMsg + ".dat"))
            {
                return AddInLoadMessageState.NoDisplay_LoadingError;
            }
            return AddInLoadMessageState.Display;
        }

        // EXCEL起動後、ヘルプを起動
        private static void OnAfterExcelShow()
        {
            if (_excelAddInHelpID != "")
            {
                // Waits 500 ms on the calling thread before opening help, and only when an ID is
                // pending. Help opens only if the help file exists.
                Thread.Sleep(500);
                if (File.Exists(KsApplication.HelpFile))
                {
                    HelpUtility.ShowHelpTopicID(KsApplication.HelpFile, _excelAddInHelpID);
                }
            }
            // Cleared in every case, so help opens at most once per add-in load event.
            _excelAddInHelpID = "";
        }
    }
}
