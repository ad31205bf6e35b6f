/*
 * Defines two abstract property items and their private editing controls: a font-name combo box
 * and a numeric double input. Each item exposes an abstract getter and setter plus a Has flag for
 * the no-value case, which displays as empty text. Two items count as the same data when both have
 * equal values or both have no value; one with a value and one without never match. Each editing
 * control loads the item in SetUpControlProtected and writes back with an undo/redo block in
 * CommitControlProtected.
 */
using System;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using Valsano.Utils;
using Valsano.Controls.PropertyGrid.Interface;
using Valsano.Data.UndoRedo;
using System.Drawing.Drawing2D;

namespace Valsano.Controls.PropertyGrid
{
	public abstract class BaseUseFontNameComboBoxProperty :BasePropertyDataItem
	{
		public abstract string GetFontName();
		public abstract void SetFontName(string name, IUndoRedoBlock block);

		public virtual bool HasFontName
		{
			get
			{
				return true;
			}
		}
		public override string GetValue()
		{
			if (HasFontName == true)
			{
				return GetFontName();
			}
			else
			{
				return "";
			}
		}


		protected override bool  IsSameDataProtected(IPropertyDataItem item)
		{
			BaseUseFontNameComboBoxProperty bitem = (BaseUseFontNameComboBoxProperty)item;

			if (bitem.HasFontName && HasFontName)
			{
				return bitem.GetFontName() == GetFontName();
			}
			else if (bitem.HasFontName == false && HasFontName == false)
			{
				return true;
			}

			return false;
		}

		public override IPropertyEditingControl CreateEditingControl()
		{
			return new FontNameEditingControl();
		}

		private class FontNameEditingControl :BaseComboBoxEditingControl
		{
			public FontNameEditingControl()
			{
			}

			protected override bool UseableItemProtected(IPropertyDataItem dataItem)
			{
				return dataItem is BaseUseFontNameComboBoxProperty;
			}

			/// <summary>
			/// A font is selected only when the box lists that exact name. Both a missing value and
			/// an unknown font leave the box empty.
			/// </summary>
			protected override void SetUpControlProtected(IPropertyDataItem dataItem)
			{
				if (((BaseUseFontNameComboBoxProperty)dataItem).HasFontName == true)
				{
					FontNameComboBox box = (FontNameComboBox)this.m_ComboBox;
					string value = ((BaseUseFontNameComboBoxProperty)dataItem).GetFontName();
					if (box.Items.Contains(value) == true)
					{
						box.SetFontName(value);
						return;
					}
				}

				this.SetEmpty();
			}

			protected override void CommitControlProtected(IPropertyDataItem dataItem, IUndoRedoBlock block)
			{
				((BaseUseFontNameComboBoxProperty)dataItem).SetFontName((string)m_ComboBox.SelectedItem, block); 
			}

			protected override ComboBoxEx CreateComboBox()
			{
				return new FontNameComboBox();
			}
		}
	}




	public abstract class BaseUseDoubleInputProperty : BasePropertyDataItem
	{

		public abstract double GetDoubleValue();
		public abstract void SetDoubleValue(double value, IUndoRedoBlock block);


		public virtual bool HasValue
		{
			get
			{
				return true;
			}
		}

		protected override bool IsSameDataProtected(IPropertyDataItem item)
		{
			BaseUseDoubleInputProperty bitem = (BaseUseDoubleInputProperty)item;

			if (bitem.HasValue && HasValue)
			{
				// Values are compared through MathEx.CompareDbl rather than ==, so equality
				// follows that helper's rules.
				return MathEx.CompareDbl(bitem.GetDoubleValue(), GetDoubleValue()) == 0;
			}
			else if (bitem.HasValue == false && HasValue == false)
			{
				return true;
			}

			return false;
		}

		protected override bool IsSameControlProtected(IPropertyDataItem item)
		{
			BaseUseDoubleInputProperty bitem = (BaseUseDoubleInputProperty)item;
			// Items can share one numeric control only when key mask, 小数桁 and both range limits
			// agree, because those settings are applied to the control at setup.
			return InputKeyMask == bitem.InputKeyMask && 小数桁 == bitem.小数桁
				&& MathEx.CompareDbl(MaxValue, bitem.MaxValue) == 0
				&& MathEx.CompareDbl(MinValue, bitem.MinValue) == 0;
		}

		public override string GetValue()
		{
			if (HasValue)
			{
				double v = GetDoubleValue();
				
				// 小数桁 picks the fixed-point format. For example, 1 gives "F1", so 3.14159 shows as
				// "3.1".
				return v.ToString("F" + 小数桁.ToString());
			}
			else
			{
				return "";
			}
		}

		public virtual double MinValue
		{
			get
			{
				return double.MinValue;
			}
		}

		public virtual double MaxValue
		{
			get
			{
				return double.MaxValue;
			}
		}

		public virtual int 小数桁
		{
			get
			{
				return 1;
			}
		}

		public virtual KeyMaskType InputKeyMask
		{
			get
			{
				return KeyMaskType.mkReal;
			}
		}

		public override IPropertyEditingControl CreateEditingControl()
		{
			return new DoubleInputEditingControl();
		}


