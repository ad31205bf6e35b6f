/*
 * Plain settings objects each describe one grid row. PropertyName names the member that the
 * property items read and write through reflection on their targets, while Name and Description
 * supply row texts that may contain placeholders.
 */
namespace Valsano.Controls.PropertyGrid
{
    public abstract class PropertySetting : IPropertySetting
    {
        public string PropertyName { get; set; }
        public string Description { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Boolコンボ
    /// </summary>
    public class BoolComboPropertySetting : PropertySetting
    {
        /// <summary>
        /// コンボボックスの項目リスト
        /// </summary>
        public string[] Items { get; set; }
        /// <summary>
        /// Parallel to Items and indexed by the current selection; null or empty entries fall back
        /// to Description.
        /// </summary>
        public string[] ItemDescriptions { get; set; }
    }

    public class Int32InputPropertySetting : PropertySetting
    {
        public int MinValue { get; set; }
        public int MaxValue { get; set; }
    }

    public class EnumComboPropertySetting : PropertySetting
    {
        /// <summary>
        /// コンボボックスの項目リスト
        /// </summary>
        public string[] Items { get; set; }
        public string[] ItemDescriptions { get; set; }
    }


    public class StringTextBoxPropertySetting : PropertySetting
    {
        public KeyMaskType KeyMaskType { get; set; }
    }


    /// <summary>
    /// 色プロパティ用クラス
    /// </summary>
    public class ColorPickerPropertySetting : PropertySetting
    {
        /// <summary>
        /// Copied into ColorPickerProperty when it is constructed.
        /// </summary>
        public bool DisplayNoColor { get; set; }
    }
}
