/*
 * Base editing control that wraps a combo box supplied by a subclass and ends the edit whenever
 * the selection changes. A commit is needed only when the selected index differs from the index
 * recorded by UpDateBackUp, and the empty state is shown as index -1.
 */
using System;
using System.Windows.Forms;

using Valsano.Controls.PropertyGrid.Interface;
using DevComponents.DotNetBar.Controls;

namespace Valsano.Controls.PropertyGrid
{
    public abstract class BaseComboBoxEditingControl : BasePropertyEditingControl
    {
        //サイズ調整値
        private const int CONST_SIZE = 6;

        //コンボボックス
        protected ComboBoxEx m_ComboBox;

        private Boolean m_Send;

        private int m_BackupIndex;

        protected abstract ComboBoxEx CreateComboBox();

        public BaseComboBoxEditingControl()
        {
            m_ComboBox = CreateComboBox();
            // The item height is five pixels less than the grid's row height.
            m_ComboBox.ItemHeight = PropertyGridConsts.ItemHeight - CONST_SIZE + 1;
            m_ComboBox.SelectedIndexChanged += new EventHandler(m_ComboBox_SelectedIndexChanged);
        }

        void m_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_Send)
            {
                return;
            }

            // The flag makes a selection change raised while OnEndEdit handlers run return early,
            // instead of ending the edit a second time.
            m_Send = true;

            DoEndEdit();

            m_Send = false;
        }

        protected override void SetEmpty()
        {
            m_ComboBox.SelectedIndex = -1;
        }

        public override Control GetControl()
        {
            return m_ComboBox;
        }

        public override bool NeedCommit
        {
            get { return m_BackupIndex != m_ComboBox.SelectedIndex; }
        }

        protected override void UpDateBackUp()
        {
            m_BackupIndex = m_ComboBox.SelectedIndex;
        }
    }
}
