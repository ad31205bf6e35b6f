/*
 * Declares value enums for page, range, text and window settings and for fixed-format export.
 * Every member has an explicit number, so reordering members leaves the stored values unchanged.
 */
namespace Valsano.Utils.Office.Excel.Interface
{
    public enum EXCEL_ORDER
    {
        XL_DOWN_THEN_ORVER = 0,
        XL_ORVER_THEN_DOWN = 1
    }

    public enum EXCEL_PAGE_ORIENTATION
    {
        XL_PORTRAIT = 0,
        XL_LANDSCAPE = 1
    }

    public enum EXCEL_PICTURE_APPEARANCE
    {
        XL_SCREEN = 1,
        XL_PRINTER = 2
    }

    /// <summary>
    /// XL_ANGLE is set to -9999, apart from the other negative members, so it cannot equal any of
    /// them.
    /// </summary>
    public enum EXCEL_RANGE_ORIENTATION
    {
        XL_DOWNWARD = -4170,
        XL_HORIZONTAL = -4128,
        XL_UPWARD = -4171,
        XL_VERTICAL = -4166,
        XL_ANGLE = -9999
    }

    public enum EXCEL_TEXT_ORIENTATION
    {
        xlTextOrientationHorizontal = 1,
        xlTextOrientationUpward = 2,
        xlTextOrientationDownward = 3,
        xlTextOrientationVerticalFarEast = 4,
        xlTextOrientationVertical = 5,
        xlTextOrientationHorizontalRotatedFarEast = 6
    }

    /// <summary>
    /// These members run 0 to 3, while EXCEL_XLVALIGN below uses large negative numbers. Casting
    /// one enum to the other by value therefore does not map top to top.
    /// </summary>
    public enum EXCEL_VERTICAL_ALIGNMENT
    {
        EVA_TOP = 0,
        EVA_MIDDLE = 1,
        EVA_BOTTOM = 2,
        EHA_DISTRIBUTED = 3
    }

    public enum EXCEL_WINDOW_VIEW
    {
        EWV_NORMALVIEW = 0,
        EWV_PAGEBREAKPREVIEW = 1,
        EWV_PAGELAYOUTVIEW = 2
    }

    public enum EXCEL_XLVALIGN
    {
        xlVAlignTop = -4160,
        xlVAlignJustify = -4130,
        xlVAlignDistributed = -4117,
        xlVAlignCenter = -4108,
        xlVAlignBottom = -4107
    }

    public enum ExcelFixedFormatQuality
    {
        xlQualityStandard = 0,
        xlQualityMinimum = 1
    }

    public enum ExcelFixedFormatType
    {
        xlTypePDF = 0,
        xlTypeXPS = 1
    }
}
