/*
 * Describes one disposable Excel custom task pane that displays a UserControl, with settable
 * visibility, enablement, width and height, a read-only caption, and a close callback of the
 * Event_ClosedCustomPane type that is handed the pane itself.
 */
using System;
using System.Windows.Forms;
using Valsano.Utils.Office.Excel.Interface;

namespace Valsano.Utils.Office.Excel.Control
{
	 public delegate void Event_ClosedCustomPane(IExcelCustomTaskPane customPane);
    /// <summary>
    /// Excelのカスタムタスクペインを管理するインターフェース
    /// コンポーネント指向で使用してほしいので、ユーザーコントロールをコンストラクタでもらう形式とする
    /// </summary>
    public interface IExcelCustomTaskPane : IDisposable
    {
        IExcelApplication Application { get; }
        /// <summary>
        /// 表示内容となる基底ユーザーコントロール
        /// </summary>
        UserControl UserControl { get; }
        /// <summary>
        /// カスタムタスクペインの表示・非表示
        /// </summary>
        bool Visible { get; set; }
        bool Enabled { get; set; }
        /// <summary>
        /// カスタムタスクペインのタイトル
        /// </summary>
        string Caption { get; }
        /// <summary>
        /// カスタムタスクペインの幅
        /// </summary>
        int Width { get; set; }
        /// <summary>
        /// カスタムタスクペインの高さ
        /// </summary>
        int Height { get; set; }
        /// <summary>
        /// This is a settable delegate property rather than an event, so plain assignment replaces
        /// any earlier handler, while += still combines handlers through get and set.
        /// </summary>
        Event_ClosedCustomPane OnClosedCustomTaskPane { get; set; }
    }
}
