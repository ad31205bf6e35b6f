/*
 * Checks preconditions for Excel commands and holds the messages shown when a check fails.
 * HasIntersectionWithPivotTable tests a range against the active sheet's pivot tables.
 * CheckInputExternalBook decides whether a book may be imported into another, reporting empty
 * sheets by name. ShowCopyBookErrorMessage lists the files that could not be imported together
 * with possible reasons.
 */
using System.Collections.Generic;
using System.Linq;
using Valsano.Utils.Office.Excel.Interface;
using Valsano.Utils;

#pragma warning disable 1591 // コメントが無い型またはメンバーの、XML コメントがないことに関する警告を非表示にする

namespace Valsano.Utils.Office.Excel
{
    /// <summary>
    /// 実行条件を確認するユーティリティです。
    /// </summary>
    public static class ExcelConditionCheck
    {
        /// <summary>
        /// ブックが存在しないときのメッセージ
        /// </summary>
        public const string MSG_NO_BOOKS = "ブックが存在しないため、実行できません。\nブックを作成してください。";
        /// <summary>
        /// Excelの「ブック」に「書き込み保護を行っている」ときのメッセージ
        /// </summary>
        public const string MSG_WRITERESERVED_BOOK = "ブックに「書き込み保護」が設定されているため、実行できません。";
        /// <summary>
        /// Sheet型ではないものが選択されている時のメッセージ
        /// </summary>
        public const string MSG_NOT_WORKSHEET = "現在選択されているシートは、「ワークシート」ではありません。\n「ワークシート」を選択してください。";
        /// <summary>
        /// シートの構成が保護されている時のメッセージ
        /// </summary>
        public const string MSG_STRUCTURE_PROTECTED = "現在選択されているブックは、シート構成が保護されています。\nシート構成の保護を解除してください。";
        /// <summary>
        /// 保護された書き込み範囲（編集不可能となっている箇所）がある時のメッセージ
        /// </summary>
        public const string MSG_CANNOT_ALLOW_EDIT = "書き込み範囲に編集不可能となっている箇所が存在します。\nシートの保護を解除またはセルのロックを解除してください。";
        /// <summary>
        /// シートが保護されている時のメッセージ
        /// </summary>
        public const string MSG_SHEET_PROTECTED = "シートの保護が設定されています。\nシートの保護を解除してください。";
        /// <summary>
        /// マルチ選択されているシートがあるときのメッセージ
        /// </summary>
        public const string MSG_SHEET_MULTISELECT = "複数のシートが選択されているため、実行できません。";
        /// <summary>
        /// セルが選択されていない時のメッセージ
        /// </summary>
        public const string MSG_NOT_SELECT_RANGE = "セルが選択されていないため、実行できません。";
        /// <summary>
        /// ピボットテーブルが存在する時のメッセージ
        /// </summary>
        public const string MSG_INTERSECTS_WITH_PIVOTTABLE = "書き込み範囲にピボットテーブルが存在するため、実行できません。\n書き込み位置を再設定してください。";