		private class DoubleInputEditingControl : BasePropertyEditingControl
		{
			public DoubleInputEditingControl()
			{
				m_Numeric.ValueChanged += new EventHandler(OnNumericUpDown_ValueChanged);
				m_Numeric.KeyDown += new System.Windows.Forms.KeyEventHandler(OnNumericUpDown_KeyDown);
				m_Numeric.TextChanged += new EventHandler(OnNumericUpDown_TextChanged);
			}



			/// <summary>
			/// Set only while OnUpdateText assigns Text, so that programmatic text refresh does not
			/// raise a value-changed event.
			/// </summary>
			private bool m_TextChange = false;
			void OnNumericUpDown_TextChanged(object sender, EventArgs e)
			{
				if (m_TextChange == false)
				{
					SendValueChangedEvent();
				}
			}

			private void OnNumericUpDown_KeyDown(object sender, KeyEventArgs e)
			{
				// Enter on an empty box still ends the edit, so a cleared value can be confirmed
				// with the keyboard.
				if (e.KeyData == Keys.Enter && m_Numeric.IsEmpty == true)
				{
					DoEndEdit();
				}
			}

			private void OnNumericUpDown_ValueChanged(object sender, EventArgs e)
			{
				// Every value change outside a commit refreshes the text and ends the edit
				// immediately. isComitting keeps the rounded value assigned during commit from
				// re-entering this path.
				if (isComitting == false)
				{
					OnUpdateText();
					DoEndEdit();
				}
			}

			private void OnUpdateText()
			{
				m_TextChange = true;
				m_Numeric.Text = m_Numeric.Value.ToString();
				m_TextChange = false;
			}


			private NumericUpDownExDouble m_Numeric = new NumericUpDownExDouble();

			public override Control GetControl()
			{
				return m_Numeric;
			}

			public override bool NeedCommit
			{
				get
				{
					// Text that does not parse forces a commit. Otherwise the typed and backed-up
					// values are both rounded with MathEx.RoundHalfAway to DecimalPlaces before
					// comparing, so differences beyond the shown digits are ignored. Empty versus
					// empty gives false, and empty versus a value gives true; for example, backup
					// null with text "5" needs a commit.
					double? コントロール値 = null;
					if (m_Numeric.IsEmpty == false)
					{
						double v2;
						if (StringUtility.StringToDouble(m_Numeric.Text, out v2) == false)
						{
							return true;
						}
						コントロール値 = MathEx.RoundHalfAway(v2, m_Numeric.DecimalPlaces);
					}

					double? 元の値 = null;

					if(m_TargetBackUpValue.HasValue){
						元の値 = MathEx.RoundHalfAway(m_TargetBackUpValue.Value, m_Numeric.DecimalPlaces);
					}

					if (元の値.HasValue == false && コントロール値.HasValue == false)
					{
						return false;
					}
					else if (元の値.HasValue && コントロール値.HasValue)
					{
						return MathEx.CompareDbl(コントロール値.Value, 元の値.Value) != 0;
					}
					else
					{
						return true;
					}
				}
			}

			protected override bool UseableItemProtected(IPropertyDataItem dataItem)
			{
				return dataItem is BaseUseDoubleInputProperty;
			}

			protected override void SetEmpty()
			{
				// The value is zeroed before Empty so the control holds a defined number while it
				// shows nothing.
				m_Numeric.Value = 0;
				m_Numeric.Empty();
			}

			protected override void SetUpControlProtected(IPropertyDataItem dataItem)
			{
				BaseUseDoubleInputProperty cmm = (BaseUseDoubleInputProperty)dataItem;


				// The range, decimals and key mask come from the item before its value is
				// assigned. The increment is one unit of the last shown digit; for example, 小数桁 2
				// gives 1/100 = 0.01.
				this.m_Numeric.MaxValue = cmm.MaxValue;
				this.m_Numeric.MinValue = cmm.MinValue;
				this.m_Numeric.DecimalPlaces = cmm.小数桁;
				double size = Math.Pow(10, cmm.小数桁);
				this.m_Numeric.Increment = 1 / size;
				this.m_Numeric.InputKeyMask = cmm.InputKeyMask;
				m_Numeric.EmptyMode = EmptyMode.AllowEmptyFirst;

				if (cmm.HasValue)
				{
					this.m_Numeric.Value = cmm.GetDoubleValue();
					OnUpdateText();
					m_Numeric.Select(0, this.m_Numeric.Text.Length);
				}
				else
				{
					SetEmpty();
				}
			}

			private bool isComitting = false;

			protected override void CommitControlProtected(IPropertyDataItem dataItem, IUndoRedoBlock block)
			{
				// The stored value is rounded to the shown decimal places before being handed to
				// SetDoubleValue, so the item receives exactly what the control displays.
				isComitting = true;
				this.m_Numeric.Value = MathEx.RoundHalfAway(this.m_Numeric.Value, this.m_Numeric.DecimalPlaces);
				((BaseUseDoubleInputProperty)dataItem).SetDoubleValue(this.m_Numeric.Value, block);
				isComitting = false;
			}


			private double? m_TargetBackUpValue = null;
			/// <summary>
			/// Records null for an empty control so NeedCommit can tell "no value" apart from zero.
			/// </summary>
			protected override void UpDateBackUp()
			{
				if (m_Numeric.IsEmpty)
				{
					m_TargetBackUpValue = null;
				}
				else
				{
					m_TargetBackUpValue = m_Numeric.Value;
				}
			}

		}

	}


}
