/*
 * Presents a boolean property of one or more target objects as a two-entry combo, where index 0
 * stands for true and any other index for false. The constructor flattens the target argument into
 * an array. Reads use only the first target, while writes visit every target and push one undo
 * operation for each target whose value differs. Item, name and description texts pass through the
 * same placeholder replacement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C = Valsano.Controls.PropertyGrid;

namespace Valsano.Controls.PropertyGrid
{
    public class BoolComboProperty : BaseUseSelectComboBoxProperty
    {
        #region メンバー変数

        object[] m_Setting;
        BoolComboPropertySetting m_PropertySetting;
        GetEnabledDelegate m_GetEnabled;
        Dictionary<string, string> m_FormatTexts;

        #endregion;

        #region コンストラクタ

        public BoolComboProperty(BoolComboPropertySetting propertySetting, object setting) : this(propertySetting, setting, null, null)
        {
        }

        public BoolComboProperty(BoolComboPropertySetting propertySetting, object setting, GetEnabledDelegate getEnabled) : this(propertySetting, setting, getEnabled, null)
        {
        }

        public BoolComboProperty(BoolComboPropertySetting propertySetting, object setting, GetEnabledDelegate getEnabled, Dictionary<string, string> formatTexts)
        {
            m_FormatTexts = formatTexts;
            List<object> list = new List<object>();
            // An enumerable argument is expanded so several objects can be edited together, and
            // anything else becomes a one-element array. An empty sequence leaves m_Setting empty,
            // and GetIndex then fails on m_Setting[0].
            if (setting is System.Collections.IEnumerable)
            {
                foreach (object o in (System.Collections.IEnumerable)setting)
                {
                    list.Add(o);
                }
            }
            else
            {
                list.Add(setting);
            }
            m_Setting = list.ToArray();
            m_PropertySetting = propertySetting;
            m_GetEnabled = getEnabled;
        }

        #endregion

        #region BaseUseSelectComboBoxProperty メンバ

        public override string[] GetItems()
        {
            List<string> list = new List<string>();
            // Items[0] is the text shown for true and Items[1] the text for false, matching
            // GetIndex.
            foreach (string str in m_PropertySetting.Items)
            {
                list.Add(this.FormatRepleace(str, m_FormatTexts));
            }
            return list.ToArray();
        }

        private bool GetValue(object setting)
        {
            // The reflected value is cast to a sequence of objects, and its first element is
            // unboxed as bool.
            List<object> list = new List<object>((IEnumerable<object>)Valsano.Utils.RefrectionUtils.GetValue(setting, m_PropertySetting.PropertyName));
            return (bool)list[0];
        }

        /// <summary>
        /// コントロールにセットするインデックスを返す
        /// </summary>
        /// <returns></returns>
        public sealed override int GetIndex()
        {
            // Only the first target decides the shown index, even when other targets hold a
            // different value.
            if (this.GetValue(m_Setting[0]))
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        #endregion

        #region BasePropertyDataItem メンバ

        protected override bool SelfEnabled
        {
            get
            {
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
            // Any index other than 0, including -1, writes false. Example: targets [true, false,
            // true] with index 1 give comp false, so operators are pushed for the first and third
            // targets only.
            bool comp = index == 0;
            foreach (object setting in m_Setting)
            {
                if (comp != this.GetValue(setting))
                {
                    block.PushOperator(Valsano.Utils.UndoRedo.UROObjectProperty.変更(setting, m_PropertySetting.PropertyName, comp));
                }
            }
        }

        #endregion

        public override string Description
        {
            get
            {
                // The per-item description is picked by the current index; a null array or an
                // empty entry falls back to the general description.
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
            // Keys are applied one after another in dictionary order, so a later key can also
            // match text inserted by an earlier one. Example: {"{0}": "Pen"} turns "Use {0}" into
            // "Use Pen", and a null dictionary returns the text unchanged.
            foreach (string key in formatTexts.Keys)
            {
                value = value.Replace(key, formatTexts[key]);
            }
            return value;
        }
    }
}