        /// <summary>
        /// ピボットテーブルがない領域すべてを書き込み範囲にしているかどうかを確認する
        /// </summary>
        /// <param name="application">現在のExcel状態</param>
        /// <param name="range">現在選択している場所</param>
        /// <param name="showMsg">メッセージを表示する・しない</param>
        /// <returns>ピボットテーブルがあるとtrue</returns>
        public static bool HasIntersectionWithPivotTable(IExcelApplication application, IExcelRange range, bool showMsg)
        {
            // Only pivot tables on the application's active sheet are checked, against each
            // table's TableRange2.
            foreach (IExcelPivotTable pt in application.ActiveSheet.PivotTables())
            {
                if (range.HasIntersect(pt.TableRange2))
                {
                    // Returns on the first overlapping table, so the message is shown at most once
                    // per call.
                    if (showMsg)
                    {
                        MessageBoxEx.Show(ExcelConditionCheck.MSG_INTERSECTS_WITH_PIVOTTABLE);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 外部からブックをコピーするコマンドでの指定したブックが
        /// コピー先に対して、XLSの場合はXLSのみかどうか、無効なシートが有るかどうかを判定
        /// </summary>
        /// <param name="firstBook">指定したブック</param>
        /// <param name="book">コピー先に対しての制限チェック対象のブック</param>
        /// <param name="errorSheetNames">無効なシート名</param>
        /// <returns>取込を行なってもよいブックかどうか（制限チェックを行なっている）</returns>
        internal static bool CheckInputExternalBook(IExcelBook firstBook, IExcelBook book, out List<string> errorSheetNames)
        {
            // The list is created before any check, so the out value is non-null even when the
            // method returns false early.
            errorSheetNames = new List<string>();

            if (book == null || firstBook == null)
            {
                return false;
            }

            // The format rule follows the application's XLSX support: CannotUse requires both
            // books to be XLS, CanUseAll rejects putting a non-XLS book into an XLS target, and
            // other states skip the format check.
            ExcelUseXLSXFileState useXLSXState = firstBook.Application.UseXLSXFileState;
            if (ExcelUseXLSXFileState.CannotUse == useXLSXState)
            {
                // XLSX形式が利用できない場合は、両方xls形式であることが条件
                if (!firstBook.IsXLSFileFormat() || !book.IsXLSFileFormat())
                {
                    return false;
                }
            }
            else if (ExcelUseXLSXFileState.CanUseByConverter != useXLSXState)
            {
                // XLS形式に対して、XLSX形式を入れ込む場合はエラーとする
                if (ExcelUseXLSXFileState.CanUseAll == useXLSXState && firstBook.IsXLSFileFormat() && !book.IsXLSFileFormat())
                {
                    return false;
                }
            }

            bool hasErrorSheet = false;
            bool hasValidSheet = false;
            // A protected sheet ends the scan at once; empty sheets before it are already listed
            // in errorSheetNames.
            foreach (IExcelSheet sheet in book.Sheets)
            {
                hasErrorSheet = sheet.ProtectContents;
                if (hasErrorSheet)
                {
                    break;
                }

                // Empty sheets are recorded but do not fail the book alone; for sheets [empty,
                // filled] the book passes with one name reported, while all-empty sheets leave
                // hasValidSheet false.
                if (sheet.IsEmpty())
                {
                    errorSheetNames.Add(sheet.Name);
                }
                else
                {
                    hasValidSheet = true;
                }
            }

            // Shared books, protected structure, a protected sheet or no non-empty sheet all
            // reject the book.
            if (book.MultiUserEditing || book.ProtectStructure || hasErrorSheet || !hasValidSheet)
            {
                return false;
            }

            // Any hidden window on the book rejects it.
            foreach (IExcelWindow window in book.Windows)
            {
                if (!window.Visible)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 外部から取込の失敗したファイル名を表示します
        /// </summary>
        /// <param name="errorFileNames">失敗したファイル名</param>
        public static void ShowCopyBookErrorMessage(string[] errorFileNames)
        {
            // Each file name is wrapped in brackets and the names are joined one per line;
            // ["a.xls","b.xls"] gives two bracketed lines.
            string strErrorFiles = string.Join("\n", errorFileNames.Select(q => "「" + q + "」").ToArray());
            // ブックを取込出来ない場合、表示するエラーメッセージを設定
            string strMsg = "以下のファイルは取り込めませんでした。\n\n"
                          + strErrorFiles + "\n\n"
                          + "以下の理由が考えられます。\n"
                          + "・XLS形式にXLSX形式を取り込んでいる\n"
                          + "・すべてのシート内容が空白\n"
                          + "・ブック、シートの保護または共有が設定されている";

            // 表示
            MessageBoxEx.Show(strMsg);
        }
    }
}
