/*
 * Copies a key event's key code and Shift state at construction and exposes them as read-only
 * properties, so they stay fixed even if the original event arguments change later.
 */
using System;
using System.Windows.Forms;

namespace Valsano.Controls
{
    /// <summary>
    /// 編集を開始できるキーかを問い合わせる際の引数
    /// </summary>
    public class NeedCanBeginEditKeyArgs : EventArgs
    {
        private Keys m_KeyCode;

        private bool m_Shift;

        public NeedCanBeginEditKeyArgs(KeyEventArgs e)
        {
            m_KeyCode = e.KeyCode;
            m_Shift = e.Shift;
        }

        public Keys KeyCode
        {
            get { return m_KeyCode; }
        }

        public bool Shift
        {
            get { return m_Shift; }
        }
    }
}
