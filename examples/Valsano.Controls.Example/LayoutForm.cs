/*
 * Builds a sample window whose position, minimum size, left panel width, split distance and grid
 * column widths are saved and restored by four layout providers. The constructor creates the
 * controls, registers the grid before it gets a parent, docks everything, and then attaches the
 * form, panel and split providers. The providers built with `components` are owned by that
 * container, and `Dispose` releases them with the form.
 */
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
        private System.ComponentModel.IContainer components;

        public static void Open()
        {
            new LayoutForm().Show();
        }

        public LayoutForm()
        {
            Name = "ExampleLayoutForm";
            Text = "閉じて開き直すと配置が戻る";
            Size = new Size(500, 360);
            // デザイナーと同じくプロバイダーをコンテナに入れる (Site の無いプロバイダーは配置を読み書きしない)
            components = new System.ComponentModel.Container();
            // `FixedPanel.Panel1` keeps the left pane's width unchanged when the form is resized,
            // so a restored splitter distance is not rescaled.
            SplitContainer sc = new SplitContainer { Name = "split", Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
            Panel panel = new Panel { Name = "panel", Dock = DockStyle.Left, Width = 80, BackColor = Color.LightGray };
            DataGridView grid = new DataGridView { Name = "grid", Dock = DockStyle.Fill };
            grid.Columns.Add("a", "A");
            grid.Columns.Add("b", "B");
            // Mono の DataGridView は Layout を起こさないので、親に置く前に登録して ParentChanged から読み書きをつなぐ
            DataGridViewProvider gp = new DataGridViewProvider(components);
            gp.SetColumWidthRegist(grid, true);
            sc.Panel2.Controls.Add(grid);
            // Docking lays out the last-added control first, so `panel` takes the left edge, the
            // splitter sits to its right, and `sc` fills the rest.
            Controls.Add(sc);
            Controls.Add(new Splitter { Dock = DockStyle.Left });
            Controls.Add(panel);
            FormProvider fp = new FormProvider();
            fp.SetRegistWinPos(this, true);
            fp.SetFixMinimumSize(this, true);
            PanelProvider pp = new PanelProvider(components);
            pp.SetWidthRegist(panel, true);
            SplitContainerProvider sp = new SplitContainerProvider(components);
            sp.SetDistanceRegist(sc, true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }
    }
}
