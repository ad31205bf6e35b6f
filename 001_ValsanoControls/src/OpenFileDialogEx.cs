/*
 * Supplies an OpenFileDialog as the dialog instance and exposes its Multiselect setting by casting
 * m_LocalDialog.
 */
using System.Windows.Forms;

namespace Valsano.Controls
{
    public class OpenFileDialogEx : FileDialogEx
    {
        public OpenFileDialogEx()
        {
        }

        protected override FileDialog CreateDialogInstance()
        {
            return new OpenFileDialog();
        }

        public bool Multiselect
        {
            get { return ((OpenFileDialog)m_LocalDialog).Multiselect; }
            set { ((OpenFileDialog)m_LocalDialog).Multiselect = value; }
        }

    }
}
