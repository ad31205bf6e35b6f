// Stand-in for the commercial DotNetBar control library (DevComponents): only the enum members the project names.
namespace DevComponents.DotNetBar
{
    /// <summary>描画スタイル</summary>
    public enum eDotNetBarStyle { Office2007 }

    /// <summary>配色の部位</summary>
    public enum eColorSchemePart { None, PanelBackground, PanelBackground2, PanelBorder, PanelText, BarDockedBorder }

    /// <summary>ItemStyle の枠線の種類</summary>
    public enum eBorderType { None, SingleLine }

    /// <summary>ElementStyle の各辺の枠線の種類</summary>
    public enum eStyleBorderType { None, Solid }

    /// <summary>角の形</summary>
    public enum eCornerType { Inherit, Square }

    /// <summary>ボタンの配色</summary>
    public enum eButtonColor { BlueWithBackground, OrangeWithBackground, Office2007WithBackground }
}
