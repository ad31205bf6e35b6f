/*
 * Holds the installer's Japanese user-facing texts as shared read-only strings. They cover button
 * and launch labels, dialog guidance, download and install results, key code download errors, and
 * maintenance or network notices. Some are format templates, and some are built by joining text
 * with Environment.NewLine.
 */
namespace Valsano.Install.Model
{
    using System;

    public class MessageConsts
    {
        /// <summary>
        /// Labels for launching the program and launching the proxy settings.
        /// </summary>
        public static readonly string CONTENT_APPLICATIONEXECUTE = "プログラム 起動";
        public static readonly string CONTENT_PROXYEXECUTE = "プロキシ設定 起動";
        /// <summary>
        /// The leading Environment.NewLine puts this message on its own line when it is joined
        /// after other text; the variant below drops the closing request to start the application.
        /// </summary>
        public static readonly string DIALOG_AREASELECT_STD_KEYDOWNLOAD = (System.Environment.NewLine + "インストールが終了しました。デキスパートを起動してください。");
        public static readonly string DIALOG_AREASELECT_STD_KEYDOWNLOAD_NOTDEKISPART = (System.Environment.NewLine + "インストールが終了しました。");
        /// <summary>
        /// Cancel-button captions: the first for cancelling a running step, the second for closing.
        /// </summary>
        public static readonly string DIALOG_CANCELBUTTON_CANCELTEXT = "×   キャンセル";
        public static readonly string DIALOG_CANCELBUTTON_ENDTEXT = "閉じる";
        public static readonly string DIALOG_DOWNLOAD = ("最新版のインストーラーのダウンロードを行います。" + System.Environment.NewLine + "ダウンロードするフォルダーを選択してください。");
        public static readonly string DIALOG_DOWNLOAD_CAUTION = "ダウンロード中はその他製品の起動はお控えください。";
        public static readonly string DIALOG_DOWNLOAD_FOLDER_SELECT = "ダウンロードフォルダーを選択してください。";
        public static readonly string DIALOG_DOWNLOAD_SUCCESS = (System.Environment.NewLine + "ダウンロードが終了しました。");
        /// <summary>
        /// Means "not entered" and marks an empty field.
        /// </summary>
        public static readonly string DIALOG_FREEINSTALL_TEXT = "未入力";
        public static readonly string DIALOG_PROTECTOR_ID_AUTHENTICATION = "保守サポート ID の認証が完了しました。";
        public static readonly string DIALOG_PROTECTOR_ID_FREE = "保守サポートIDの認証をスキップしました。";
        /// <summary>
        /// Also starts with a newline; tells the user to click the install start button to resume.
        /// </summary>
        public static readonly string DIALOG_RESTART = (System.Environment.NewLine + "再開する場合には、インストール開始をクリックしてください。");
        public static readonly string DIALOG_SUMMARY_APPSELECT_MAIN = "プロテクター認識により、お持ちのアプリケーションが自動選択されています。";
        public static readonly string DIALOG_SUMMARY_APPSELECT_MAIN_OFFLILNE = "インストールするアプリケーションを選択してください。";
        public static readonly string DIALOG_SUMMARY_APPSELECT_MAIN_SUPPLEMENT = "初めてインストールを行う場合には、「環境設定プログラム」を必ず選択してください。";
        public static readonly string DIALOG_SUMMARY_APPSELECT_OTHER = "以下のアプリケーションは、必要に応じて選択してください。";
        public static readonly string DIALOG_SUMMARY_AREASELECT = "必要な機関・自治体などを「地域選択」ボタンより選択してください。";
        public static readonly string DIALOG_SUMMARY_AREASELECT_SUPPLEMENT = "※工事帳票を使用する場合は、「施工計画書作成支援システム」をインストールしてください。";
        public static readonly string DIALOG_SUMMARY_FOLDERSELECT = "インストールするフォルダーを選択してください。";
        public static readonly string DIALOG_SUMMARY_LICENSE = "次の使用許諾契約書ならびに利用規約を必ずお読みください。";
        public static readonly string DIALOG_SUMMARY_PROTECTOR = "インストールの準備を行います。";
        public static readonly string DOWNLOAD_CANCEL = "ダウンロードを中止しました。";
        public static readonly string DOWNLOAD_FAILED_MESSAGE = "ダウンロードに失敗しました。";
        public static readonly string INSTALL_CANCEL = "インストールを中止しました。";
        public static readonly string INSTALL_ERROR = "インストール中にエラーが発生しました。";
        public static readonly string INSTALL_FAILURE = "インストールに失敗しました。";
        public static readonly string INSTALL_FAILURE_MAMUAL = "マニュアルのインストールに失敗しました。";
        /// <summary>
        /// Uses "\n" instead of Environment.NewLine; the second line tells NET license users to
        /// press Cancel and do the setup after installation.
        /// </summary>
        public static readonly string INSTALL_NO_PROTECTOR = "プロテクターを直接接続、またはネットワーク上のパソコンから認識させ、「OK」ボタンをクリックしてください。\nNETライセンスにて認証を行う場合は、インストール後に設定が必要です。「キャンセル」ボタンをクリックしてください。";
        public static readonly string INSTALL_SUCCESS = "インストールを完了しました。";
        public static readonly string KCDERR_AFTERDL = "デキスパートを起動し、キーコード一括入力からキーコードダウンロードを行ってください。 ";
        public static readonly string KCDERR_FAILED_MSG = "キーコード ダウンロードに失敗しました。";
        public static readonly string KCDERR_HASP = "認識しているプロテクターは使用禁止になっています。";
        public static readonly string KCDERR_NOHASP = "キーコードダウンロードを行いませんでした。";
        /// <summary>
        /// A question asking whether to download key codes, followed after a blank line by a note
        /// that a protector, a support ID and internet access are required.
        /// </summary>
        public static readonly string KCDERR_OFFLINEKEYCODEDOWNLOAD = ("キーコードのダウンロードを行いますか？" + System.Environment.NewLine + System.Environment.NewLine + "※プロテクターと保守サポート ID、インターネット環境が必須となります。");
        /// <summary>
        /// Format template: string.Format fills {0} with the user ID.
        /// </summary>
        public static readonly string KCDERR_USERID = "使用しているユーザー ID（ {0} ）への保守サービスは停止されています。";
        /// <summary>
        /// {0} appears twice and one argument fills both; the line breaks are "\n".
        /// </summary>
        public static readonly string MAINTE_MSG = "サーバーメンテナンスに伴い、サーバーを一時停止しています。\n現在、「{0}」をご利用いただけません。\n\n時間をおいて、再度「{0}」をご利用ください。";
        public static readonly string MESSAGE_APPLICATIONEXECUTE_ERROR = "プログラムを起動することができませんでした。";
        public static readonly string MESSAGE_CLOSE_BACKFIRST = "最初の画面に戻ります。";
        /// <summary>
        /// Ends by asking whether to install, so it fits a yes/no prompt; MESSAGE_WINSERVER below
        /// states that installing or launching tools on Windows Server is not possible.
        /// </summary>
        public static readonly string MESSAGE_NOT_WINSVR_INSTALL = ("Windows Server以外のOSにインストールを行うと、正常に動作しない可能性があります。" + System.Environment.NewLine + "インストールを行いますか？");
        public static readonly string MESSAGE_Offline_Maintenance = "メンテナンス中のため、保守サポート IDの認証ができませんでした。";
        /// <summary>
        /// A multi-paragraph notice about a failed internet connection that ends by asking whether
        /// to open the proxy settings.
        /// </summary>
        public static readonly string MESSAGE_Offline_UseNetwork = ("インターネットに接続できませんでした。" + System.Environment.NewLine + "購入済の製品を確認するにはインターネットに接続が必要になります。" + System.Environment.NewLine + System.Environment.NewLine + "インターネット接続を確認してください。" + System.Environment.NewLine + "プロキシサーバーを使用している場合は、プロキシの設定が必要です。" + System.Environment.NewLine + "※設定情報について不明な場合は、ネットワーク管理者にご確認ください。" + System.Environment.NewLine + System.Environment.NewLine + "プロキシ設定を開きますか？");
        public static readonly string MESSAGE_OFFLINE_FILE_MISSING = "オフラインでインストールを行うためのファイルが不足しています。";
        public static readonly string MESSAGE_PROTECTER_CHECKING = "プロテクター・保守情報を確認中です。";
        public static readonly string MESSAGE_PROXYEXECUTE_ERROR = "プロキシ設定を起動することができませんでした。";
        public static readonly string MESSAGE_WINSERVER = "Windows Server へのインストール及びツールの起動を行うことはできません。";
    }
}
