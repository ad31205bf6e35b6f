/*
 * Maps an integer-valued property of a single target object onto a combo, using the stored value
 * directly as the list position. GetIndex and Description read the current value through
 * reflection. SetIndex pushes an undo operation with the new index only when it differs, and all
 * visible texts go through placeholder replacement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C = Valsano.Controls.PropertyGrid;

namespace Valsano.Controls.PropertyGrid
{
    public class EnumComboProperty : BaseUseSelectComboBoxProperty
    {
        #region メンバー変数

        object m_Setting;
        EnumComboPropertySetting m_PropertySetting;
        GetEnabledDelegate m_GetEnabled;
        Type m_EnumType;
        Dictionary<string, string> m_FormatTexts;

        #endregion

        #region コンストラクタ

        #region public EnumComboProperty(EnumComboPropertySetting propertySetting, object setting, Type enumType)

        public EnumComboProperty(EnumComboPropertySetting propertySetting, object setting, Type enumType) : this(propertySetting, setting, enumType, null, null)
        {
        }

        #endregion

        #region public EnumComboProperty(EnumComboPropertySetting propertySetting, object setting, Type enumType, GetEnabledDelegate getEnabled)

        public EnumComboProperty(EnumComboPropertySetting propertySetting, object setting, Type enumType, GetEnabledDelegate getEnabled) : this(propertySetting, setting, enumType, getEnabled, null)
        {
        }

        #endregion

        public EnumComboProperty(EnumComboPropertySetting propertySetting, object setting, Type enumType, GetEnabledDelegate getEnabled, Dictionary<string, string> formatTexts)
        {
            m_FormatTexts = formatTexts;
            // Unlike the bool and color variants, the target is kept as is, so an enumerable
            // argument is treated as one object.
            m_Setting = setting;
            m_PropertySetting = propertySetting;
            m_GetEnabled = getEnabled;
            m_EnumType = enumType;
        }

        #endregion

        #region BaseUseSelectComboBoxProperty メンバ

        public override string[] GetItems()
        {
            List<string> list = new List<string>();
            // Items must be ordered by value, because the stored value is used as the index: a
            // value of 2 selects Items[2].
            foreach (string str in m_PropertySetting.Items)
            {
                list.Add(this.FormatRepleace(str, m_FormatTexts));
            }
            return list.ToArray();
        }

        public sealed override int GetIndex()
        {
            // The reflected value is cast to a sequence, and its first element is unboxed as int.
            // A value outside the item range makes GetValue and Description index past their
            // arrays.
            List<object> listForValue = new List<object>((IEnumerable<object>)Valsano.Utils.RefrectionUtils.GetValue(m_Setting, m_PropertySetting.PropertyName));

            return (int)listForValue[0];
        }

        #endregion

        #region BasePropertyDataItem メンバ

        protected override bool SelfEnabled
        {
            get
            {
                // When a delegate is given, its result alone decides this item's enabled state.
                if (m_GetEnabled != null)
                {
                    return m_GetEnabled();
                }
                else
                {
                    return base.SelfEnabled;
                }
            }
        }

        #endregion

        #region BaseUseSelectComboBoxProperty メンバ

        public override void SetIndex(int index, Valsano.Data.UndoRedo.IUndoRedoBlock block)
        {
            // Equal indexes push nothing, so reselecting the current entry leaves the undo history
            // untouched. The new value is written as the plain int index.
            if (index != this.GetIndex())
            {
                block.PushOperator(Valsano.Utils.UndoRedo.UROObjectProperty.変更(m_Setting, m_PropertySetting.PropertyName, index));
            }
        }

        #endregion

        public override string Description
        {
            get
            {
                // ItemDescriptions is indexed in parallel with Items; a null array or an empty
                // entry falls back to the general Description.
                string value = m_PropertySetting.ItemDescriptions != null ? m_PropertySetting.ItemDescriptions[this.GetIndex()] : "";
                if (!string.IsNullOrEmpty(value))
                {
                    return this.FormatRepleace(value, m_FormatTexts);
                }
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
            foreach (string key in formatTexts.Keys)
            {
                value = value.Replace(key, formatTexts[key]);
            }
            return value;
        }
    }
}
