/*
 * Finds add-in plug-in assemblies in the plug-in folder, creates an instance of every public
 * concrete class implementing IExcelPlugIn, and routes ribbon callbacks to them through one shared
 * ExcelCommandManager. The constructor hooks the help event, loads the plug-ins, then builds the
 * command manager and loads commands, so registration sees the full list. StartUpPlugIn is a
 * later, separate call that drops plug-ins whose startup fails. Each plug-in's ribbon XML is
 * merged into one document, and command attributes in newly added nodes are prefixed with the
 * plug-in's full class name and an underscore. The execute, update, hint and icon methods split
 * that tag apart again at the underscore.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Xml;
using Valsano.Utils.Office.Excel.Command;
using Valsano.Utils.Office.Excel.Interface;

namespace Valsano.Utils.Office.Excel.PlugIn
{
    /// <summary>
    ///  PlugIn (複数あり得る)のマネージャークラス
    /// </summary>
    public class PlugInManager
    {
        ExcelCommandManager m_commandManager = null; /// コマンドマネージャー
        Interface.IExcelApplication m_excelApplication = null; /// Excelアプリケーションインスタンス
        List<IExcelPlugIn> m_listPlugIn = new List<IExcelPlugIn>(); /// PlugInリスト
        /// <summary>
        /// Set on every ExecuteCommand call, even one that CheckKeyCode then stops, and read by the
        /// help handler; it stays null until the first execution.
        /// </summary>
        IExcelPlugIn m_pluginCommand = null; /// 選択されたコマンド

        public PlugInManager(Interface.IExcelApplication excelApplication)
        {
            // Hooked first, so help requests raised anywhere in the application can be passed to
            // the plug-in of the last executed command.
            Valsano.Utils.KsApplication.OnShowHelp += new Valsano.Utils.Event_ShowHelp(KsApplication_OnShowHelp);

            m_excelApplication = excelApplication;
            // 指定ディレクトリにある全てのPlugInをチェック
            LoadPlugIns();

            // Created only after LoadPlugIns returns, so LoadCommands below can hand it to every
            // discovered plug-in. If the plug-in folder is missing, LoadPlugIns throws and
            // construction stops before this line.
            m_commandManager = new ExcelCommandManager(excelApplication, excelApplication.CustomTaskPaneManager);
            LoadCommands();
        }

        #region "Plugin管理"
        /// <summary>
        /// 全てのPlugInのスタートアップ処理を実行。
        /// 失敗するPlugInをリストから削除
        /// </summary>
        /// <returns></returns>
        public bool StartUpPlugIn()
        {
            // Walks the list backwards so RemoveAt does not shift plug-ins still to be visited.
            // The result is true only if at least one plug-in started, and false for an empty
            // list.
            for (int i = m_listPlugIn.Count - 1; i >= 0; i--)
            {
                if (!m_listPlugIn[i].StartUp(m_excelApplication))
                {
                    m_listPlugIn.RemoveAt(i);
                    continue;
                }
            }
            return (m_listPlugIn.Count > 0);
        }
        /// <summary>
        /// 全てのPlugInのシャットダウン処理を実行
        /// </summary>
        public void ShutdownPlugIn()
        {
            // Calls Shutdown on whatever is left in the list, so after StartUpPlugIn only the
            // plug-ins that started are shut down.
            foreach (IExcelPlugIn plugIn in m_listPlugIn)
            {
                plugIn.Shutdown();
            }
        }
        /// <summary>
        /// 全てのPlugInのコマンドを読み込む
        /// </summary>
        public void LoadCommands()
        {
            // カスタムリボン・コマンド
            string dllPath = ExcelUtils.GetPluginPath()
                + "Valsano.Utils.Office.Excel.StandardCommand.dll";
            // The standard command DLL is registered before any plug-in's own commands. The path
            // is built by plain concatenation, so it only resolves when GetPluginPath ends with a
            // directory separator.
            if (System.IO.File.Exists(dllPath))
            {
                m_commandManager.LoadCommand(dllPath);
            }

            foreach (IExcelPlugIn plugIn in m_listPlugIn)
            {
                plugIn.LoadCommands(m_commandManager);
            }
        }
        /// <summary>
        /// 全てのPlugInのカスタムリボンXMLを取得する
        /// </summary>
        /// <returns></returns>
        public XmlDocument GetCustomUIXML()
        {
            // Starts from an empty document and merges plug-ins in list order. Where nodes match,
            // the earlier plug-in's node is kept and later plug-ins' children are merged beneath
            // it.
            XmlDocument xmldocument = new XmlDocument();
            foreach (IExcelPlugIn plugIn in m_listPlugIn)
            {
                MargeCustomUI(xmldocument, plugIn);
            }
            return xmldocument;
        }
        private void MargeCustomUI(XmlDocument xmlCustomUI, IExcelPlugIn plugIn)
        {
            XmlDocument plugInCustomUIXML = plugIn.GetCustomUIXML();
            // A plug-in whose GetCustomUIXML returns null adds nothing.
            if (plugInCustomUIXML != null)
            {
                MargeCustomUINodes(xmlCustomUI, plugInCustomUIXML, plugIn.GetType().FullName);
            }
        }

        private void MargeCustomUINodes(XmlNode xmlCustomUI, XmlNode plugInCustomUI, string className)
        {
            // A labelled child matches the first existing child with the same label, and an
            // unlabelled child matches the first with the same element name. A match is merged
            // into recursively; otherwise a deep copy is appended. For example, two plug-ins that
            // each define a tab labelled Tools end up sharing one tab node.
            for (int i = 0; i < plugInCustomUI.ChildNodes.Count; i++)
            {
                bool hasMarged = false;
                XmlNode nodeFromPlugIn = plugInCustomUI.ChildNodes[i];
                // Non-element nodes have no Attributes collection, so they are treated as
                // unlabelled and matched by name.
                XmlAttribute atrFromPlugIn = nodeFromPlugIn.Attributes == null ? null : nodeFromPlugIn.Attributes["label"];
                if (atrFromPlugIn == null)
                {
                    // labelが指定されていなければ、タグとしてカスタマイズ対象となることは制限する
                    string tagA = nodeFromPlugIn.Name;
                    foreach (XmlNode nodeCustomUI in xmlCustomUI.ChildNodes)
                    {
                        string tagB = nodeCustomUI.Name;
                        if (tagA == tagB)
                        {
                            MargeCustomUINodes(nodeCustomUI, nodeFromPlugIn, className);
                            hasMarged = true;
                            break;
                        }
                    }
                }
                else
                {
                    foreach (XmlNode nodeCustomUI in xmlCustomUI.ChildNodes)
                    {
                        XmlAttribute atrCustomUI = nodeCustomUI.Attributes == null ? null : nodeCustomUI.Attributes["label"];
                        if (atrCustomUI != null && atrCustomUI.Value == atrFromPlugIn.Value)
                        {
                            MargeCustomUINodes(nodeCustomUI, nodeFromPlugIn, className);
                            hasMarged = true;
                            break;
                        }
                    }
                }
                // Only copied nodes get their command attributes prefixed; a node that matched
                // keeps the existing node and is never copied.
                if (!hasMarged)
                {
                    XmlDocument doc = xmlCustomUI.OwnerDocument;
                    // At the top level the target is the XmlDocument itself, whose OwnerDocument
                    // is null, so the document is used directly.
                    if (doc == null)
                    {
                        doc = xmlCustomUI as XmlDocument;
                    }
                    // ImportNode makes a copy owned by the target document, which AppendChild
                    // requires, and the prefixing then changes only that copy.
                    XmlNode node = doc.ImportNode(nodeFromPlugIn, true);
                    ReSetAttribute(node, className);
                    xmlCustomUI.AppendChild(node);
                }
            }
        }
        /// <summary>
        /// PlugInのコマンドのIDを再設定する
        /// </summary>
        /// <param name="node"></param>
        /// <param name="className"></param>
        private void ReSetAttribute(XmlNode node, string className)
        {
            XmlAttribute atr = node.Attributes == null ? null : node.Attributes["command"];
            if (atr != null)
            {
                // For plug-in class Ns.SamplePlugIn, command PrintCommand becomes
                // Ns.SamplePlugIn_PrintCommand, and every node of the subtree is visited.
                atr.Value = className + "_" + atr.Value;
            }
            foreach (XmlNode n in node.ChildNodes)
            {
                ReSetAttribute(n, className);
            }
        }
        /// <summary>
        /// 指定ディレクトリ以下にあるPlugInのDLLをロードして、
        /// IExcelPlugInを実装したクラスインスタンスを取得
        /// </summary>
        /// <returns>PlugInの数</returns>
        private int LoadPlugIns()
        {
            int plugInCount = 0;

            string PlugInDllPath = ExcelUtils.GetPluginPath();

            // A missing folder is reported to the user in a message box and then thrown as an
            // exception, which makes the constructor fail.
            if (!Directory.Exists(PlugInDllPath))
            {
                Utils.MessageBoxEx.Show("フォルダーが見つかりません。"
                + "\n\n" + PlugInDllPath, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                throw new Exception("PlugInManager LoadPlugIns : " + PlugInDllPath + "のDLLロードに失敗しました");
            }

            // Only files named like *.ExcelPlugIn.dll directly inside the folder are scanned.
            string[] aPlugInDlldir = Directory.GetFiles(PlugInDllPath, "*.ExcelPlugIn.dll");
            string plugInTypeName = typeof(IExcelPlugIn).FullName;

            foreach (string plugInDllPath in aPlugInDlldir)
            {
                // Any failure while loading a file, listing its types, or creating or casting an
                // instance silently skips the rest of that file; plug-ins already added from it
                // remain.
                try
                {
                    // プラグインのDLLをロード
                    Assembly a = Assembly.LoadFrom(plugInDllPath);

                    // アセンブリ内の全てのクラス毎にチェック
                    Type[] types = a.GetTypes();
                    foreach (Type t in types)
                    {
                        if ((t.IsClass == true) && (t.IsPublic == true)
                            && (t.IsAbstract == false))
                        {
                            // The interface is matched by full name, and each matching type is
                            // created by CreateInstance through its public parameterless
                            // constructor.
                            if (null != t.GetInterface(plugInTypeName))
                            {
                                m_listPlugIn.Add((IExcelPlugIn)a.CreateInstance(t.FullName));
                                plugInCount++;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            return plugInCount;
        }
        /// <summary>
        /// プラグインリストから、有効なプラグインを取得
        /// </summary>
        /// <returns>有効なプラグイン</returns>
        private IExcelPlugIn GetActivePlugIns()
        {
            // Returns the first plug-in that reports itself active, or null when none does or the
            // list is empty.
            foreach (IExcelPlugIn plugIn in m_listPlugIn)
            {
                if (plugIn.IsActivePlugIn())
                {
                    return plugIn;
                }
            }
            return null;
        }
        #endregion

        /// <summary>
        /// コマンドを実行
        /// </summary>
        /// <param name="commandTag">実行するコマンドのタグ</param>
        /// <param name="lParam"></param>
        public virtual void ExecuteCommand(string commandTag, object lParam)
        {
            // The plug-in part of the tag picks the plug-in, and its icon becomes the application
            // icon before CheckKeyCode decides whether to go on.
            m_pluginCommand = GetActiveCommandPlugIn(commandTag);
            Valsano.Utils.KsApplication.Icon = m_pluginCommand.PlugInIcon;
            // When CheckKeyCode returns false the command manager is never reached, though the
            // plug-in stays recorded for help.
            if (!m_pluginCommand.CheckKeyCode())
            {
                return;
            }

            // Plug内コマンドの選択
            string commandName = GetCommandName(commandTag);
            // Only the command part is passed on, so the shared manager looks commands up by that
            // name alone.
            m_commandManager.ExecuteCommand(commandName, lParam);
        }

        /// <summary>
        /// Updatecallback
        /// </summary>
        /// <param name="commandTag"></param>
        /// <param name="condition"></param>
        /// <param name="enabled"></param>
        /// <param name="visible"></param>
        public void OnUpdateUI(string commandTag, IExcelUICondition condition,
            ref bool enabled, ref bool visible)
        {
            // As with hints and icons, the plug-in part of the tag is ignored, and enabled and
            // visible are left for the command manager to set.
            string commandName = GetCommandName(commandTag);
            m_commandManager.OnUpdateUI(commandName, condition, ref enabled, ref visible);
        }

        public void OnUpdateControlPane(IExcelUICondition condition)
        {
            m_commandManager.OnUpdateControlPane(condition);
        }

        /// <summary>
        /// 指定したタグ文字列に対して、コマンドのヒントを返す
        /// </summary>
        /// <param name="commandTag"></param>
        /// <returns></returns>
        public string GetCommandHint(string commandTag)
        {
            string commandName = GetCommandName(commandTag);
            return m_commandManager.GetCommandHint(commandName);
        }
        /// <summary>
        /// 指定したタグ文字列に対して、アイコンを返す
        /// CustomUIのコントロール生成コールバック用
        /// </summary>
        /// <param name="commandTag">"<PlugInClass名>_<CommandClass名>"の文字列でなければならない</param>
        /// <returns>設定されているアイコン</returns>
        public Image GetCommandIcon(string commandTag)
        {
            string commandName = GetCommandName(commandTag);
            return m_commandManager.GetCommandIcon(commandName);
        }
        /// <summary>
        /// 指定したタグ文字列に対して、小さいアイコンを返す
        /// CustomUIのコントロール生成コールバック用
        /// </summary>
        /// <param name="commandTag">"<PlugInClass名>_<CommandClass名>"の文字列
        /// でなければならない</param>
        /// <returns>設定されているアイコン</returns>
        public Image GetCommandSmallIcon(string commandTag)
        {
            string commandName = GetCommandName(commandTag);
            return m_commandManager.GetCommandSmallIcon(commandName);
        }

        public Image GetMenuIcon(string menuName)
        {
            return m_commandManager.GetMenuIcon(menuName);
        }
        /// <summary>
        /// 指定したタグ文字列からコマンド名を取得する
        /// </summary>
        /// <param name="commandTag"></param>
        /// <returns></returns>
        private string GetCommandName(string commandTag)
        {
            // Returns the second underscore-separated part: Ns.SamplePlugIn_PrintCommand gives
            // PrintCommand, a tag with no underscore gives an empty string, and anything after a
            // second underscore is dropped.
            string[] names = commandTag.Split('_');
            if (names.Length <= 1)
            {
                return "";
            }
            return names[1];
        }
        /// <summary>
        /// 指定したプラグインのTAG文字列のCommand文字部分からプラグインを取得する
        /// </summary>
        /// <param name="commandTag"></param>
        /// <returns></returns>
        private IExcelPlugIn GetActiveCommandPlugIn(string commandTag)
        {
            // Compares the first part with each plug-in's full type name and returns the first
            // match, or null when the tag has no underscore or nothing matches.
            string[] names = commandTag.Split('_');
            if (names.Length <= 1)
            {
                return null;
            }
            foreach (IExcelPlugIn plugIn in m_listPlugIn)
            {
                if (plugIn.GetType().FullName == names[0])
                {
                    return plugIn;
                }
            }
            return null;
        }

        void KsApplication_OnShowHelp(object sender, HelpTopicEventArgs e)
        {
            // Help is forwarded only after some command has been executed; before that the request
            // is ignored.
            if (m_pluginCommand != null)
            {
                m_pluginCommand.OnHelp(sender, e);
            }
        }

        /// <summary>
        /// Backstage visible
        /// </summary>
        /// <param name="contextObject"></param>
        public void BackStageShow(object contextObject)
        {
            // contextObject is not passed on; the command manager is only told that the backstage
            // was shown.
            m_commandManager.OnBackStageShow();
        }
        /// <summary>
        /// Backstage invisible
        /// </summary>
        /// <param name="contextObject"></param>
        public void BackStageHide(object contextObject)
        {
            m_commandManager.OnBackStageHide();
        }
    }
}
