/*
 * Enumerations that copy Office and Excel constants so they can be passed as plain integers; each
 * member's number matters, not its position. Several types have gaps and negative values and list
 * their members out of numeric order. Code using them must not assume that values are contiguous,
 * start at zero, or can be stepped through by incrementing.
 */
namespace Valsano.Utils.Office.Excel.Interface
{
    /// <summary>
    /// Office の MsoButtonStyle の値そのまま。
    /// </summary>
    public enum ExcelMsoButtonStyle
    {
        /// <summary>
        /// Values skip 4 to 6, 8 to 10 and 12 to 13, so casting an arbitrary int can give a value
        /// with no named member.
        /// </summary>
        msoButtonAutomatic = 0,
        msoButtonIcon = 1,
        msoButtonCaption = 2,
        msoButtonIconAndCaption = 3,
        msoButtonIconAndWrapCaption = 7,
        msoButtonIconAndCaptionBelow = 11,
        msoButtonWrapCaption = 14,
        msoButtonIconAndWrapCaptionBelow = 15
    }

    /// <summary>
    /// Office の MsoPatternType の値そのまま。
    /// </summary>
    public enum EXCEL_MSOPATTERNTYPE
    {
        /// <summary>
        /// -2 is the only negative member here; the others together cover 1 to 48 without gaps.
        /// </summary>
        msoPatternMixed = -2,
        msoPattern10Percent = 2,
        msoPattern20Percent = 3,
        msoPattern25Percent = 4,
        msoPattern30Percent = 5,
        msoPattern40Percent = 6,
        msoPattern50Percent = 7,
        /// <summary>
        /// Members are listed by name rather than by value: 5Percent is 1, the smallest of the run,
        /// yet it appears after 50Percent.
        /// </summary>
        msoPattern5Percent = 1,
        msoPattern60Percent = 8,
        msoPattern70Percent = 9,
        msoPattern75Percent = 10,
        msoPattern80Percent = 11,
        msoPattern90Percent = 12,
        msoPatternDarkDownwardDiagonal = 15,
        msoPatternDarkHorizontal = 13,
        msoPatternDarkUpwardDiagonal = 16,
        msoPatternDarkVertical = 14,
        msoPatternDashedDownwardDiagonal = 28,
        msoPatternDashedHorizontal = 32,
        msoPatternDashedUpwardDiagonal = 27,
        msoPatternDashedVertical = 31,
        msoPatternDiagonalBrick = 40,
        msoPatternDivot = 46,
        msoPatternDottedDiamond = 24,
        msoPatternDottedGrid = 45,
        msoPatternHorizontalBrick = 35,
        msoPatternLargeCheckerBoard = 36,
        msoPatternLargeConfetti = 33,
        msoPatternLargeGrid = 34,
        msoPatternLightDownwardDiagonal = 21,
        msoPatternLightHorizontal = 19,
        msoPatternLightUpwardDiagonal = 22,
        msoPatternLightVertical = 20,
        msoPatternNarrowHorizontal = 30,
        msoPatternNarrowVertical = 29,
        msoPatternOutlinedDiamond = 41,
        msoPatternPlaid = 42,
        msoPatternShingle = 47,
        msoPatternSmallCheckerBoard = 17,
        msoPatternSmallConfetti = 37,
        msoPatternSmallGrid = 23,
        msoPatternSolidDiamond = 39,
        msoPatternSphere = 43,
        msoPatternTrellis = 18,
        msoPatternWave = 48,
        msoPatternWeave = 44,
        msoPatternWideDownwardDiagonal = 25,
        msoPatternWideUpwardDiagonal = 26,
        msoPatternZigZag = 38
    }

    /// <summary>
    /// Excel の XlPattern の値そのまま。
    /// </summary>
    public enum EXCEL_PATTERN
    {
        /// <summary>
        /// This type mixes large negative values with small positive ones, so a range check such as
        /// value &gt; 0 cannot tell valid members apart.
        /// </summary>
        xlPatternAutomatic = -4105,
        xlPatternChecker = 9,
        xlPatternCrissCross = 16,
        xlPatternDown = -4121,
        xlPatternGray16 = 17,
        xlPatternGray25 = -4124,
        xlPatternGray50 = -4125,
        xlPatternGray75 = -4126,
        xlPatternGray8 = 18,
        xlPatternGrid = 15,
        xlPatternHorizontal = -4128,
        xlPatternLightDown = 13,
        xlPatternLightHorizontal = 11,
        xlPatternLightUp = 14,
        xlPatternLightVertical = 12,
        xlPatternNone = -4142,
        xlPatternSemiGray75 = 10,
        xlPatternSolid = 1,
        xlPatternUp = -4162,
        xlPatternVertical = -4166,
        /// <summary>
        /// The gradient members jump to 4000 and 4001, well away from all the other values.
        /// </summary>
        xlPatternLinearGradient = 4000,
        xlPatternRectangularGradient = 4001
    }

    /// <summary>
    /// Office の MsoLineDashStyle の値そのまま。
    /// </summary>
    public enum EXCEL_MSOLINEDASHSTYLE
    {
        /// <summary>
        /// Apart from -2, the members run from 1 to 12 without gaps, in declaration order.
        /// </summary>
        msoLineDashStyleMixed = -2,
        msoLineSolid = 1,
        msoLineSquareDot = 2,
        msoLineRoundDot = 3,
        msoLineDash = 4,
        msoLineDashDot = 5,
        msoLineDashDotDot = 6,
        msoLineLongDash = 7,
        msoLineLongDashDot = 8,
        msoLineLongDashDotDot = 9,
        msoLineSysDash = 10,
        msoLineSysDot = 11,
        msoLineSysDashDot = 12
    }

