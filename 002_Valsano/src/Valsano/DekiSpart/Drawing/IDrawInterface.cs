/*
 * Declares the contract for an external sketch-editing application, an open-mode enum, two
 * byte-packed interop structs and a drawing-style enum. The data-contract enums in
 * PctViewServiceReference declare RksOpenMode and DrawStyle with the same names and numbers. Both
 * copies must change together so that equal names keep equal numbers.
 */
namespace Valsano.DekiSpart.Drawing {
    using System;

    /// <summary>
    /// 図面描画に充てるべき処理又は値等を定義。
    /// </summary>
    public interface I略図編集Application {

        /// <summary>
        /// 指定したファイルが編集可能かどうかを返します。
        /// </summary>
        bool CanEdit(string filename);

        bool IsInstalled();

        void CopyFile(string src, string dst);

        void DeleteFile(string filename);

        bool Execute(string filename);

        void ShowNotInstalledMessage();
    }

    public enum RksOpenMode {
        /// <summary>
        /// 歴史地点を読み込みます。
        /// </summary>
        RkzLoadSystem = 0,

        /// <summary>
        /// 工事の項目から歴史地点を読み込みます。
        /// </summary>
        RkzLoadSystemData = 1,

        /// <summary>
        /// 工事の項目から歴史地点を削除します。
        /// </summary>
        RkzDelSystem = 2,

        /// <summary>
        /// 工種キーワードを読み込みます。
        /// </summary>
        KozLozdSystem = 3,

        /// <summary>
        /// 工事の項目から工種キーワードを読み込みます。
        /// </summary>
        KozLozdSystemData = 4,

        /// <summary>
        /// 工事の項目から工種キーワードを削除します。
        /// </summary>
        KozDelSystemData = 5,

        /// <summary>
        /// 工事の項目から工事系統を読み込みます。
        /// </summary>
        KcdLoadData = 6,

        /// <summary>
        /// 工事の項目から工事系統を削除します。
        /// </summary>
        KcdDelData = 7,

        /// <summary>
        /// 工事の項目から工事杭を読み込みます。
        /// </summary>
        AntLoadData = 8,

        /// <summary>
        /// 工事の項目から工事杭を削除します。
        /// </summary>
        AntDelData = 9,

        /// <summary>
        /// 現在の工事名等から工事杭を読み込みます。
        /// </summary>
        AntLoadDataSym = 10,

        /// <summary>
        /// 建設機械の項目から建設機械を読み込みます。
        /// </summary>
        MachineLoadSystem = 11,

        /// <summary>
        /// 工事の項目から配員計画を読み込みます。
        /// </summary>
        WorkerLoadSystem = 12,

        /// <summary>
        /// その他の項目からその他を読み込みます。
        /// </summary>
        OtherLoadSystem = 13,

        /// <summary>
        /// 現在の工事名等から電力計画を読み込みます。
        /// </summary>
        ElectricLoadSystem =14

    }

    /// <summary>
    /// Pack=1 with two ByValTStr fields of 260 characters stores both paths inline, taking 520
    /// bytes under the default ANSI character set. A longer string is cut to 259 characters plus
    /// the terminating null.
    /// </summary>
    [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Sequential,Pack=1)]
    public struct PartSelectDialogParam{
        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr,SizeConst=260)]
        public string szFilePath;
        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr,SizeConst=260)]
        public string szNewFilePath;
    };
     
     /// <summary>
     /// Text is a raw pointer, not a marshalled string, so the code that fills it must keep that
     /// memory alive. With Pack=1 the struct takes pointer size plus 4 bytes: 8 in a 32-bit process
     /// and 12 in a 64-bit one.
     /// </summary>
     [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Sequential,Pack=1)]
    public struct PctViewFillTextStruct{
        public System.IntPtr Text;
        
        public int Color;
    }
    public enum DrawStyle {
        Color,
        GrayStyle,
        Line,
    }
}
