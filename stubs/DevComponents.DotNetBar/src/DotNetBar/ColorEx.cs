// Stand-in for the commercial DotNetBar control library (DevComponents): a colour given directly or by a scheme part.
using System.Drawing;

namespace DevComponents.DotNetBar
{
    /// <summary>
    /// 直接の色、または配色の部位で指定する色。Color が空なら部位の色（システム色）を使う
    /// </summary>
    public class ColorEx
    {
        /// <summary>直接指定の色</summary>
        public Color Color { get; set; } = Color.Empty;

        /// <summary>配色の部位</summary>
        public eColorSchemePart ColorSchemePart { get; set; }

        /// <summary>描画に使う色を返す</summary>
        internal Color GetColor(Color defaultColor)
        {
            if (!Color.IsEmpty) return Color;
            Color scheme = GetSchemeColor(ColorSchemePart);
            return scheme.IsEmpty ? defaultColor : scheme;
        }

        /// <summary>配色の部位に当たるシステム色</summary>
        internal static Color GetSchemeColor(eColorSchemePart part)
        {
            // Here scheme parts map to fixed system colours and all others to Empty; DotNetBar
            // takes them from the active colour scheme.
            switch (part)
            {
                case eColorSchemePart.PanelBackground: return SystemColors.Control;
                case eColorSchemePart.PanelBackground2: return SystemColors.ControlLight;
                case eColorSchemePart.PanelBorder:
                case eColorSchemePart.BarDockedBorder: return SystemColors.ControlDark;
                case eColorSchemePart.PanelText: return SystemColors.ControlText;
                default: return Color.Empty;
            }
        }
    }
}
