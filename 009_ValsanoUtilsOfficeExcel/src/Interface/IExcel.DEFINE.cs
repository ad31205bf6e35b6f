/*
 * Declares a callback delegate and the enums that callers use to name Excel and Office drawing
 * settings: border weight and line style, horizontal alignment, drawing-object display, color
 * index, direction, picture copy format, cut/copy mode, and shape connector, connection site, line
 * and arrowhead options.
 */
namespace Valsano.Utils.Office.Excel.Interface
{
    /// <summary>
    /// The application arrives as a plain object, so a handler casts it to the type it expects
    /// before use.
    /// </summary>
    public delegate void BeforeExcelShowDelegate(object application);

    #region Excel定数定義
    public enum EXCEL_BORDER_WEIGHT
    {
        /// <summary>
        /// Values follow the listed order, not thickness: MEDIUM is 0 and HAIRLINE is 1.
        /// </summary>
        EBL_MEDIUM = 0,
        EBL_HAIRLINE = 1,
        EBL_THIN = 2,
        EBL_THICK = 3
    }
    public enum EXCEL_HORIZONTAL_ALIGNMENT
    {
        EHA_LEFT = 0,
        EHA_CENTER = 1,
        EHA_RIGHT = 2,
        EHA_DISTRIBUTED = 3,
    }
    
    public enum EXCEL_DISPLAY_DRAWING_OBJECTS
    {
        /** 図形を表示 */
        XL_DISPLAYSHAPES = -4104,
        /** プレースホルダーを表示 */
        XL_PLACEHOLDERS = 2,
        /** 図形を隠す */
        XL_HIDE = 3,
    }
    public enum EXCEL_COLOR_INDEX
    {
        XL_COLOR_INDEX_NONE = 0,
        XL_COLOR_INDEX_AUTOMATIC = 1
    }
    
    public enum EXCEL_DIRECTION
    {
        EDR_DOWN = 0,
        EDR_TOLEFT = 1,
        EDR_TORIGHT = 2,
        EDR_UP = 3,
    }
    public enum EXCEL_COPY_PICTURE_FORMAT
    {
        XL_BITMAP = 0,
        XL_PICTURE = 1,
    }

    public enum EXCEL_CUT_COPY_MODE
    {
        /// <summary>
        /// These members use a lowercase xl prefix, unlike the upper-case names in the other enums
        /// here.
        /// </summary>
        xlNone = 0,
		xlCopy = 1,
        xlCut = 2
	}

    public enum EXCEL_LINESTYLE
    {
        ELS_LINESTYLENONE = 0,
        ELS_DOUBLE = 1,
        ELS_DOT = 2,
        ELS_DASH = 3,
        ELS_CONTINUOUS = 4,
        ELS_DASHDOT = 5,
        ELS_DASHDOTDOT = 6,
        ELS_SLANTDASHDOT = 7
    }


    #endregion

    public enum CONNECTOR_TYPE
    {
        /// <summary>
        /// Each msoXxxMixed member in these enums is -2, while the other Office-style members count
        /// up from 1.
        /// </summary>
        msoConnectorTypeMixed = -2,
        msoConnectorStraight = 1,
        msoConnectorElbow = 2,
        msoConnectorCurve = 3
    }
    public enum ConnectionSite_RectAngle
    {
        TOP = 1,
        LEFT = 2,
        BOTTOM = 3,
        RIGHT = 4

    }
    public enum EXCEL_MSOLINESTYLE
    {
        msoLineStyleMixed = -2,
        msoLineSingle = 1,
        msoLineThinThin = 2,
        msoLineThinThick = 3,
        msoLineThickThin = 4,
        msoLineThickBetweenThin = 5
    }


    public enum EXCEL_MSOARROWHEADLENGTH
    {
        msoArrowheadLengthMixed = -2,
        msoArrowheadShort = 1,
        msoArrowheadLengthMedium = 2,
        msoArrowheadLong = 3
    }
    public enum EXCEL_MSOARROWHEADSTYLE
    {
        msoArrowheadStyleMixed = -2,
        msoArrowheadNone = 1,
        msoArrowheadTriangle = 2,
        msoArrowheadOpen = 3,
        msoArrowheadStealth = 4,
        msoArrowheadDiamond = 5,
        msoArrowheadOval = 6
    }
    public enum EXCEL_MSOARROWHEADWIDTH
    {
        msoArrowheadWidthMixed = -2,
        msoArrowheadNarrow = 1,
        msoArrowheadWidthMedium = 2,
        msoArrowheadWide = 3
    }
#pragma warning disable 1591
}
#pragma warning restore 1591
