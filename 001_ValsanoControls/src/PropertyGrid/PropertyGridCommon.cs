/*
 * Declares a parameterless bool callback, a property-setting contract with three string
 * properties, a text-commit contract and the property-change event delegate.
 */
namespace Valsano.Controls.PropertyGrid {
    public delegate bool GetEnabledDelegate();

    public interface IPropertySetting {
        string PropertyName { get; set; }
        string Description { get; set; }
        string Name { get; set; }
    }

    public interface ITextCommitable {
        void CommitText(string text);
    }

    public delegate void KsPropertyGridPropertyChangeEventHandler(object sender, KsPropertyGridPropertyChangeEventArgs e);
}
