/*
 * Loads an INI file into a tree of TreeIniNode sections and TreeIniItem values, with backslashes
 * in section names giving nesting, and reads values back by section and key. A section line moves
 * the current insertion point, and a key line creates or overwrites an item under it. Keys that
 * appear before any section go under the root itself.
 */
using System;
using System.IO;
using System.Text;

namespace Valsano.Utils.TreeIni
{
    /// <summary>
    /// 階層付きの INI ファイル。セクション名を '\' で区切ると階層になる。
    /// <code>
    /// [SelectFiles\File1]
    /// FileName=C:\data\a.xls
    /// </code>
    /// は GetChild("SelectFiles\\File1\\") の節の項目 "FileName" になる。
    /// </summary>
    public class TreeIniFile : TreeIniNode
    {
        public TreeIniFile()
            : base("")
        {
        }

        /// <summary>
        /// ファイルを読み込む（BOM が無ければ Shift_JIS）。';' で始まる行は注釈。
        /// </summary>
        /// <returns>読み込めたら true</returns>
        public bool LoadFromFile(string fileName)
        {
            if (!File.Exists(fileName)) return false;
            try
            {
                TreeIniNode section = this;
                foreach (string raw in File.ReadAllLines(fileName, Encoding.GetEncoding("shift_jis")))
                {
                    string line = raw.Trim();
                    if (line.Length == 0 || line.StartsWith(";")) continue;
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        // Trailing separators are dropped and one is appended, so [A\B] and [A\B\]
                        // both resolve to node A\B\. The trailing separator is what makes GetChild
                        // return a node rather than an item.
                        string path = line.Substring(1, line.Length - 2).Trim().TrimEnd(PathSeparator);
                        section = (TreeIniNode)GetChild(path + PathSeparator, true);
                        continue;
                    }
                    int eq = line.IndexOf('=');
                    // Lines with no '=' or that begin with '=' are skipped. Only the first '='
                    // splits the line, so a value may contain '='.
                    if (eq <= 0) continue;
                    // A repeated key reuses the same item, so the later value wins. A key
                    // containing '\' is treated as a path below the section.
                    section.GetChild(line.Substring(0, eq).Trim(), true).SetData(line.Substring(eq + 1).Trim());
                }
                return true;
            }
            catch (IOException)
            {
                // Only IOException is turned into false; other exceptions propagate.
                return false;
            }
        }

        /// <summary>
        /// セクション（"A\B" 可）のキーの値を読む。無ければ defaultValue。
        /// </summary>
        public string ReadString(string section, string key, string defaultValue)
        {
            // An empty section gives a path that starts with the separator, which GetChild skips,
            // so the key is looked up at the root.
            IAbstractTreeItem item = GetChild(section.TrimEnd(PathSeparator) + PathSeparator + key);
            return item == null ? defaultValue : item.GetData();
        }
    }
}
