using System;
using System.Runtime.InteropServices;

namespace Valsano.DekiSpart.DEG
{
    /// <summary>
    /// DegDll.dll の GetDegDllData に渡すコマンド。
    /// <para>ExecuteDataCommand が Marshal.PtrToStructure(IntPtr, object) で結果を書き戻すため、構造体ではなく Sequential レイアウトのクラス。</para>
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    class DegCommand
    {
        public CommandType CmdNo;       // コマンド
        public int CmdSubNo;            // サブコマンド
        public int CmdSupNo;            // 補助コマンド
        public int ClsNo;               // 測定項目分類No
        public int JknNoF;              // (Fortran対応)条件No(1～
        public int KUDNoF;              // 上限下限(1:下限 2:上限)
        public int KikNoF;              // 規格値種別(1:規格値 2:基準値 3:社内規格値)
        public int KmkNoF;              // (Fortran対応)測定項目No(1～
        public int ObjNoF;              // 対象No
        public int SktNoF;              // (Fortran対応)測点No(1～
        public int liData;              // 整数データ
        public int lyData;              // 整数データ2(カンマ有無など)
        public double ldData1;          // 実数データ1
        public double ldData2;          // 実数データ2
        public string lpData1;          // 文字列データ
    }

    /// <summary>
    /// DegDll.dll の GetDegDllKshData に渡す工事コマンド（ExecuteKshCommand 用。呼び出し元はない）
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    class KshCommand
    {
    }

    /// <summary>
    /// DegUtils.dll に渡すコマンド
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    struct UtilsCommand
    {
        public UtilsCommandType CmdNo;  // コマンド
        public int liData;              // 整数データ（結果）
    }

    /// <summary>
    /// 測定項目・測点ごとの項目（DegDll のハンドルと番号だけを持つ）
    /// </summary>
    public class Deg項目Item
    {
        IntPtr hDeg;
        int 項目index;
        int 測点index;

        internal Deg項目Item(int 項目index, int 測点index, IntPtr hDeg)
        {
            this.項目index = 項目index;
            this.測点index = 測点index;
            this.hDeg = hDeg;
        }
    }
}
