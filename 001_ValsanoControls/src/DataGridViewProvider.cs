/*
 * Extender provider that gives each DataGridView a ColumWidthRegist flag. For grids where the flag
 * is true, it restores column widths from ExtRegistry and writes them back. A grid is registered
 * the first time CanExtend or a property accessor sees it. At run time, the first grid to get a
 * parent or lay out loads all flagged grids and hooks its own handle events. After that, every
 * recreation of that handle reloads all flagged grids and every destruction saves them. Widths are
 * stored per column index under a section built from the form name and the grid name.
 */
namespace Valsano.Controls
{
    using Valsano.Utils;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Windows.Forms;

    [ProvideProperty("ColumWidthRegist", typeof(Control))]
    public class DataGridViewProvider : Component, IExtenderProvider
    {
        private IContainer components = null;
        /// <summary>
        /// Maps each grid to its flag. A grid is added with false on first sight, so the getter's
        /// unboxing always finds an entry.
        /// </summary>
        private Hashtable exts;
        /// <summary>
        /// Shared by the whole provider: once it is set, no other grid gets handle hooks. Loading
        /// and saving then follow the handle of the first grid to arrive.
        /// </summary>
        private bool handleCreated = false;
        /// <summary>
        /// Form seen by the last load. SaveColumn uses it when the grid is no longer on a form at
        /// save time.
        /// </summary>
        private Form moveForm = null;

        public DataGridViewProvider()
        {
            this.InitializeComponent();
            this.exts = new Hashtable();
        }

        /// <summary>
        /// Unlike the other constructor, this one skips InitializeComponent, so components stays
        /// null and Dispose passes over it.
        /// </summary>
        public DataGridViewProvider(IContainer container)
        {
            if (container != null)
            {
                container.Add(this);
            }
            this.exts = new Hashtable();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
        }

        bool IExtenderProvider.CanExtend(object target)
        {
            if (target is DataGridView)
            {
                this.InitExtendControl((DataGridView)target);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Acts only the first time a grid is seen. Without a Site, or in design mode, nothing is
        /// hooked, so no widths are ever loaded or saved. Otherwise a grid without a parent waits
        /// for ParentChanged, and a grid with a parent waits for its next Layout.
        /// </summary>
        private void InitExtendControl(DataGridView a)
        {
            if (!this.exts.Contains(a))
            {
                this.exts.Add(a, false);
                if ((base.Site != null) && !base.Site.DesignMode)
                {
                    if (a.Parent == null)
                    {
                        a.ParentChanged += new EventHandler(this.DataGridView_ParentChanged);
                        return;
                    }
                    a.Layout += new LayoutEventHandler(this.DataGridView_Layout);
                }
            }
        }

        private void DataGridView_ParentChanged(object sender, EventArgs e)
        {
            this.BeginDesignMode(sender);
        }

        private void DataGridView_Layout(object sender, LayoutEventArgs e)
        {
            this.BeginDesignMode(sender);
        }

        /// <summary>
        /// Removes the Layout hook so it fires only once. The ParentChanged hook stays attached,
        /// but it does nothing after the first call because handleCreated is already true.
        /// </summary>
        private void BeginDesignMode(object sender)
        {
            DataGridView view = (DataGridView)sender;
            view.Layout -= new LayoutEventHandler(this.DataGridView_Layout);
            if (!this.handleCreated)
            {
                this.InitAllExtendItemProperty();
                view.HandleCreated += new EventHandler(this.parentForm_HandleCreated);
                view.HandleDestroyed += new EventHandler(this.parentForm_HandleDestroyed);
                this.handleCreated = true;
            }
        }

        private void InitAllExtendItemProperty()
        {
            foreach (object obj2 in this.exts.Keys)
            {
                DataGridView a = (DataGridView)obj2;
                if (this.GetColumWidthRegist(a))
                {
                    this.LoadColumn(a, this.GetColumWidthRegist(a));
                }
            }
        }

        private void SaveAllExtendItemValue()
        {
            foreach (object obj2 in this.exts.Keys)
            {
                DataGridView a = (DataGridView)obj2;
                if (this.GetColumWidthRegist(a))
                {
                    this.SaveColumn(a, this.GetColumWidthRegist(a));
                }
            }
        }

        private void parentForm_HandleCreated(object sender, EventArgs e)
        {
            this.InitAllExtendItemProperty();
        }

        private void parentForm_HandleDestroyed(object sender, EventArgs e)
        {
            this.SaveAllExtendItemValue();
        }

        [Category("DataGridViewProvider"), Description("report表示時のColumunの幅を復旧するかを設定します。"), DefaultValue(false)]
        public bool GetColumWidthRegist(Control control)
        {
            return this.InternalGetColumWidthRegist(control);
        }

        public void SetColumWidthRegist(Control control, bool value)
        {
            this.InternalSetColumWidthRegist(control, value);
        }

        private bool InternalGetColumWidthRegist(Control target)
        {
            this.InitExtendControl((DataGridView)target);
            return (bool)this.exts[target];
        }

        private void InternalSetColumWidthRegist(Control target, bool value)
        {
            this.InitExtendControl((DataGridView)target);
            this.exts[target] = value;
        }

        /// <summary>
        /// The current width is passed as the default, so a missing key such as ColumnWidth[2]
        /// leaves column 2 unchanged. A grid not yet on a form is skipped.
        /// </summary>
        private void LoadColumn(DataGridView report, bool saveExtend)
        {
            Form form = report.FindForm();
            if ((form != null) && saveExtend)
            {
                this.moveForm = form;
                ExtRegistry registry = new ExtRegistry();
                registry.Section = this.GetSectionName(form, report);
                foreach (DataGridViewColumn col in report.Columns)
                {
                    col.Width = registry.ReadInteger("ColumnWidth[" + col.Index.ToString() + "]", col.Width);
                }
            }
        }

        /// <summary>
        /// Writes every column under the same keys LoadColumn reads. If the grid has no form and no
        /// form has been remembered from a load, nothing is written.
        /// </summary>
        private void SaveColumn(DataGridView report, bool saveExtend)
        {
            Form owner = report.FindForm();
            if (saveExtend)
            {
                if (owner == null)
                {
                    if (this.moveForm == null)
                    {
                        return;
                    }
                    owner = this.moveForm;
                }
                ExtRegistry registry = new ExtRegistry();
                registry.Section = this.GetSectionName(owner, report);
                foreach (DataGridViewColumn col in report.Columns)
                {
                    registry.WriteInteger("ColumnWidth[" + col.Index.ToString() + "]", col.Width);
                }
            }
        }

        /// <summary>
        /// Example: a form named Main and a grid named list give the section WinPos\Main\list. A
        /// grid with an empty Name throws instead.
        /// </summary>
        private string GetSectionName(Form owner, DataGridView report)
        {
            string str = "WinPos\\" + owner.Name + @"\";
            if (string.IsNullOrEmpty(report.Name))
            {
                throw new Exception("GetSectionName DataGridViewのNameが設定されていません。");
            }
            return (str + report.Name);
        }
    }
}
