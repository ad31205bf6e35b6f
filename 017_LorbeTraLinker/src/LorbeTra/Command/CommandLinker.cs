using System;

namespace LorbeTra.Command
{
    /// <summary>
    /// 互換用コマンド実行用クラス。
    /// </summary>
    public class CommandLinker
    {
        /// <summary>
        /// 中継用メソッド。
        /// </summary>
        /// <param name="pfunc">コールバックメソッド。</param>
        /// <param name="param">
        /// 以下の形式で、ダウンロードパラメータを指定。
        /// /はなくてもOK。
        /// オプションに論理値はない。
        /// * 保守サポート情報ダウンロード情報
        ///   [Updateinfo|/uが必須]
        ///   /updateinfo /userid &lt;ユーザーID&gt;[/userid、または/uidが必須] /supportid &lt;保守サポートID&gt;[/supportid、または、/sidが必須] /silent[画面表示しない、または/s]
        /// * サンプル
        ///   /updateinfo /userid &lt;ユーザーID&gt; /supportid &lt;保守サポートID&gt;  -- OK
        ///   /u /userid &lt;ユーザーID&gt; /supportid &lt;保守サポートID&gt; /s  -- OK
        ///   /u /uid &lt;ユーザーID&gt; /sid &lt;保守サポートID&gt; /s  -- OK
        /// </param>
        /// <param name="path">アップデータの保存先のディレクトリパスを指定する</param>
        public object Execute(IntPtr pfunc, string param, string path = null)
        {
            // Starts empty so the out argument has a value before any task runs.
            var errormessage = string.Empty;
            // Splits on single spaces only, so a value that contains a space becomes two tokens,
            // and doubled spaces give empty tokens. A null param throws here.
            var args = param.Split(' ');
            // The manager decides which tokens are switches, which are options with values, and
            // which are plain words. Every task below reads from this one manager.
            var manager = new LorbeTraLinker.CommandLineArgsManager(args);
            // The three task blocks are tried in order: update info, then installer, then web tool
            // settings. A later block runs only when the earlier ones did not return true, so one
            // command string can reach more than one task.
            if (manager.HasSwitch(LorbeTraLinker.Downloader.UpdateinfoDownloader.ARGS_PARAM_UPDATEINFO) ||
                manager.HasSwitch(LorbeTraLinker.Downloader.UpdateinfoDownloader.ARGS_PARAM_UPDATEINFO_S))
            {
                // Update info returns a string rather than a bool, so success here is tested by
                // comparing that string with empty.
                var downloader = new LorbeTraLinker.Downloader.UpdateinfoDownloader(manager);
                if (downloader.Execute(pfunc, out errormessage) != string.Empty) { return true; }
            }
            if (manager.HasSwitch(LorbeTraLinker.Downloader.InstallerDownloader.ARGS_PARAM_INSTALLER) ||
                manager.HasSwitch(LorbeTraLinker.Downloader.InstallerDownloader.ARGS_PARAM_INSTALLER_S))
            {
                // インストーラ
                var downloader = new LorbeTraLinker.Downloader.InstallerDownloader(manager);
                // An empty or null path leaves SavePath as the null the constructor set, and that
                // null is passed on to the download.
                if (!string.IsNullOrEmpty(path)) { downloader.SavePath = path; }
                // A false result falls through to the settings check below instead of returning at
                // once.
                if (downloader.Execute(pfunc, out errormessage)) { return true; }
            }
            if (manager.HasSwitch(LorbeTraLinker.Downloader.WebToolSettingDownloader.ARGS_PARAM_SETTING) ||
                manager.HasSwitch(LorbeTraLinker.Downloader.WebToolSettingDownloader.ARGS_PARAM_SETTING_S))
            {
                // Web tool settings share /softcode, /code, /filename and /f with the installer
                // task, so both read the same values from the manager.
                var downloader = new LorbeTraLinker.Downloader.WebToolSettingDownloader(manager);
                if (downloader.Execute(pfunc, out errormessage)) { return true; }
            }
            // Reached when no task switch matched or every matched task did not report success.
            // The error message is discarded in both cases.
            return false;
        }

