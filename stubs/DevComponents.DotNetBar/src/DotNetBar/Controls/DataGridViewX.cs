// Stand-in for the commercial DotNetBar control library (DevComponents): the styled grid is a plain DataGridView here.
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Controls
{
    /// <summary>
    /// DotNetBar 風のグリッド。振る舞いは DataGridView のまま
    /// </summary>
    public class DataGridViewX : DataGridView
    {
    }
}
