/*
 * Binds a Color property of one or more target objects to a color picker button. Targets are
 * flattened at construction, and the shown color comes from the first target. SetColor records an
 * undo operation for each target whose color differs from the new one. Name and description texts
 * get placeholder replacement from the optional dictionary.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using C = Valsano.Controls.PropertyGrid;

namespace Valsano.Controls.PropertyGrid
{
    public class ColorPickerProperty : C.BaseUseColorPickerButtonProperty
    {
        #region メンバー変数

        object[] m_Setting;
        ColorPickerPropertySetting m_PropertySetting;
        GetEnabledDelegate m_GetEnabled;
        bool m_DisplayNoColor;
        Dictionary<string, string> m_FormatTexts;

        #endregion

        public ColorPickerProperty(ColorPickerPropertySetting propertySetting, object setting) : this(propertySetting, setting, null, null)
        {
        }

        public ColorPickerProperty(ColorPickerPropertySetting propertySetting, object setting, GetEnabledDelegate getEnabled) : this(propertySetting, setting, getEnabled, null)
        {
        }

        public ColorPickerProperty(ColorPickerPropertySetting propertySetting, object setting, GetEnabledDelegate getEnabled, Dictionary<string, string> formatTexts)
        {
            m_FormatTexts = formatTexts;
            List<object> list = new List<object>();
            // An enumerable argument becomes the list of targets edited together, while a single
            // object becomes a one-element list. GetColor reads m_Setting[0], so at least one
            // target is required.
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
            // The flag is copied once, so later changes to the setting object are not seen by
            // DisplayNoColor.
            m_DisplayNoColor = propertySetting.DisplayNoColor;
            m_GetEnabled = getEnabled;
        }

        #region PropertyBoxEditorButtonColorPicker メンバ

        public override bool DisplayNoColor
        {
            get
            {
                return m_DisplayNoColor;
            }
        }

        #endregion

        #region BasePropertyControl メンバ

        public override Color GetColor()
        {
            return this.GetValue(m_Setting[0]);
        }

        private Color GetValue(object setting)
        {
            // The reflected value is cast to a sequence, and its first element is unboxed as
            // Color.
            List<object> list = new List<object>((IEnumerable<object>)Valsano.Utils.RefrectionUtils.GetValue(setting, m_PropertySetting.PropertyName));
            return (Color)list[0];
        }

        public override void SetColor(Color color, Valsano.Data.UndoRedo.IUndoRedoBlock block)
        {
            // Colors are compared by their ARGB value rather than by Color equality. A named color
            // and an unnamed color with the same components therefore count as unchanged, and
            // nothing is pushed.
            int comp = color.ToArgb();
            foreach (object setting in m_Setting)
            {
                if (comp != this.GetValue(setting).ToArgb())
                {
                    block.PushOperator(Valsano.Utils.UndoRedo.UROObjectProperty.変更(setting, m_PropertySetting.PropertyName, color));
                }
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
            // Replacements run in dictionary order over the running result; with no dictionary,
            // the text is returned as is.
            foreach (string key in formatTexts.Keys)
            {
                value = value.Replace(key, formatTexts[key]);
            }
            return value;
        }

        #region BasePropertyDataItem メンバ

        protected override bool SelfEnabled
        {
            get
            {
                // A supplied delegate fully replaces the base rule for this item's own enabled
                // state.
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
    }
}
