/*
 * Validates Excel sheet names, both one typed character at a time and as a whole string. IsValid
 * checks single characters against ErrorChars, and IsValidSheetName adds rules on empty names, the
 * first and last character, and one reserved name.
 */
using System;
using Valsano.Utils.Office.Excel.Interface;
using System.Windows.Forms;

#pragma warning disable 1591 // コメントが無い型またはメンバーの、XML コメントがないことに関する警告を非表示にする

namespace Valsano.Utils.Office.Excel
{
    /// <summary>
    /// 入力制限を行います。
    /// </summary>
    public class ExcelSheetNameKeyMask
    {

        #region 属性

        /// <summary>
        /// Excelのシート名に使用できない文字
        /// </summary>
        public const string ErrorChars = @"*/\:[]?＊／￥：［］？＼";

        /// <summary>
        /// Excelのシート名への先頭、末尾に使用できない文字
        /// </summary>
        public const string BeginningAndEndErrorChars = @"’'＇";
        #endregion

        #region 内部で処理を行っているメソッド
        /// <summary>
        /// 文字が入力可能かを返します
        /// </summary>
        /// <param name="chr">入力した文字</param>
        /// <returns>Trueなら入力が可能</returns>
        protected static bool IsValidChar(char chr)
        {
            // エラーがない文字なら
            if (ErrorChars.IndexOf(chr) < 0)
            {
                // A character passes when it is not in ErrorChars; both half-width and full-width
                // forms of the forbidden symbols are listed there.
                return true;
            }

            return false;
        }
        #endregion

        #region パブリック メソッド

        /// <summary>
        /// 入力した文字が入力可能かを返します
        /// </summary>
        /// <param name="chr">入力した文字</param>
        /// <returns>Trueなら入力が可能</returns>
        public static bool IsValid(char chr)
        {
            // Control characters such as backspace are always accepted, before the ErrorChars
            // check is reached.
            if (char.IsControl(chr))
            {
                return true;
            }

            return IsValidChar(chr);
        }

        /// <summary>
        /// シート名が有効かどうかを検証します
        /// </summary>
        /// <param name="sheetName">検証するシート名</param>
        /// <returns></returns>
        public static bool IsValidSheetName(string sheetName)
        {
            // エラー文字を含んでいる場合
            foreach (char c in sheetName)
            {
                // A single forbidden character fails the name, so "a:b" returns false at ':'.
                if (!IsValid(c))
                {
                    return false;
                }
            }

            // シート名が空の場合
            if (sheetName == "")
            {
                // The character loop does nothing for an empty string, so emptiness is caught
                // here, before the first and last characters are indexed.
                return false;
            }

            // シート名がエラー文字で始まっていいる場合
            if (BeginningAndEndErrorChars.IndexOf(sheetName[0]) >= 0)
            {
                // Apostrophe variants are rejected only at the ends; "'abc" fails while "a'bc"
                // passes.
                return false;
            }
            // シート名がエラー文字で終わっていいる場合
            if (BeginningAndEndErrorChars.IndexOf(sheetName[sheetName.Length - 1]) >= 0)
            {
                return false;
            }

            // シート名がXLSファイルの履歴シート名と同じである場合
            if (sheetName.Equals("履歴"))
            {
                return false;
            }

            // For example "Sheet1" passes every rule and returns true.
            return true;
        }
        #endregion

    }

}
