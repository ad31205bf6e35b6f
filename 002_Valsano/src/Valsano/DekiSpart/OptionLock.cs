/*
 * Controls per-option locks on a koji file through the native KsDataLock library. LockKojiData and
 * UnLockKojiData return the native status codes. LockOptionKojiData turns a failed lock into a
 * message box and a false result, and a successful lock is paired by callers with
 * UnLockOptionKojiData. The list helpers fetch the PC names, titles or exe names of current lock
 * holders as CRLF-separated text, using a size-then-fill pair of native calls. Overloads without a
 * koji file use the one currently selected in KojiData.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Valsano.DekiSpart.KsDataLockInterop;
using Valsano.Utils;

namespace Valsano.DekiSpart
{
    /// <summary>
    /// 工事のオプションアクセス禁止プロセスを制御する
    /// </summary>
    public class OptionLock
    {
        #region 定数
        /// <summary>
        /// オプションリストを取得するのを切り替える
        /// </summary>
        public enum LOCKOPTIONLISTMODE : byte
        {
            /// <summary>
            /// Selects which field GetLockKojiList returns for each lock holder; the value is
            /// handed to the native list call.
            /// </summary>
            LM_EXEFILES = 0,
            LM_TITLES = 1,
            LM_PCNAMES = 2,
        }

        /// <summary>
        /// Result codes of the native lock call; LockOptionKojiData maps each failure to its own
        /// dialog.
        /// </summary>
        public enum LOCKKOJIINFORMATION : byte
        {
            /// <summary>
            /// ロックに成功
            /// </summary>
            LI_SUCCESS = 0,
            /// <summary>
            /// 他コンピュータのロック中
            /// </summary>
            LI_EXISTS = 1,
            /// <summary>
            /// lock.dat和フィルの競合
            /// </summary>
            LI_TIMEOUT = 2,
            /// <summary>
            /// バージョンの違い
            /// </summary>
            LI_DEFFERENTVERSION = 3,
        }

        /// <summary>
        /// Result codes of the native unlock call; only UL_SUCCESS counts as success in
        /// UnLockOptionKojiData.
        /// </summary>
        public enum UN_LOCKKOJIINFORMATION : byte
        {
            /// <summary>
            /// 解除に成功
            /// </summary>
            UL_SUCCESS = 0,
            /// <summary>
            /// ロックはしてない
            /// </summary>
            UL_NOTEXISTS = 1,
            /// <summary>
            /// lock.dat和フィルの競合
            /// </summary>
            UL_TIMEOUT = 2,
        }
        #endregion

        public static bool LockOptionKojiData(string kojiFile, string exeName, string title)
        {
            // A null owner leaves the failure dialogs without an owner window.
            return LockOptionKojiData(null,kojiFile,exeName,title);
        }
        public static bool LockOptionKojiData(IWin32Window owner, string kojiFile, string exeName, string title)
        {


            // Always locks with an empty specialIgnore string.
            switch (LockKojiData(kojiFile, exeName, title))
            {
                case LOCKKOJIINFORMATION.LI_SUCCESS:
                    return true;
                case LOCKKOJIINFORMATION.LI_EXISTS:
                    // The lock is held elsewhere, so the dialog lists each holder's PC name and
                    // operation title.
                    LockKojiExistsMessageDlg(owner, kojiFile, exeName);
                    return false;
                // The lock file is contended, so the user is asked to retry later.
                case LOCKKOJIINFORMATION.LI_TIMEOUT:
                    LockKojiTimeOutMessageDlg(owner);
                    return false;
                // Another PC using a different base version holds the koji file, and the dialog
                // asks the user to unify versions.
                case LOCKKOJIINFORMATION.LI_DEFFERENTVERSION:
                    LockKojiDifferVersionMessageDlg(owner);
                    return false;
                default: //publicメソッドの戻り値列挙型の判定に引っかかりすぎのため、その場合の防御コード
                    return false;
            }
        }

        public static bool UnLockOptionKojiData(string kojiFile, string exeName)
        {
            // UL_NOTEXISTS and UL_TIMEOUT both map to false, so the caller cannot tell an unheld
            // lock from a busy lock file.
            return UnLockKojiData(kojiFile, exeName) == UN_LOCKKOJIINFORMATION.UL_SUCCESS;
        }


        #region ロック関連public static
        /// <summary>
        /// 工事のオプションアクセス禁止プロセスを制御する
        /// </summary>
        /// <param name="kojiFile"></param>
        /// <param name="exeName"></param>
        /// <param name="title"></param>
        /// <param name="specialIgnore" default="">他のオプションはコンピュータ名の確認をスルーしてロックする場合はそのファイル名を記述</param>
        /// <returns></returns>
        public static LOCKKOJIINFORMATION LockKojiData(string kojiFile, string exeName, string title, String specialIgnore)
        {
            // Each string is copied into a StringBuilder for the native call.
            return KsDataLockNative.LockKojiData(new StringBuilder(kojiFile), new StringBuilder(exeName), new StringBuilder(title), new StringBuilder(specialIgnore));
        }

        public static LOCKKOJIINFORMATION LockKojiData(string kojiFile, string exeName, string title)
        {
            return LockKojiData(kojiFile, exeName, title, "");
        }

        public static LOCKKOJIINFORMATION LockKojiData(string exeName, string title)
        {
            return LockKojiData(KojiData.GetKojiData().GetKojiFile(), exeName, title, "");
        }

        public static UN_LOCKKOJIINFORMATION UnLockKojiData(string kojiFile, string exeName)
        {
            return KsDataLockNative.UnLockKojiData(new StringBuilder(kojiFile), new StringBuilder(exeName));
        }

        public static UN_LOCKKOJIINFORMATION UnLockKojiData(string exeName)
        {
            return UnLockKojiData(KojiData.GetKojiData().GetKojiFile(), exeName);
        }

        public static bool IsLockedOption(string kojiFile, string exeName)
        {
            // The native int goes through Convert.ToBoolean, so any nonzero value means locked.
            return Convert.ToBoolean(KsDataLockNative.IsLocked(new StringBuilder(kojiFile), new StringBuilder(exeName)));
        }

        public static bool IsLockedOption(string exeName)
        {
            return IsLockedOption(KojiData.GetKojiData().GetKojiFile(), exeName);
        }

        /// <summary>
        /// Returns the PC names of the holders of exeName's lock on kojiFile, one entry per
        /// CRLF-separated line.
        /// </summary>
        public static string[] GetLockKojiUserName(string kojiFile, string exeName)
        {
            var names = GetLockKojiList(kojiFile, exeName, LOCKOPTIONLISTMODE.LM_PCNAMES);
            string[] names2 = StringUtility.VBSplit(names, "\r\n");
            if (names2.Length < 0) names2 = new string[] { "不明" };
            return names2;
        }

        public static string[] GetLockKojiTitles(string kojiFile, string exeName)
        {
            var titles = GetLockKojiList(kojiFile, exeName, LOCKOPTIONLISTMODE.LM_TITLES);
            string[] titles2 = StringUtility.VBSplit(titles, "\r\n");
            if (titles2.Length < 0) titles2 = new string[] { "不明" };
            return titles2;
        }

        public static string[] GetLockKojiExeFiles(string kojiFile, string exeName)
        {
            var files = GetLockKojiList(kojiFile, exeName, LOCKOPTIONLISTMODE.LM_EXEFILES);
            var files2 = StringUtility.VBSplit(files, "\r\n");
            if (files2.Length < 0) files2 = new string[] { "不明" };
            return files2;
        }
        #endregion

        #region ロック機能サポートメソッド

        private string SelectedKojiFile()
        {
            StringBuilder ksCbOptionName = null;

            // The first call passes a null buffer to get the required length, and the second call
            // fills a buffer of that capacity.
            int cnt = KsDataLockNative.NowSelectKojiFile(ref ksCbOptionName);

            StringBuilder file = new StringBuilder(cnt);
            KsDataLockNative.NowSelectKojiFile(ref file);
            return file.ToString();
        }

        private static int GetVersion(string exeName)
        {
            return KsDataLockNative.GetExecuteVersion(new StringBuilder(exeName));
        }

        private static string GetLockKojiList(string kojiFile, LOCKOPTIONLISTMODE mode)
        {
            return GetLockKojiList(kojiFile, "", mode);
        }

        private static string GetLockKojiList(string kojiFile, string exeName, LOCKOPTIONLISTMODE mode)
        {
            string tmpKojifile = "";
            // A null or empty koji file falls back to the currently selected one.
            if (string.IsNullOrEmpty(kojiFile))
                tmpKojifile = KojiData.GetKojiData().GetKojiFile();
            else
                tmpKojifile = kojiFile;

            StringBuilder StringKojiFile = new StringBuilder(tmpKojifile);
            StringBuilder StringExeName = new StringBuilder(exeName);
            // A size query with a null buffer comes first; the +1 leaves room for the terminator,
            // so a reported size of 20 allocates capacity 21.
            int Listsize = KsDataLockNative.GetLockOptionList(StringKojiFile, StringExeName, mode, null);
            StringBuilder List = new StringBuilder(Listsize + 1);
            KsDataLockNative.GetLockOptionList(StringKojiFile, StringExeName, mode, List);
            return List.ToString();
        }

        public static void LockKojiExistsMessageDlg(string kojiFile, string exeName)
        {
            LockKojiExistsMessageDlg(null, kojiFile, exeName);
        }

        public static void LockKojiExistsMessageDlg(IWin32Window owner, string kojiFile, string exeName)
        {
            // Both lists are fetched for the same koji file and exe, and the i-th name is paired
            // with the i-th title, so the title list needs at least as many entries as the names
            // looped over.
            var names = GetLockKojiList(kojiFile, exeName, LOCKOPTIONLISTMODE.LM_PCNAMES);
            var titles = GetLockKojiList(kojiFile, exeName, LOCKOPTIONLISTMODE.LM_TITLES);

            string[] names2 = StringUtility.VBSplit(names, "\r\n");
            bool names3 = false;
            // An empty last element is left out of the loop; for example, names ["PC1","PC2",""]
            // produce two lines.
            if (names2.Length > 0 && names2[names2.Length - 1] == "") names3 = true;
            if (names2.Length < 0) names2 = new string[] { "不明" };
            string[] titles2 = StringUtility.VBSplit(titles, "\r\n");
            if (titles2.Length < 0) titles2 = new string[] { "不明" };
            var _message = "他のコンピューターで以下の操作を実行中のため、この機能を使用することはできません。\n";
            for (int i = 0; i < (names3 ? names2.Length - 1 : names2.Length); i++)
            {
                var __message = _message;
                // Each holder adds one indented line with its computer name and operation.
                _message = __message + "\n  コンピューター名: '" + names2[i] + "' , 操作: '" + titles2[i] + "'";
            }
            MessageBoxEx.Show(owner, _message);
        }

        public static void LockKojiTimeOutMessageDlg()
        {
            LockKojiTimeOutMessageDlg(null);
        }

        public static void LockKojiTimeOutMessageDlg(IWin32Window owner)
        {
            MessageBoxEx.Show(owner,
                "現在選択中の工事へのアクセスが集中しています。\n" +
                "しばらく経ってから操作し直してください。");
        }

        public static void LockKojiDifferVersionMessageDlg()
        {
            LockKojiDifferVersionMessageDlg(null);
        }

        public static void LockKojiDifferVersionMessageDlg(IWin32Window owner)
        {
            // The OEM title with a fixed suffix names the base product in both places of the
            // message.
            var oem = KsEnvironment.GetOEMTitle() + "基本部";
            MessageBoxEx.Show(owner,
                "現在選択中の工事を、ネットワーク上の他のコンピューターが、バージョンの異なる\n"
                + oem + "で使用しています。\n"
                + "\n"
                + "最適な環境でご利用いただくため、" + oem + "のバージョンを統一してください。");
        }

        #endregion

    }
}
