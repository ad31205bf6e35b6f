/*
 * Checks and cleans names for characters Windows forbids in file and folder names, with an Excel
 * variant that also rejects square brackets. Replacement relies on parallel strings: a half-width
 * forbidden character is swapped for the full-width character at the same index. Tab, CR and LF
 * are handled separately, as control codes that can be detected or removed. The WithMsg methods
 * show a message listing the forbidden characters and return false when a name fails.
 */
using Valsano.Utils;

namespace Valsano.Utils
{
    /// <summary>
    /// エクセル等のファイルでは
    /// 　msoFileDialogFilePicker.Click の引数 や
    ///   Range.InsertIndent の方法で制御文字がはいっている
    ///   と落ちるときがあるので
    ///   Replace してやらないといけない。
    /// </summary>
    public class FileNameCharacterChecker
    {
        // タブ、改行コード
        private const string CTRL_CODE = "\t\r\n";

        // 半角文字
        private const string HANKAKU_MARK = "\\/:*?\"<>|";

        // 全角文字
        private const string ZENKAKU_MARK = "￥／：＊？”＜＞｜";

        /// <summary>
        /// 制御文字を含んでいるかを返却する
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static bool ContainsControlCode(string target)
        {
            // Returns true if any tab, CR or LF appears; a null target throws
            // NullReferenceException.
            return target.IndexOfAny(CTRL_CODE.ToCharArray()) != -1;
        }

        /// <summary>
        /// Uses the same nine characters as HANKAKU_MARK; an empty name is reported valid.
        /// </summary>
        public static bool IsValidFileName(string fileName)
        {
            if (fileName.IndexOfAny(
                new char[] { '\\', '/', ':', '*', '?', '\"', '<', '>', '|' }
                ) != -1)
            {
                return false;
            }
            return true;
        }

        public static bool IsValidChar(char chr)
        {
            // True when chr is not one of the nine forbidden half-width characters.
            return HANKAKU_MARK.IndexOf(chr) < 0;
        }

        public static char ReplaceValidChar(char errorchr)
        {
            // The index into HANKAKU_MARK selects the full-width replacement, so both strings must
            // keep the same length and order.
            int index = HANKAKU_MARK.IndexOf(errorchr);
            if (index < 0)
            {
                return errorchr;
            }

            // For example, '?' is at index 4 and maps to '？'; characters not in the list are
            // returned unchanged.
            return ZENKAKU_MARK[index];
        }

        /// <summary>
        /// Replaces every forbidden half-width character with newValue; "a:b?c" with "_" gives
        /// "a_b_c", and an empty newValue deletes them.
        /// </summary>
        public static string ReplaceValidString(string text, string newValue)
        {
            string work = text;

            foreach (char item in HANKAKU_MARK)
            {
                work = work.Replace(item.ToString(), newValue);
            }

            return work;
        }

        /// <summary>
        /// 制御文字を含んでいれば削除して返却する
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string RemoveControlCode(string text)
        {
            string work = text;

            foreach (char item in CTRL_CODE)
            {
                // Deletes each tab, CR and LF; other characters are kept.
                work = work.Replace(item.ToString(), string.Empty);
            }

            return work;
        }

        /// <summary>
        /// Shows the list of forbidden characters through MessageBoxEx before returning false.
        /// </summary>
        public static bool IsValidFileNameWithMsg(string fileName)
        {

            if (!IsValidFileName(fileName))
            {
                MessageBoxEx.Show(
                    "ファイル名には次の文字は使えません。\n"
                    + "\\ / : * ? \" < > |");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the same character set and rule as IsValidFileName.
        /// </summary>
        public static bool IsValidDirectryName(string fileName)
        {
            if (fileName.IndexOfAny(
                new char[] { '\\', '/', ':', '*', '?', '\"', '<', '>', '|' }
                ) != -1)
            {
                return false;
            }

            return true;
        }

        public static bool IsValidDirectryChar(char chr)
        {
            return HANKAKU_MARK.IndexOf(chr) < 0;
        }

        /// <summary>
        /// Uses the same mapping as ReplaceValidChar.
        /// </summary>
        public static char ReplaceValidDirectryChar(char errorchr)
        {
            int index = HANKAKU_MARK.IndexOf(errorchr);
            if (index < 0)
            {
                return errorchr;
            }

            return ZENKAKU_MARK[index];
        }

        public static bool IsValidDirectryNameWithMsg(string fileName)
        {

            if (!IsValidDirectryName(fileName))
            {
                MessageBoxEx.Show(
                    "フォルダー名には次の文字は使えません。\n"
                    + "\\ / : * ? \" < > |"
                    );
                return false;
            }

            return true;
        }

        /// <summary>
        /// Extends the nine forbidden characters with '[' and ']'. The full-width table below maps
        /// them to '(' and ')', so both strings stay eleven characters long.
        /// </summary>
        private const string HANKAKU_MARK_WITH_BRACKET = "\\/:*?\"<>|[]";

        // 半角カッコ付きを拡張
        private const string ZENKAKU_MARK_WITH_BRACKET = "￥／：＊？”＜＞｜()";

        /// <summary>
        /// Excel ファイル用の検索文字が含まれんかチェックする
        /// Excel Sheet 名には使用できない \ / : * ? [ ] を追加した時点でエラーになった
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool IsValidExcelFileName(string fileName)
        {
            // Rejects the nine file-name characters plus '[' and ']'.
            if (fileName.IndexOfAny(
                new char[] { '\\', '/', ':', '*', '?', '\"', '<', '>', '|', '[', ']' }
                ) != -1)
            {
                return false;
            }

            return true;
        }

        public static bool IsValidExcelFileChar(char chr)
        {
            return HANKAKU_MARK_WITH_BRACKET.IndexOf(chr) < 0;
        }

        public static char ReplaceValidExcelFileChar(char errorchr)
        {
            int index = HANKAKU_MARK_WITH_BRACKET.IndexOf(errorchr);
            if (index < 0)
            {
                return errorchr;
            }

            // '[' is at index 9 and becomes '(', and ']' becomes ')'.
            return ZENKAKU_MARK_WITH_BRACKET[index];
        }

        /// <summary>
        /// The message adds "[ ]" to the listed characters.
        /// </summary>
        public static bool IsValidExcelFileNameWithMsg(string fileName)
        {

            if (!IsValidExcelFileName(fileName))
            {
                MessageBoxEx.Show(
                    "ファイル名には次の文字は使えません。\n"
                    + "\\ / : * ? \" < > | [ ]");
                return false;
            }

            return true;
        }
    }
}
