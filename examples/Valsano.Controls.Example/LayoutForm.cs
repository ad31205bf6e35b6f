using System.Drawing;
using System.Windows.Forms;
using Valsano.Controls;

namespace Valsano.Controls.Example
{
    /// <summary>
    /// FormProvider / PanelProvider / SplitContainerProvider / DataGridViewProvider で配置を保存するフォーム
    /// </summary>
    class LayoutForm : Form
    {
        public static void Open()
        {
            new LayoutForm().Show();
        }

        public LayoutForm()
        {
            Name = "ExampleLayoutForm";
            Text = "閉じて開き直すと配置が戻る";
            Size = new Size(500, 360);
            SplitContainer sc = new SplitContainer { Name = "split", Dock = DockStyle.Fill };
            Panel panel = new Panel { Name = "panel", Dock = DockStyle.Left, Width = 80, BackColor = Color.LightGray };
            DataGridView grid = new DataGridView { Name = "grid", Dock = DockStyle.Fill };
            grid.Columns.Add("a", "A");
            grid.Columns.Add("b", "B");
            sc.Panel2.Controls.Add(grid);
            Controls.Add(sc);
            Controls.Add(panel);
            FormProvider fp = new FormProvider();
            fp.SetRegistWinPos(this, true);
            fp.SetFixMinimumSize(this, true);
            PanelProvider pp = new PanelProvider();
            pp.SetWidthRegist(panel, true);
            SplitContainerProvider sp = new SplitContainerProvider();
            sp.SetDistanceRegist(sc, true);
            DataGridViewProvider gp = new DataGridViewProvider();
            gp.SetColumWidthRegist(grid, true);
        }
    }
}
