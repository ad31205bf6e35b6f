/*
 * Reads and changes the character format of a RichTextBox's current selection, and reads its
 * paragraph line spacing, by sending rich edit messages with hand-laid structures. Each getter
 * fills a CHARFORMATA or PARAFORMAT2, copies it into unmanaged memory, sends EM_GETCHARFORMAT or
 * EM_GETPARAFORMAT to the control's handle, copies the answer back and frees the memory. Each
 * setter does the same with EM_SETCHARFORMAT after putting a single attribute bit in dwMask.
 * Getters return null when the control reports the attribute as not uniform across the selection.
 * Font sizes travel as twips (points times 20), and line spacing is turned from twips into
 * millimetres.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Valsano.Win32;

namespace Valsano.Utils.RichTextBox
{
    public class RichTextBoxHelper
    {
        /// <summary>
        /// Twips per point: SetSelectionFontSize turns 10.5 pt into 210, and GetSelectionFontSize
        /// turns 210 back into 10.5.
        /// </summary>
        private const float SCALE = 20.0F;
        /// <summary>
        /// Rich edit messages are numbered up from WM_USER (0x0400); these are the paragraph-format
        /// get and set messages, sent with a PARAFORMAT2 pointer as lParam.
        /// </summary>
        private const Int32 EM_GETPARAFORMAT = 0x0400 + 61;
        private const Int32 EM_SETPARAFORMAT = 0x0400 + 71;
        private const UInt32 PFM_LINESPACING = 0x0100;
        private const Int32 LF_FACESIZE = 32;

        /// <summary>
        /// Marshalled as the ANSI CHARFORMAT layout with 4-byte packing; field order and sizes must
        /// stay as they are, because the control reads the bytes by offset and uses cbSize to tell
        /// which format structure it was handed.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Ansi)]
        public class CHARFORMATA
        {
            /// <summary>
            /// Byte size of the marshalled layout; every method sets it again before sending.
            /// </summary>
            public Int32 cbSize = Marshal.SizeOf(typeof(CHARFORMATA));
            public CharFormatMask dwMask;
            public CharFormatEffects dwEffects;
            public Int32 yHeight;
            public Int32 yOffset;
            public Int32 crTextColor;
            public byte bCharSet;
            public byte bPitchAndFamily;
            /// <summary>
            /// A fixed 32-byte ANSI buffer; the marshaller cuts a longer face name so the text and
            /// its terminating zero fit.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string szFaceName;
        }

        /// <summary>
        /// Sequential copy of the Win32 PARAFORMAT2 layout; here only cbSize is filled before
        /// sending and only dyLineSpacing is read afterwards.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class PARAFORMAT2
        {
            public UInt32 cbSize;
            public UInt32 dwMask;
            public UInt16 wNumbering;
            public UInt16 wEffects;
            public Int32 dxStartIndent;
            public Int32 dxRightIndent;
            public Int32 dxOffset;
            public UInt16 wAlignment;
            public Int16 cTabCount;
            /// <summary>
            /// Thirty-two tab stops stored inline in the structure; SizeConst makes the marshaller
            /// reserve those bytes even though the array is never assigned.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public Int32[] rgxTabs;
            public Int32 dySpaceBefore;
            public Int32 dySpaceAfter;
            public Int32 dyLineSpacing;
            public Int16 sStyle;
            public Byte bLineSpacingRule;
            public Byte bOutlineLevel;
            public UInt16 wShadingWeight;
            public UInt16 wShadingStyle;
            public UInt16 wNumberingStart;
            public UInt16 wNumberingStyle;
            public UInt16 wNumberingTab;
            public UInt16 wBorderSpace;
            public UInt16 wBorderWidth;
            public UInt16 wBorders;
        }

        /// <summary>
        /// Mirrors the CFM_ flags: after a get, a set bit means that attribute is the same over the
        /// whole selection; on a set, only attributes whose bit is set are changed.
        /// </summary>
        [Flags]
        public enum CharFormatMask : uint
        {
            None = 0,

            Bold = 0x00000001, //The entire selection is bold if CHARFORMAT::dwEffects also includes CFE_BOLD. Otherwise, the selection is not bold or partially bold.
            Italic = 0x00000002, //The entire selection is italic if dwEffects includes CFE_ITALIC. Otherwise, the selection is not italic or partially italic.
            Underline = 0x00000004,
            StrikeOut = 0x00000008,
            Protected = 0x00000010, //The entire selection is protected if dwEffects includes CFE_PROTECTED. The entire selection is not protected if dwEffects does not include CFE_PROTECTED. Otherwise, the selection is partially protected.
            Charset = 0x08000000, //The bCharSet member has been set.
            Offset = 0x10000000, //The yOffset member has been set.
            Face = 0x20000000, //The szFaceName member has been set.
            Color = 0x40000000, //The crTextColor member has been set.
            Size = 0x80000000, //The yHeight member has been set.
        }

        /// <summary>
        /// Mirrors the CFE_ flags; an effect bit only counts where the matching CharFormatMask bit
        /// is also set.
        /// </summary>
        [Flags]
        public enum CharFormatEffects : uint
        {
            None = 0,

            Bold = 0x00000001,
            Italic = 0x00000002,
            Underline = 0x00000004,
            StrikeOut = 0x00000008,
            Protected = 0x00000010,
            Disabled = 0x00002000,
            AutoColor = 0x40000000, // NOTE: this corresponds to CFM_COLOR, which controls it
        }

        /// <summary>
        /// Returns the selection's font size in points, or null when the selection mixes sizes and
        /// the control leaves the Size bit clear.
        /// </summary>
        public static float? GetSelectionFontSize(System.Windows.Forms.RichTextBox control)
        {
            CHARFORMATA cformatA = new CHARFORMATA();
            cformatA.cbSize = Marshal.SizeOf(cformatA);
            IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(cformatA));
            Marshal.StructureToPtr(cformatA, lParam, true);
            // wParam 1 is SCF_SELECTION, asking for the format of the current selection rather
            // than the control's default format.
            User32DLL.SendMessage(control.Handle, User32DLL.EM_GETCHARFORMAT, 1u, lParam);
            // Copies the control's answer back into the managed object before the buffer is freed
            // on the next line; swapping the two would read freed memory.
            Marshal.PtrToStructure(lParam, cformatA);
            Marshal.FreeHGlobal(lParam);

            if ((cformatA.dwMask & CharFormatMask.Size) != 0)
            {
                // Integer twips divided by a float scale, so 210 yields 10.5 with no integer
                // rounding.
                float result = cformatA.yHeight / SCALE;
                if (result == 0.0 && cformatA.yHeight > 0) result = 1.0F;
                return result;
            }
            return null;
        }

        /// <summary>
        /// Applies a point size to the selection; with only the Size bit in dwMask, face, weight
        /// and the other attributes stay as they were.
        /// </summary>
        public static void SetSelectionFontSize(System.Windows.Forms.RichTextBox control, float value)
        {
            CHARFORMATA cformatA = new CHARFORMATA();
            cformatA.cbSize = Marshal.SizeOf(cformatA);
            cformatA.dwMask |= CharFormatMask.Size;
            // The cast truncates toward zero: 10.53 pt gives 210.6 and is stored as 210 twips.
            cformatA.yHeight = (int)(value * SCALE);

            IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(cformatA));
            Marshal.StructureToPtr(cformatA, lParam, true);
            // SCF_SELECTION again, so the new size goes to the selected text.
            User32DLL.SendMessage(control.Handle, User32DLL.EM_SETCHARFORMAT, 1u, lParam);
            Marshal.PtrToStructure(lParam, cformatA);
            Marshal.FreeHGlobal(lParam);
        }

        /// <summary>
        /// Returns the face name shared by the whole selection, or null when more than one font is
        /// selected.
        /// </summary>
        public static string GetSelectionFontName(System.Windows.Forms.RichTextBox control)
        {
            CHARFORMATA cformatA = new CHARFORMATA();
            cformatA.cbSize = Marshal.SizeOf(cformatA);
            IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(cformatA));
            Marshal.StructureToPtr(cformatA, lParam, true);
            User32DLL.SendMessage(control.Handle, User32DLL.EM_GETCHARFORMAT, 1u, lParam);
            Marshal.PtrToStructure(lParam, cformatA);
            Marshal.FreeHGlobal(lParam);

            if ((cformatA.dwMask & CharFormatMask.Face) != 0)
                return cformatA.szFaceName;

            return null;
        }

        /// <summary>
        /// Sets the selection's face name; a name longer than 31 characters is cut by the 32-byte
        /// field before the control sees it.
        /// </summary>
        public static void SetSelectionFontName(System.Windows.Forms.RichTextBox control, string value)
        {
            CHARFORMATA cformatA = new CHARFORMATA();
            cformatA.cbSize = Marshal.SizeOf(cformatA);
            cformatA.dwMask |= CharFormatMask.Face;
            cformatA.szFaceName = value;

            IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(cformatA));
            Marshal.StructureToPtr(cformatA, lParam, true);
            User32DLL.SendMessage(control.Handle, User32DLL.EM_SETCHARFORMAT, 1u, lParam);
            Marshal.PtrToStructure(lParam, cformatA);
            Marshal.FreeHGlobal(lParam);
        }

        /// <summary>
        /// Returns true or false when the selection is wholly bold or wholly not bold, and null
        /// when it is mixed; the italic, underline and strikeout getters follow the same pattern.
        /// </summary>
        public static bool? GetSelectionFontBold(System.Windows.Forms.RichTextBox control)
        {
            CHARFORMATA cformatA = new CHARFORMATA();
            cformatA.cbSize = Marshal.SizeOf(cformatA);
            IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(cformatA));
            Marshal.StructureToPtr(cformatA, lParam, true);
            User32DLL.SendMessage(control.Handle, User32DLL.EM_GETCHARFORMAT, 1u, lParam);
            Marshal.PtrToStructure(lParam, cformatA);
            Marshal.FreeHGlobal(lParam);

            if ((cformatA.dwMask & CharFormatMask.Bold) != 0)
                return (cformatA.dwEffects & CharFormatEffects.Bold) != 0;
            return null;
        }

        /// <summary>
        /// Sending the Bold mask bit with the Bold effect bit clear turns bold off, so false
        /// removes bold rather than leaving it alone; the italic, underline and strikeout setters
        /// follow the same rule.
        /// </summary>
        public static void SetSelectionFontBold(System.Windows.Forms.RichTextBox control, bool value)
        {
            CHARFORMATA cformatA = new CHARFORMATA();
            cformatA.cbSize = Marshal.SizeOf(cformatA);
            cformatA.dwMask |= CharFormatMask.Bold;
            if (value) cformatA.dwEffects |= CharFormatEffects.Bold;

            IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(cformatA));
            Marshal.StructureToPtr(cformatA, lParam, true);
            User32DLL.SendMessage(control.Handle, User32DLL.EM_SETCHARFORMAT, 1u, lParam);
            Marshal.PtrToStructure(lParam, cformatA);
            Marshal.FreeHGlobal(lParam);
        }

        /// <summary>
        /// Same read as GetSelectionFontBold, tested against the Italic mask and effect bits.
        /// </summary>
        public static bool? GetSelectionFontItalic(System.Windows.Forms.RichTextBox control)
        {
            CHARFORMATA cformatA = new CHARFORMATA();
            cformatA.cbSize = Marshal.SizeOf(cformatA);
            IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(cformatA));
            Marshal.StructureToPtr(cformatA, lParam, true);
            User32DLL.SendMessage(control.Handle, User32DLL.EM_GETCHARFORMAT, 1u, lParam);
            Marshal.PtrToStructure(lParam, cformatA);
            Marshal.FreeHGlobal(lParam);

            if ((cformatA.dwMask & CharFormatMask.Italic) != 0)
                return (cformatA.dwEffects & CharFormatEffects.Italic) != 0;
            return null;
        }

        /// <summary>
        /// Passing false clears italic, because the Italic mask bit goes out with no effect bit.
        /// </summary>
        public static void SetSelectionFontItalic(System.Windows.Forms.RichTextBox control, bool value)
        {
            CHARFORMATA cformatA = new CHARFORMATA();
            cformatA.cbSize = Marshal.SizeOf(cformatA);
            cformatA.dwMask |= CharFormatMask.Italic;
            if (value) cformatA.dwEffects |= CharFormatEffects.Italic;

            IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(cformatA));
            Marshal.StructureToPtr(cformatA, lParam, true);
            User32DLL.SendMessage(control.Handle, User32DLL.EM_SETCHARFORMAT, 1u, lParam);
            Marshal.PtrToStructure(lParam, cformatA);
            Marshal.FreeHGlobal(lParam);
        }

        /// <summary>
        /// Same read as GetSelectionFontBold, tested against the Underline bits.
        /// </summary>
        public static bool? GetSelectionFontUnderline(System.Windows.Forms.RichTextBox control)
        {
            CHARFORMATA cformatA = new CHARFORMATA();
            cformatA.cbSize = Marshal.SizeOf(cformatA);
            IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(cformatA));
            Marshal.StructureToPtr(cformatA, lParam, true);
            User32DLL.SendMessage(control.Handle, User32DLL.EM_GETCHARFORMAT, 1u, lParam);
            Marshal.PtrToStructure(lParam, cformatA);
            Marshal.FreeHGlobal(lParam);

            if ((cformatA.dwMask & CharFormatMask.Underline) != 0)
                return (cformatA.dwEffects & CharFormatEffects.Underline) != 0;
            return null;
        }

        /// <summary>
        /// Passing false removes underlining from the selection.
        /// </summary>
        public static void SetSelectionFontUnderline(System.Windows.Forms.RichTextBox control, bool value)
        {
            CHARFORMATA cformatA = new CHARFORMATA();
            cformatA.cbSize = Marshal.SizeOf(cformatA);
            cformatA.dwMask |= CharFormatMask.Underline;
            if (value) cformatA.dwEffects |= CharFormatEffects.Underline;

            IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(cformatA));
            Marshal.StructureToPtr(cformatA, lParam, true);
            User32DLL.SendMessage(control.Handle, User32DLL.EM_SETCHARFORMAT, 1u, lParam);
            Marshal.PtrToStructure(lParam, cformatA);
            Marshal.FreeHGlobal(lParam);
        }

        /// <summary>
        /// Same read as GetSelectionFontBold, tested against the StrikeOut bits.
        /// </summary>
        public static bool? GetSelectionFontStrikeout(System.Windows.Forms.RichTextBox control)
        {
            CHARFORMATA cformatA = new CHARFORMATA();
            cformatA.cbSize = Marshal.SizeOf(cformatA);
            IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(cformatA));
            Marshal.StructureToPtr(cformatA, lParam, true);
            User32DLL.SendMessage(control.Handle, User32DLL.EM_GETCHARFORMAT, 1u, lParam);
            Marshal.PtrToStructure(lParam, cformatA);
            Marshal.FreeHGlobal(lParam);

            if ((cformatA.dwMask & CharFormatMask.StrikeOut) != 0)
                return (cformatA.dwEffects & CharFormatEffects.StrikeOut) != 0;
            return null;
        }

        /// <summary>
        /// Passing false removes strikeout from the selection.
        /// </summary>
        public static void SetSelectionFontStrikeout(System.Windows.Forms.RichTextBox control, bool value)
        {
            CHARFORMATA cformatA = new CHARFORMATA();
            cformatA.cbSize = Marshal.SizeOf(cformatA);
            cformatA.dwMask |= CharFormatMask.StrikeOut;
            if (value) cformatA.dwEffects |= CharFormatEffects.StrikeOut;

            IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(cformatA));
            Marshal.StructureToPtr(cformatA, lParam, true);
            User32DLL.SendMessage(control.Handle, User32DLL.EM_SETCHARFORMAT, 1u, lParam);
            Marshal.PtrToStructure(lParam, cformatA);
            Marshal.FreeHGlobal(lParam);
        }

        /// <summary>
        /// 指定範囲の段落の行間を取得する
        /// </summary>
        /// <param name="textbox">ターゲットとなるRichTextBox</param>
        /// <returns>行間 [単位: mm]</returns>
        public static double GetLineSpacing(System.Windows.Forms.RichTextBox textbox)
        {
            // EM_GETPARAFORMAT fills the structure for the paragraphs in the current selection;
            // its wParam is unused and sent as 0.
            PARAFORMAT2 paraFormat = new PARAFORMAT2();
            // The control checks cbSize to know it was given a PARAFORMAT2 and not the shorter
            // PARAFORMAT.
            paraFormat.cbSize = (UInt32)Marshal.SizeOf(paraFormat);

            IntPtr parFormatPtr = Marshal.AllocHGlobal(Marshal.SizeOf(paraFormat));
            Marshal.StructureToPtr(paraFormat, parFormatPtr, true);
            User32DLL.SendMessage(textbox.Handle, EM_GETPARAFORMAT, 0u, parFormatPtr);
            Marshal.PtrToStructure(parFormatPtr, paraFormat);
            Marshal.FreeHGlobal(parFormatPtr);
            // dyLineSpacing is taken as twips and converted; bLineSpacingRule and dwMask are not
            // read. 240 twips gives about 4.23 mm.
            return TwipToMillimeter((double)paraFormat.dyLineSpacing);
        }

        /// <summary>
        /// twip単位をmm単位に変換する
        /// </summary>
        /// <param name="twip">twip値</param>
        public static double TwipToMillimeter(double twip)
        {
            // 1440 twips make an inch and an inch is 25.4 mm, so 1440 gives 25.4 and 720 gives
            // 12.7.
            return (twip / 1440.0) * 25.4;
        }
    }
}
