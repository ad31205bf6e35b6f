using System.Windows.Forms;

namespace Valsano.Utils
{
    /// <summary>
    /// そのヘルプトピックを扱うためのヘルプイベント
    /// </summary>
    public delegate void Event_ShowHelp(object sender, HelpTopicEventArgs hlpevent);
}