    /// <summary>
    /// Excel の XlPaperSize の値そのまま。
    /// </summary>
    public enum EXCEL_PAPERSIZE
    {
        /// <summary>
        /// Numbered 1 to 41 without gaps in declaration order, after which xlPaperUser jumps to
        /// 256.
        /// </summary>
        xlPaperLetter = 1,
        xlPaperLetterSmall = 2,
        xlPaperTabloid = 3,
        xlPaperLedger = 4,
        xlPaperLegal = 5,
        xlPaperStatement = 6,
        xlPaperExecutive = 7,
        xlPaperA3 = 8,
        xlPaperA4 = 9,
        xlPaperA4Small = 10,
        xlPaperA5 = 11,
        xlPaperB4 = 12,
        xlPaperB5 = 13,
        xlPaperFolio = 14,
        xlPaperQuarto = 15,
        xlPaper10x14 = 16,
        xlPaper11x17 = 17,
        xlPaperNote = 18,
        xlPaperEnvelope9 = 19,
        xlPaperEnvelope10 = 20,
        xlPaperEnvelope11 = 21,
        xlPaperEnvelope12 = 22,
        xlPaperEnvelope14 = 23,
        xlPaperCsheet = 24,
        xlPaperDsheet = 25,
        xlPaperEsheet = 26,
        xlPaperEnvelopeDL = 27,
        xlPaperEnvelopeC5 = 28,
        xlPaperEnvelopeC3 = 29,
        xlPaperEnvelopeC4 = 30,
        xlPaperEnvelopeC6 = 31,
        xlPaperEnvelopeC65 = 32,
        xlPaperEnvelopeB4 = 33,
        xlPaperEnvelopeB5 = 34,
        xlPaperEnvelopeB6 = 35,
        xlPaperEnvelopeItaly = 36,
        xlPaperEnvelopeMonarch = 37,
        xlPaperEnvelopePersonal = 38,
        xlPaperFanfoldUS = 39,
        xlPaperFanfoldStdGerman = 40,
        xlPaperFanfoldLegalGerman = 41,
        xlPaperUser = 256
    }

    /// <summary>
    /// Office の MsoAutoShapeType の値そのまま (基本図形)。
    /// </summary>
    public enum AUTO_SHAPE_TYPE
    {
        /// <summary>
        /// Besides -2, the value 138 is declared ahead of the basic shapes, which run from 1 to 38.
        /// The callouts then restart at 105, so shapes and callouts do not form one contiguous
        /// range.
        /// </summary>
        msoShapeMixed = -2,
        msoShapeNotPrimitive = 138,
        msoShapeRectangle = 1,
        msoShapeParallelogram = 2,
        msoShapeTrapezoid = 3,
        msoShapeDiamond = 4,
        msoShapeRoundedRectangle = 5,
        msoShapeOctagon = 6,
        msoShapeIsoscelesTriangle = 7,
        msoShapeRightTriangle = 8,
        msoShapeOval = 9,
        msoShapeHexagon = 10,
        msoShapeCross = 11,
        msoShapeRegularPentagon = 12,
        msoShapeCan = 13,
        msoShapeCube = 14,
        msoShapeBevel = 15,
        msoShapeFoldedCorner = 16,
        msoShapeSmileyFace = 17,
        msoShapeDonut = 18,
        msoShapeNoSymbol = 19,
        msoShapeBlockArc = 20,
        msoShapeHeart = 21,
        msoShapeLightningBolt = 22,
        msoShapeSun = 23,
        msoShapeMoon = 24,
        msoShapeArc = 25,
        msoShapeDoubleBracket = 26,
        msoShapeDoubleBrace = 27,
        msoShapePlaque = 28,
        msoShapeLeftBracket = 29,
        msoShapeRightBracket = 30,
        msoShapeLeftBrace = 31,
        msoShapeRightBrace = 32,
        msoShapeRightArrow = 33,
        msoShapeLeftArrow = 34,
        msoShapeUpArrow = 35,
        msoShapeDownArrow = 36,
        msoShapeLeftRightArrow = 37,
        msoShapeUpDownArrow = 38,
        msoShapeRectangularCallout = 105,
        msoShapeRoundedRectangularCallout = 106,
        msoShapeOvalCallout = 107,
        msoShapeCloudCallout = 108
    }

    /// <summary>
    /// Excel の XlHAlign の値そのまま。EXCEL_XLVALIGN と対になる。
    /// </summary>
    public enum EXCEL_XLHALIGN
    {
        /// <summary>
        /// Center, distributed, justify, left and right use negative values, while general, fill
        /// and center-across-selection are small positives, so the sign does not indicate the kind
        /// of alignment.
        /// </summary>
        xlHAlignCenter = -4108,
        xlHAlignCenterAcrossSelection = 7,
        xlHAlignDistributed = -4117,
        xlHAlignFill = 5,
        xlHAlignGeneral = 1,
        xlHAlignJustify = -4130,
        xlHAlignLeft = -4131,
        xlHAlignRight = -4152
    }
}
