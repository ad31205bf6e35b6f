/*
 * Thin static wrappers over WinForms Help that open a help file at its contents, index, search
 * page or a topic id. Each call has two forms: one takes an explicit parent control, and the other
 * passes a newly created Control as the parent.
 */
using System.Windows.Forms;

namespace Valsano.Utils
{
    /// <summary>
    /// ヘルプを表示するためのユーティリティーメソッド集
    /// </summary>
    public class HelpUtility
    {
        // ヘルプを表示する
        public static void ShowHelp(string filename)
        {
            // A newly created Control is passed as the parent argument that Help.ShowHelp
            // requires.
            Help.ShowHelp(new Control(), filename);
        }

        // ヘルプを表示する
        public static void ShowHelp(
            Control parent,
            string filename)
        {
            Help.ShowHelp(parent, filename);
        }

        // キーワードでインデックスを表示する
        public static void ShowHelpKeyword(
            string filename
            )
        {
            // Without a keyword, this opens the help file's index.
            Help.ShowHelpIndex(new Control(), filename);
        }

        // キーワードでインデックスを表示する
        public static void ShowHelpKeyword(
            Control parent,
            string filename
            )
        {
            Help.ShowHelpIndex(parent, filename);
        }

        // キーワードでインデックスを表示する
        public static void ShowHelpKeyword(
            string filename,
            string keyword
            )
        {
            // HelpNavigator.Index with a keyword opens the index positioned at that keyword.
            Help.ShowHelp(new Control(), filename, HelpNavigator.Index, keyword);
        }

        // キーワードでインデックスを表示する
        public static void ShowHelpKeyword(
            Control parent,
            string filename,
            string keyword
            )
        {
            Help.ShowHelp(parent, filename, HelpNavigator.Index, keyword );
        }

        // 検索を実行する
        public static void ShowHelpFind(
            string filename
            )
        {
            // HelpNavigator.Find with an empty parameter opens the search page without a search
            // term.
            Help.ShowHelp(new Control(), filename, HelpNavigator.Find, "");
        }

        // 検索を実行する
        public static void ShowHelpFind(
            Control parent,
            string filename
            )
        {
            Help.ShowHelp(parent, filename, HelpNavigator.Find, "");
        }

        // 検索を実行する (トピックID)
        public static void ShowHelpTopicID(
            string filename,
            string id
            )
        {
            // HelpNavigator.TopicId opens the topic whose id is given as the parameter.
            Help.ShowHelp(new Control(), filename, HelpNavigator.TopicId, id);
        }

        // 検索を実行する (トピックID)
        public static void ShowHelpTopicID(
            Control parent,
            string filename,
            string id
            )
        {
            Help.ShowHelp(parent, filename, HelpNavigator.TopicId, id);
        }
    }
}
