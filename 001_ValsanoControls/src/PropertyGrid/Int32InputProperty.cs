/*
 * Exposes an int property of one target object to an integer input control. The current value is
 * read through reflection, and the range comes from the setting object. SetIntValue records an
 * undo operation through the supplied block only when the value actually changes. Name and
 * description texts get placeholder replacement.
 */
using System;
using System.Collections.Generic;
using C = Valsano.Controls.PropertyGrid;

namespace Valsano.Controls.PropertyGrid
{
    public class Int32InputProperty : BaseUseIntegerInputProperty
    {
        #region メンバー変数

        object m_Setting;
        Int32InputPropertySetting m_PropertySetting;
        GetEnabledDelegate m_GetEnabled;
        Dictionary<string, string> m_FormatTexts;

        #endregion

        #region コンストラクタ

        public Int32InputProperty(Int32InputPropertySetting propertySetting, object setting) : this(propertySetting, setting, null, null)
        {
        }

        public Int32InputProperty(Int32InputPropertySetting propertySetting, object setting, GetEnabledDelegate getEnabled) : this(propertySetting, setting, getEnabled, null)
        {
        }

        public Int32InputProperty(Int32InputPropertySetting propertySetting, object setting, GetEnabledDelegate getEnabled, Dictionary<string, string> formatTexts)
        {
            m_FormatTexts = formatTexts;
            // The target is stored as one object, with no expansion of enumerables.
            m_Setting = setting;
            m_PropertySetting = propertySetting;
            m_GetEnabled = getEnabled;
        }

        #endregion

        #region BaseUseIntegerInputProperty メンバ

        public override int GetIntValue()
        {
            // The reflected value is cast to a sequence, and its first element is unboxed as int,
            // so the property must yield a boxed int first.
            List<object> listForValue = new List<object>((IEnumerable<object>)Valsano.Utils.RefrectionUtils.GetValue(m_Setting, m_PropertySetting.PropertyName));

            return (int)listForValue[0];
        }

        #endregion

        #region BasePropertyDataItem メンバ

        protected override bool SelfEnabled
        {
            get
            {
                if (m_GetEnabled != null)
                {
                    // A supplied delegate decides the enabled state in place of the base rule.
                    return m_GetEnabled();
                }
                else
                {
                    return base.SelfEnabled;
                }
            }
        }

        #endregion

        #region BaseUseIntegerInputProperty メンバ

        public override void SetIntValue(int value, Valsano.Data.UndoRedo.IUndoRedoBlock block)
        {
            // Comparing first keeps a no-change commit out of the undo history. For example,
            // writing 5 over 5 pushes nothing, while writing 6 over 5 pushes one operator.
            if (this.GetIntValue() != value)
            {
                block.PushOperator(Valsano.Utils.UndoRedo.UROObjectProperty.変更(m_Setting, m_PropertySetting.PropertyName, value));
            }
        }

        /// <summary>
        /// Bounds are read from the setting object on each access, so changes to it show up at
        /// once; this class does not clamp values itself.
        /// </summary>
        public override int MinValue
        {
            get
            {
                return m_PropertySetting.MinValue;
            }
        }

        public override int MaxValue
        {
            get
            {
                return m_PropertySetting.MaxValue;
            }
        }

        #endregion

        public override string Description
        {
            get
            {
                return this.FormatRepleace(m_PropertySetting.Description, m_FormatTexts);
            }
        }

        public override string Name
        {
            get
            {
                return this.FormatRepleace(m_PropertySetting.Name, m_FormatTexts);
            }
        }

        private string FormatRepleace(string value, Dictionary<string, string> formatTexts)
        {
            if (formatTexts == null)
            {
                return value;
            }
            // Each key is replaced across the running text in dictionary order.
            foreach (string key in formatTexts.Keys)
            {
                value = value.Replace(key, formatTexts[key]);
            }
            return value;
        }
    }
}
