/*
 * Groups integer constants for text alignment and transform modes into enums, each with an
 * explicit value so it can be passed as a raw number.
 */
namespace Valsano.Utils.Drawing
{
    public enum TextAlignUPDATECP
    {
	    TA_NOUPDATECP	= 0,
	    TA_UPDATECP		= 1,
    }

    public enum TextAlignRTLREADING
    {
	    TA_RTLREADING	= 256,
    }

    public enum TextHAlign
    {
	    TA_LEFT			= 0,
	    TA_RIGHT		= 2,
	    TA_CENTER		= 6,
    }

    public enum TextVAlign
    {
	    TA_TOP			= 0,
	    TA_BOTTOM		= 8,
	    /// <summary>
	    /// 24 contains the 8 bit of TA_BOTTOM, so a test of value &amp; 8 also matches baseline.
	    /// </summary>
	    TA_BASELINE		= 24,
    }

    public enum XformStuff
    {
        MWT_IDENTITY		= 1,
        MWT_LEFTMULTIPLY	= 2,
        MWT_RIGHTMULTIPLY	= 3
    }

    public enum VTATextHAlign
    {
	    VTA_LEFT		= 8,
	    VTA_RIGHT		= 0,
        VTA_CENTER		= 6
    }

    public enum VTATextVAlign
    {
	    VTA_TOP			= 0,
	    VTA_BOTTOM		= 2,
	    VTA_BASELINE	= 24
    }

}
