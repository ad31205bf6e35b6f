/*
 * An example Excel plug-in: ExamplePlugIn keeps the application between StartUp and Shutdown,
 * registers the commands in its own assembly, and supplies a ribbon with one button whose command
 * attribute is the full type name of WriteTitleCommand. WriteTitleImplementCommand gives that
 * button its caption and enabled state, and WriteTitleCommand writes text into A1 of the active
 * sheet.
 */
using System.Drawing;
using System.Xml;
using Valsano.Utils;
using Valsano.Utils.Office.Excel.Command;
using Valsano.Utils.Office.Excel.Interface;
using Valsano.Utils.Office.Excel.PlugIn;

namespace Valsano.Utils.Office.Excel.Example.PlugIn
{
    /// <summary>
    /// 例のプラグイン: リボンに「見出しを書く」ボタンを 1 つ出す。
    /// キーコードを持たないので CheckKeyCode は常に false を返し、コマンドはすべて拒否される。
    /// </summary>
    public class ExamplePlugIn : IExcelPlugIn
    {
        IExcelApplication m_application;

        public bool StartUp(IExcelApplication application)
        {
            // IsActivePlugIn tests this field, so it reports true only between StartUp and
            // Shutdown.
            m_application = application;
            return true;
        }

        public void Shutdown()
        {
            m_application = null;
        }

        public bool LoadCommands(ExcelCommandManager commandManager)
        {
            // Succeeds only when LoadCommand reports more than zero commands from this assembly's
            // file.
            return commandManager.LoadCommand(GetType().Assembly.Location) > 0;
        }

        public XmlDocument GetCustomUIXML()
        {
            XmlDocument doc = new XmlDocument();
            // The host reads this command attribute as the command tag.
            doc.LoadXml("<customUI xmlns=\"http://schemas.microsoft.com/office/2009/07/customui\"><ribbon><tabs>"
                + "<tab id=\"ExampleTab\" label=\"例\"><group id=\"ExampleGroup\" label=\"シート\">"
                + "<button id=\"WriteTitle\" label=\"見出しを書く\" command=\"" + typeof(WriteTitleCommand).FullName + "\"/>"
                + "</group></tab></tabs></ribbon></customUI>");
            return doc;
        }

        public bool IsActivePlugIn()
        {
            return m_application != null;
        }

        /// <summary>
        /// キーコードの確認。この例にはキーコードが無いので拒否する。
        /// </summary>
        public bool CheckKeyCode()
        {
            return false;
        }

        public void OnHelp(object sender, HelpTopicEventArgs hlpevent)
        {
        }

        public Icon PlugInIcon
        {
            get { return SystemIcons.Application; }
        }
    }

    /// <summary>
    /// 「見出しを書く」の実装の登録 (リボンの状態)
    /// </summary>
    public class WriteTitleImplementCommand : ExcelBaseImplementCommand
    {
        public WriteTitleImplementCommand()
        {
            caption = "見出しを書く";
        }

        public override void OnUpdateUI(IExcelUICondition condition, ref bool enabled, ref bool visible)
        {
            // Only enabled is set, from whether a cell can be inserted; visible keeps whatever the
            // caller passed.
            enabled = condition.CanInsertCell();
        }
    }

    /// <summary>
    /// 「見出しを書く」: アクティブシートの A1 に見出しを書く
    /// </summary>
    public class WriteTitleCommand : ExcelBaseCommand
    {
        public override bool Execute(object lParam)
        {
            base.Execute(lParam);
            // A null or non-string lParam gives the default text 見出し.
            Application.ActiveSheet.GetRange(1, 1).Text = (lParam as string) ?? "見出し";
            return true;
        }
    }
}
