namespace Valsano.Utils.Drawing
{
    /// <summary>
    /// メタファイルで利用する定数
    /// </summary>
    public static class EMFConsts
    {
        /// <remarks>
        /// 参照
        /// http://msdn.microsoft.com/en-us/library/dd162607(v=vs.85).aspx
        /// </remarks>
        public const int LF_FACESIZE = 32;

        /// <remarks>
        /// 参照
        /// http://msdn.microsoft.com/en-us/library/dd162620(v=vs.85).aspx
        /// </remarks>
        public const int LF_FULLFACESIZE = 64;

        /// <remarks>
        /// 参照
        /// http://msdn.microsoft.com/en-us/library/dd183374(v=vs.85).aspx
        /// </remarks>
        public const int ELF_VENDOR_SIZE = 4;
    }

    /// <summary>
    /// Bitblitの転送パターン
    /// </summary>
    /// <remarks>
    /// 参照
    /// http://msdn.microsoft.com/en-us/library/dd145211(v=vs.85).aspx
    /// </remarks>
    public enum TernaryRasterOperations : uint
    {
        /// <summary>
        /// dest = source
        /// </summary>
        SRCCOPY = 0x00CC0020,

        /// <summary>
        /// dest = source OR dest
        /// </summary>
        SRCPAINT = 0x00EE0086,

        /// <summary>
        /// dest = source AND dest
        /// </summary>
        SRCAND = 0x008800C6,

        /// <summary>
        /// dest = source XOR dest
        /// </summary>
        SRCINVERT = 0x00660046,

        /// <summary>
        /// dest = source AND (NOT dest)
        /// </summary>
        SRCERASE = 0x00440328,

        /// <summary>
        /// dest = (NOT source)
        /// </summary>
        NOTSRCCOPY = 0x00330008,

        /// <summary>
        /// dest = (NOT src) AND (NOT dest)
        /// </summary>
        NOTSRCERASE = 0x001100A6,

        /// <summary>
        /// dest = (source AND pattern)
        /// </summary>
        MERGECOPY = 0x00C000CA,

        /// <summary>
        /// dest = (NOT source) OR dest
        /// </summary>
        MERGEPAINT = 0x00BB0226,

        /// <summary>
        /// dest = pattern
        /// </summary>
        PATCOPY = 0x00F00021,

        /// <summary>
        /// dest = pattern OR (NOT source)
        /// </summary>
        PATPAINT = 0x00FB0A09,

        /// <summary>
        /// dest = pattern XOR dest
        /// </summary>
        PATINVERT = 0x005A0049,

        /// <summary>
        /// dest = (NOT dest)
        /// </summary>
        DSTINVERT = 0x00550009,

        /// <summary>
        /// dest = BLACK
        /// </summary>
        BLACKNESS = 0x00000042,

        /// <summary>
        /// dest = WHITE
        /// </summary>
        WHITENESS = 0x00FF0062,

        /// <summary>
        /// Prevents the bitmap from being mirrored.
        /// </summary>
        NOMIRRORBITMAP = 0x80000000,

        /// <summary>
        /// Includes layered windows.
        /// </summary>
        CAPTUREBLT = unchecked((int)0x40000000),
        /// <summary>
        /// Raster operation code; the value is passed as-is to the drawing call.
        /// </summary>
        PSDPxax = 0x00B8074A,
    }

    /// <summary>
    /// StretchBlt メソッド 利用オプション
    /// </summary>
    /// <remarks>
    /// 参照
    /// http://msdn.microsoft.com/ja-jp/library/cc648272.aspx
    /// http://msdn.microsoft.com/en-us/library/dd145840(VS.85).aspx
    /// http://msdn.microsoft.com/en-us/library/dd184355(VS.85).aspx
    /// </remarks>
    public enum SETSTRETCHBLTMODE
    {
        /// <summary>
        /// Values are passed unchanged to SetStretchBltMode and must not be renumbered.
        /// </summary>
        BLACKONWHITE = 1,
        COLORONCOLOR = 3,
        HALFTONE = 4,
        WHITEONBLACK = 2,
        /// <summary>
        /// The STRETCH_ names are aliases sharing the values of the names above, so converting a
        /// value back to text can give either name.
        /// </summary>
        STRETCH_ANDSCANS  = BLACKONWHITE,
        STRETCH_DELETESCANS = COLORONCOLOR,
        STRETCH_HALFTONE = HALFTONE,
        STRETCH_ORSCANS = WHITEONBLACK
    }

    /// <summary>
    /// ExtTextOut メソッド 利用オプション
    /// </summary>
    /// <remarks>
    /// 参照
    /// http://msdn.microsoft.com/en-us/library/dd162713(VS.85).aspx
    /// </remarks>
    [System.Flags]
    public enum ExtTextOutOptions
    {
        /// <summary>
        /// Flag bits can be combined with a bitwise OR; each value must stay a single bit.
        /// </summary>
        ETO_OPAQUE =  2,
        ETO_CLIPPED = 4,
        ETO_GLYPH_INDEX = 16,
        ETO_RTLREADING = 128,
        ETO_NO_RECT = 256,
        ETO_SMALL_CHARS = 512,
        ETO_NUMERICSLOCAL = 1024,
        ETO_NUMERICSLATIN = 2048,
        ETO_IGNORELANGUAGE = 4096,
        ETO_PDY = 8192,
        ETO_REVERSE_INDEX_MAP = 65536
    }

    /// <summary>
    /// ExcludeClipRect メソッド 利用オプション
    /// </summary>
    /// <remarks>
    /// 参照
    /// http://msdn.microsoft.com/ja-jp/library/cc648368.aspx
    /// http://msdn.microsoft.com/en-us/library/dd162596.aspx 
    /// </remarks>
    public enum SelectClipPathMode
    {
        /// <summary>
        /// Polygon fill mode values as the drawing calls expect them.
        /// </summary>
        ALTERNATE = 1,
        WINDING = 2
    }

    /// <summary>
    /// ExtCreateRegion または CombineRgn 用オプション
    /// </summary>
    /// <remarks>
    /// 参照
    /// http://msdn.microsoft.com/ja-jp/library/cc648224.aspx
    /// http://msdn.microsoft.com/ja-jp/library/cc648200.aspx
    /// </remarks>
    public enum RGNMODE
    {
        /// <summary>
        /// Region combine modes passed to CombineRgn; the numbers are fixed by the call and not in
        /// declaration order.
        /// </summary>
        RGN_AND = 1,
        RGN_COPY = 5,
        RGN_DIFF = 4,
        RGN_OR = 2,
        RGN_XOR = 3
    }
    
    /// <summary>
    /// 列挙型 FONTFS の定数に 人間が判りやすい名前を定義
    /// </summary>
    /// <remarks>
    /// フォントライセンスの情報
    /// 参照
    /// http://msdn.microsoft.com/en-us/library/dd183374%28v=VS.85%29.aspx
    /// </remarks>
    public enum FontFsType
    {
        /// <summary>
        /// （ライセンス無し）
        /// </summary>
        None = 0,
        /// <summary>
        /// 制限されたライセンス埋め込み
        /// </summary>
        制限されたライセンス埋め込み = 2,
        /// <summary>
        /// プレビューとプリント埋め込み
        /// </summary>
        プレビューとプリント埋め込み = 4,
        /// <summary>
        /// 編集可能な埋め込み
        /// </summary>
        編集可能な埋め込み = 8,
    }
}