        /// <summary>
        /// 戻り値に情報を返す。
        /// </summary>
        /// <param name="param">
        /// 以下の形式で、ダウンロードパラメータを指定。
        /// /ではなく、-や、パラメータなしのものもある。
        /// オプションに論理値はない。
        /// * キー情報取得
        ///   [keydl|/kが必須]
        ///   /keydl /userid &lt;ユーザーID&gt; /supportid &lt;保守サポートID&gt; /branchId &lt;支社ID&gt; /haspId &lt;HID情報&gt; /accKeyChkCode &lt;アクセスキーシード用チェックコード&gt; /seeds &lt;vkkeyのシード情報&gt; /products &lt;製品番号&gt; /silent
        ///   /k /userid &lt;ユーザーID&gt; /supportid &lt;保守サポートID&gt; /branchId &lt;支社ID&gt; /haspId &lt;HID情報&gt; /accKeyChkCode &lt;アクセスキーシード用チェックコード&gt; /seeds &lt;vkkeyのシード情報&gt; /products &lt;製品番号&gt; /silent  -- OK
        ///    'もしくは以下でもOK
        ///   /k /uid &lt;ユーザーID&gt; /sid &lt;保守サポートID&gt; /bid &lt;支社ID&gt; /hid &lt;HID情報&gt; /akcCode &lt;アクセスキーシード用チェックコード&gt; /sds &lt;vkkeyのシード情報&gt; /pds &lt;製品番号&gt; /s
        /// </param>
        /// <returns>
        /// キー情報の結果、
        /// </returns>
        public string ExecuteRetStr(IntPtr pfunc, string param)
        {
            // The error text from the downloaders is never returned to the caller of this method.
            var errormessage = string.Empty;
            // Uses the same single-space split as Execute, so values with spaces are cut into
            // several tokens here too.
            var args = param.Split(' ');
            var manager = new LorbeTraLinker.CommandLineArgsManager(args);
            // Unlike Execute, these branches are exclusive. Only the first matching switch runs,
            // in the order update info, key, then user support info.
            if (manager.HasSwitch(LorbeTraLinker.Downloader.UpdateinfoDownloader.ARGS_PARAM_UPDATEINFO) ||
                manager.HasSwitch(LorbeTraLinker.Downloader.UpdateinfoDownloader.ARGS_PARAM_UPDATEINFO_S))
            {
                // This branch takes the download callback pointer. The key and user support info
                // branches below ignore pfunc.
                var downloader = new LorbeTraLinker.Downloader.UpdateinfoDownloader(manager);
                // Returns the downloader's string unchanged. Missing IDs give an empty string.
                return downloader.Execute(pfunc, out errormessage);
            }
            else if (manager.HasSwitch(LorbeTraLinker.Downloader.KeyDownloader.ARGS_PARAM_KEYDL) ||
                manager.HasSwitch(LorbeTraLinker.Downloader.KeyDownloader.ARGS_PARAM_KEYDL_S))
            {   // キーのダウンロード
                // The key option names are camel case, for example "/branchId". Option lookup does
                // not lower the key, so the caller must use that exact case.
                var downloader = new LorbeTraLinker.Downloader.KeyDownloader(manager);
                // The result is passed through a text conversion before it is returned. Missing
                // IDs give an empty string.
                return downloader.Execute(out errormessage);
            }
            else if (manager.HasSwitch(LorbeTraLinker.Downloader.UserSupportInfoDownloader.ARGS_PARAM_USERINFO) ||
                manager.HasSwitch(LorbeTraLinker.Downloader.UserSupportInfoDownloader.ARGS_PARAM_USERINFO_S))
            {   // ユーザー保守情報ダウンロード 
                // "/limitData" or "/ld" must come as a value-less switch, that is, followed by
                // another switch or placed at the end.
                var downloader = new LorbeTraLinker.Downloader.UserSupportInfoDownloader(manager);
                // Missing IDs give an empty string, which the caller cannot tell apart from an
                // empty result.
                return downloader.Execute(out errormessage);
            }
            // An empty string also means no known switch was given.
            return string.Empty;
        }

        /// <summary>
        /// 接続検証の結果を取得。
        /// </summary>
        /// <param name="param">
        /// 接続検証のパラメータ
        /// コマンドプロトコル
        /// dsverify.exe /valid /userproxy &lt; user proxy use flag &gt; /host &lt; host name &gt; /port &lt; host port &gt; /uname &lt; user name &gt; /pass &lt;user password &gt; /chknet &lt; network check flag &gt;
        /// 以下の形式で、ダウンロードパラメータを指定。
        /// [Valid|/vが必須]
        /// /valid /userproxy &lt;ユーザープロキシ設定&gt;[0 システム設定 or 1ユーザー設定] /host &lt;proxy host&gt; /port &lt;proxyポート番号&gt; /uname &lt;ユーザー名&gt; /password &lt;パスワード&gt; /chknet &lt;ネットワークチェックをするかどうか &gt; /silent &lt;画面表示しない&gt;
        /// オプションに論理値はない。
        /// サンプル
        /// /valid /userproxy 0 /chknet true            OK systenの場合
        /// /v /userproxy 1 /host 耐震高匠サーバー名 /port 443 /uname guest /pass guest /chknet true /s     OK userの場合
        /// </param>
        /// <param name="summary">
        /// 接続検証のログ出力。
        /// </param>
        /// <param name="reason">
        /// 接続検証のエラー時の理由出力。
        /// </param>
        /// <returns>
        /// 0:接続検証ok,
        /// 1:パラメータエラー,
        /// 2:認証情報取得エラー,
        /// 3:Proxy接続エラー,
        /// 4:認証エラー,
        /// 5:ネットワークチェック失敗
        /// </returns>
        public int GetValidState_Proxy(string param, out string summary, out string reason)
        {
            // Both outputs start empty so they hold a value on the parameter-error path.
            summary = string.Empty;
            reason = string.Empty;
            // Splits on single spaces, so a proxy password or host that contains a space is cut
            // into separate tokens.
            var args = param.Split(' ');
            var manager = new LorbeTraLinker.CommandLineArgsManager(args);
            // Only the /valid or /v switch selects the check. Other task switches in the string
            // are ignored here.
            if (manager.HasSwitch(LorbeTraLinker.Downloader.ValidChecker.ARGS_PARAM_VALID) ||
                manager.HasSwitch(LorbeTraLinker.Downloader.ValidChecker.ARGS_PARAM_VALID_S))
            {
                // The checker does not require a user ID or support ID before running.
                var chk = new LorbeTraLinker.Downloader.ValidChecker(manager);
                // The return code and the summary and reason texts come from the connection check
                // itself.
                return chk.Execute(out summary, out reason);
            }
            // 1 is the parameter-error code in the table above. It is returned when neither /valid
            // nor /v is present.
            return 1;
        }
    }
}
