/*
 * Declares load result codes, sign, work-type, part and direction enums, and three ANSI structs
 * with Pack=4, one nested in another, laid out for interop.
 */
namespace Valsano.DekiSpart.SiTE_Scope {
    using System.Runtime.InteropServices;

    /**
     *

       XMLToDeg.dll でのみ使用するクラス。

     * 

     */

    public enum DegLoadError {
        /// <summary>
        /// Success is 1, not 0, so an unset DegLoadError (0) matches no member.
        /// </summary>
        NoError = 1,
        ZipOpenFailure = 2,
        ZipReadFailure = 3,
        XMLFileVerError = 4,
        XMLReadError = 5,
        XMLOutOfMemory = 6,
        BrokenError = 7,
        DLLNotFound = 8,
    };

    public enum DegStatdardSign {
        Plus_Minus = 1,
        Minus = 2,
        Plus = 3,
    };

    public enum Kousyu {
        Rivers_Excaving = 0,
        Rivers_Filling = 1,
        Road_Excaving = 2,
        Road_Filling_Rotai = 3,
        Road_Filling_Rosyou = 4,
    };

    public enum MeasurePart {
        Hiraba = 0,
        Norimen = 1,
        Tenba = 2,
    };

    public enum MeasureType {
        Vertical = 0,
        Horizontal = 1,
    };


    [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Ansi)]
    public struct DEG_COLOR {    // 表示色
        public int R;                   // R
        public int G;                   // G
        public int B;                   // B
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Ansi)]
    public struct DEG_STANDARD_VALUE {
        public int Average; //平均値
        public int Point; //有効データ数
        public int Sign; //片側規格種別
        public double inValidPercentage; //無効データ割合
    };

    /// <summary>
    /// With Pack=4, DEG_STANDARD_VALUE takes 20 bytes: three ints, then a double at offset 12.
    /// Koumoku therefore lands at 20, SokuteiType at 28, AreaSize at 32 and Slope at 40, for 48
    /// bytes in all.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Ansi)]
    public struct DEG_GROUPINFO {
        public DEG_STANDARD_VALUE Kikakuti;
        public int Koumoku; //項目
        public int PointCount; //個別測定結果数
        public int SokuteiType; //計測区分
        public double AreaSize;
        public double Slope;
    }
}
