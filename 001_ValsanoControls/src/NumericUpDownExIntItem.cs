/*
 * Toolbar item that hosts an integer up-down control 50 pixels wide. It passes Value, Maximum and
 * Minimum straight through and re-raises ValueChanged with the item as sender. The base
 * constructor builds the control through CreateControl.
 */
using System;
using System.Windows.Forms;

namespace Valsano.Controls {
    public class NumericUpDownExIntItem : ControlContainerItemEx {
        public event EventHandler ValueChanged;
        private NumericUpDownExInt _numericUpDown;
        /// <summary>
        /// Inside this class the name means this constant, which hides the inherited ControlWidth
        /// property. It only sets the starting width.
        /// </summary>
        private const int ControlWidth = 50;

        public NumericUpDownExIntItem() {
        }
        #region プロパティ

        public int Value {
            get {
                return _numericUpDown.Value;
            }
            set {
                _numericUpDown.Value = value;
            }
        }
        public int Maximum {
            get {
                return _numericUpDown.Maximum;
            }
            set {
                _numericUpDown.Maximum = value;
            }
        }
        public int Minimum {
            get {
                return _numericUpDown.Minimum;
            }
            set {
                _numericUpDown.Minimum = value;
            }
        }
        #endregion

        protected override Control CreateControl() {
            _numericUpDown = new NumericUpDownExInt();
            _numericUpDown.Width = ControlWidth;
            _numericUpDown.ValueChanged += new EventHandler(_numericUpDown_ValueChanged);
            return _numericUpDown;
        }
        /// <summary>
        /// The inner control's event args are passed on unchanged.
        /// </summary>
        void _numericUpDown_ValueChanged(object sender, EventArgs e) {
            if (ValueChanged != null) {
                ValueChanged(this, e);
            }
        }
    }
}
