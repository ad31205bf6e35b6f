using System.Windows.Forms;

namespace Valsano.Install.Utils
{
    /// <summary>
    /// ダウンロード・インストールの進捗表示（進捗画面が実装する）
    /// </summary>
    public interface IInstallProgress
    {
        /// <summary> 進捗画面のオーナー（タスクバー進捗の表示先） </summary>
        Form Owner { get; set; }

        /// <summary> 処理名 </summary>
        string Process { get; set; }

        /// <summary> 処理中の製品名 </summary>
        string Content { get; set; }

        /// <summary> 進捗状況 </summary>
        string State { get; set; }

        /// <summary> 補足（サブインストーラ名） </summary>
        string Comment { get; set; }

        /// <summary> 進捗の現在値 </summary>
        long ProgressValue { get; set; }

        /// <summary> 進捗の最大値 </summary>
        long ProgressMax { get; set; }

        /// <summary> 表示中か </summary>
        bool Visible { get; set; }

        /// <summary> キャンセルされたか </summary>
        bool Cancel { get; set; }

        /// <summary> インストーラの終了を表示状態に応じて待機するか </summary>
        bool ProcessWait { get; set; }
    }
}
