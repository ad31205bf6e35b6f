// Stand-in for the commercial DotNetBar control library (DevComponents): the Office 2007 styled form is a plain Form here.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>
    /// Office 2007 風のフォーム。振る舞いは Form のまま
    /// </summary>
    public class Office2007Form : Form
    {
    }
}
