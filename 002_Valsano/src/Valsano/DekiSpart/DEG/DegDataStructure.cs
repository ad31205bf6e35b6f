/*
 * Exposes the DEG data held by DegDll as managed objects: a collection of 測点, a collection of
 * 測定項目, and for each 測定項目 a collection of Deg項目Item keyed by 測点. Each property builds a DegCommand
 * with a command code, a sub-command and one-based numbers derived from the wrapper's zero-based
 * index. It runs that command through DegDllNative.ExecuteDataCommand or ExecuteKmkTextCommand
 * with the stored handle and returns one field of the result (liData, ldData1, ldData2, lyData or
 * lpData1). Only the wrapper objects are cached, in Hashtables keyed by index. Every value read is
 * a new DLL call and reflects whatever DEG holds at that moment. A zero handle makes each call act
 * on the currently active DEG instance.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using DegDllBridge;

namespace Valsano.DekiSpart.DEG
{
    /// <summary>
    ///  ※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※
    /// 【DEGが表示しているデータ使わせていただいてます】
    /// 引数で使うにあたってDEG内の値使いまわしてるので、注意喚起の意味で
    /// Degなんとか、と命名しています。
    ///  ※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※※
    /// 取り扱い注意なデータが何個か。
    /// </summary>


    public class Deg測点Collection
    {
        /// <summary>
        /// Handed unchanged to every DLL call made by this collection and by the Deg測点Data objects
        /// it creates.
        /// </summary>
        IntPtr hDeg;
        /// <summary>
        /// Maps an index to the Deg測点Data built for it. Entries are never removed, so the same
        /// object is returned for an index for the lifetime of the collection.
        /// </summary>
        Hashtable ht = new Hashtable();
 
        internal Deg測点Collection(IntPtr HDEG)
        {
            this.hDeg = HDEG;
        }

        /// <summary>
        /// 測点数を返す
        /// </summary>
        public int Count
        {
            get
            {
                DegCommand Data = new DegCommand();
                Data.CmdNo = CommandType.cDDCDRead;
                // Sub-command 0 with SktNoF 0 makes the DLL put the 測点 count in liData.
                Data.CmdSubNo = 0;
                Data.SktNoF = 0;
                DegDllNative.ExecuteDataCommand(hDeg, ref Data);
 
                return Data.liData;
            }
        }


        /// <summary>
        /// 測点Dataを返す
        /// </summary>
        /// <param name="index">測点No(index+1で指定するので注意)</param>
        public Deg測点Data this[int index]
        {
            get
            {
                // No range check is made against Count. Any int, even a negative one, gets a
                // wrapper, and only that wrapper's later property reads reach the DLL.
                if (ht.ContainsKey(index))
                {
                    return ht[index] as Deg測点Data;
                }
                else
                {
                    Deg測点Data data = new Deg測点Data(index, hDeg);
                    ht.Add(index, data);
                    return data;
                }
            }
        }

        public IEnumerator GetEnumerator()
        {
            // Count is read once when enumeration starts, so 測点 added or removed during the loop
            // do not change how many items are yielded.
            for (int temlCount = this.Count, i = 0; i < temlCount; i++)
            {
                yield return this[i];
            }
        }
    }

    /// <summary>
    /// Keeps the zero-based index and sends index + 1 as SktNoF, so index 0 addresses 測点 1.
    /// </summary>
    public class Deg測点Data
    {
        IntPtr hDeg;
        int index;
        internal Deg測点Data(int index, IntPtr hDeg)
        {
            this.index = index;
            this.hDeg = hDeg;
        }

        public string 測点名
        {
            get
            {
                DegCommand Data = new DegCommand();
                Data.CmdNo = CommandType.cDDCDRead;
                // Sub-command 1 here and sub-command 2 in 備考 select which text comes back in
                // lpData1.
                Data.CmdSubNo = 1;
                Data.SktNoF = index + 1;
                DegDllNative.ExecuteDataCommand(hDeg, ref Data);

                return Data.lpData1;
            }
        }

        public string 備考
        {
            get
            {
                DegCommand Data = new DegCommand();
                Data.CmdNo = CommandType.cDDCDRead;
                Data.CmdSubNo = 2;
                Data.SktNoF = index + 1;
                DegDllNative.ExecuteDataCommand(hDeg, ref Data);

                return Data.lpData1;
            }
        }

        /// <summary>
        /// FormatYear, FormatMonth and FormatDay use the same command and differ only in ObjNoF: 1,
        /// 2 and 3.
        /// </summary>
        public string FormatYear
        {
            get
            {
                DegCommand Data = new DegCommand();
                Data.CmdNo = CommandType.cDDCGetFmtSktYMD;
                Data.SktNoF = index + 1;
                Data.ObjNoF = 1;
                DegDllNative.ExecuteDataCommand(hDeg, ref Data);

                return Data.lpData1;
            }
        }

        public string FormatMonth
        {
            get
            {
                DegCommand Data = new DegCommand();
                Data.CmdNo = CommandType.cDDCGetFmtSktYMD;
                Data.SktNoF = index + 1;
                Data.ObjNoF = 2;
                DegDllNative.ExecuteDataCommand(hDeg, ref Data);

                return Data.lpData1;
            }
        }

        public string FormatDay
        {
            get
            {
                DegCommand Data = new DegCommand();
                Data.CmdNo = CommandType.cDDCGetFmtSktYMD;
                Data.SktNoF = index + 1;
                Data.ObjNoF = 3;
                DegDllNative.ExecuteDataCommand(hDeg, ref Data);

                return Data.lpData1;
            }
        }

        public bool MobileLock
        {
            get
            {
                DegCommand Data = new DegCommand();
                Data.CmdNo = CommandType.cDDCMobileRead;
                Data.CmdSubNo = 2;
                Data.SktNoF = index + 1;
                DegDllNative.ExecuteDataCommand(hDeg, ref Data);

                // Only a liData of exactly 1 reads as locked; 0 or any other value gives false.
                return Data.liData == 1;
            }
            set 
            {
                DegCommand Data = new DegCommand();
                Data.CmdNo = CommandType.cDDCMobileWrite;
                // Writes with the same sub-command 2 that the getter reads, passing 1 or 0 in
                // liData.
                Data.CmdSubNo = 2;
                Data.SktNoF = index + 1;
                Data.liData = value ? 1 : 0;
                DegDllNative.ExecuteDataCommand(hDeg, ref Data);
            }
        }

    }

    /// <summary>
    /// Same pattern as Deg測点Collection, but it counts and addresses 測定項目 through cDDCKkRead and
    /// KmkNoF.
    /// </summary>
    public class Deg測定項目Collection
    {
        IntPtr hDeg;
        Hashtable ht = new Hashtable();
 
        internal Deg測定項目Collection(IntPtr HDEG)
        {
            this.hDeg = HDEG;
        }

        /// <summary>
        /// 測定項目数を返す
        /// </summary>
        public int Count
        {
            get
            {
                DegCommand Data = new DegCommand();
                Data.CmdNo = CommandType.cDDCKkRead;
                // With KmkNoF 0 the DLL returns the number of 測定項目 in liData.
                Data.CmdSubNo = 0;
                Data.KmkNoF = 0;
                DegDllNative.ExecuteDataCommand(hDeg, ref Data);
 
                return Data.liData;
            }
        }

        /// <summary>
        /// 測定項目Dataを返す
        /// </summary>
        public Deg測定項目Data this[int index]
        {
            get
            {
                if (ht.ContainsKey(index))
                {
                    return ht[index] as Deg測定項目Data;
                }
                else
                {
                    Deg測定項目Data data = new Deg測定項目Data(index, hDeg);
                    ht.Add(index, data);
                    return data;
                }
            }
        }

        public IEnumerator GetEnumerator()
        {
            for (int temlCount = this.Count, i = 0; i < temlCount; i++)
            {
                yield return this[i];
            }
        }

    }

    /// <summary>
    /// Besides its own properties, this object is also a collection of Deg項目Item, one per 測点, with
    /// its own indexer, Count and enumerator.
    /// </summary>
    public class Deg測定項目Data
    {
        IntPtr hDeg;
        int index;
        /// <summary>
        /// Caches Deg項目Item objects keyed by 測点 index. This cache is separate from the collection's
        /// cache that holds this object.
        /// </summary>
        Hashtable ht = new Hashtable();

        internal Deg測定項目Data(int index, IntPtr hDeg)
        {
            this.index = index;
            this.hDeg = hDeg;
        }

        public string 測定項目名
        {
            get
            {
                DegCommand Data = new DegCommand();
                Data.CmdNo = CommandType.cDDCKkRead;
                Data.CmdSubNo = 4;
                Data.KmkNoF = index + 1;
                DegDllNative.ExecuteDataCommand(hDeg, ref Data);

                return Data.lpData1;
            }
        }

        public string 記号
        {
            get
            {
                DegCommand Data = new DegCommand();
                Data.CmdNo = CommandType.cDDCKkRead;
                Data.CmdSubNo = 5;
                Data.KmkNoF = index + 1;
                DegDllNative.ExecuteDataCommand(hDeg, ref Data);

                return Data.lpData1;
            }
        }

        public int 桁
        {
            get
            {
                DegCommand Data = new DegCommand();
                Data.CmdNo = CommandType.cDDCKDCFunc;
                // 桁 and 差の桁 use cDDCKDCFunc with sub-commands 15 and 16 and return liData.
                Data.CmdSubNo = 15;
                Data.KmkNoF = index + 1;
                DegDllNative.ExecuteDataCommand(hDeg, ref Data);

                return Data.liData;
            }
        }

        public void Read実測値の桁設定(out int i整数桁, out int i小数桁, out bool isカンマあり)
        {
            DegCommand Data = new DegCommand();
            Data.CmdNo = CommandType.cDDCKkRead;
            Data.CmdSubNo = 23;
            Data.KmkNoF = index + 1;
            DegDllNative.ExecuteDataCommand(hDeg, ref Data);
            // The cast drops any fractional part of ldData1 and ldData2; lyData counts as "comma"
            // only when it equals 1.
            i整数桁 = (int)Data.ldData1;
            i小数桁 = (int)Data.ldData2;
            isカンマあり = Data.lyData == 1;
        }

        public void Read差の設定(out int i整数桁, out int i小数桁, out bool isカンマあり)
        {
            DegCommand Data = new DegCommand();
            Data.CmdNo = CommandType.cDDCKkRead;
            // Reads the same fields as Read実測値の桁設定, requested with sub-command 24 instead of 23.
            Data.CmdSubNo = 24;
            Data.KmkNoF = index + 1;
            DegDllNative.ExecuteDataCommand(hDeg, ref Data);

            i整数桁 = (int)Data.ldData1;
            i小数桁 = (int)Data.ldData2;
            isカンマあり = Data.lyData == 1;
        }

        public string 単位
        {
            get
            {
                DegCommand Data = new DegCommand();
                // ClsNo is set to -1 here, as in 差の単位, 差の計算方法 and 条件の計算フラグあり; the other reads
                // leave it at its default.
                Data.ClsNo = -1;
                Data.CmdNo = CommandType.cDDCKkRead;
                Data.CmdSubNo = 7;
                Data.ObjNoF = 0;
                Data.KmkNoF = index + 1;
                DegDllNative.ExecuteDataCommand(hDeg, ref Data);

                return Data.lpData1;
            }
        }

        public int 差の桁
        {
            get
            {
                DegCommand Data = new DegCommand();
                Data.CmdNo = CommandType.cDDCKDCFunc;
                Data.CmdSubNo = 16;
                Data.KmkNoF = index + 1;
                DegDllNative.ExecuteDataCommand(hDeg, ref Data);

                return Data.liData;
            }
        }

        public string 差の単位
        {
            get
            {
                DegCommand Data = new DegCommand();
                Data.ClsNo = -1;
                Data.CmdNo = CommandType.cDDCKkRead;
                Data.CmdSubNo = 9;
                Data.ObjNoF = 0;
                Data.KmkNoF = index + 1;
                DegDllNative.ExecuteDataCommand(hDeg, ref Data);

                return Data.lpData1;
            }
        }

        public double 差の倍率
        {
            get
            {
                DegCommand Data = new DegCommand();
                Data.CmdNo = CommandType.cDDCKkRead;
                Data.CmdSubNo = 10;
                Data.KmkNoF = index + 1;
                DegDllNative.ExecuteDataCommand(hDeg, ref Data);

                // The only reader in this class that returns ldData1 without converting it.
                return Data.ldData1;
            }
        }

        public int 差の計算方法
        {
            get
            {
                DegCommand Data = new DegCommand();
                Data.ClsNo = -1;
                Data.CmdNo = CommandType.cDDCKkRead;
                Data.CmdSubNo = 18;
                Data.KmkNoF = index + 1;
                DegDllNative.ExecuteDataCommand(hDeg, ref Data);

                return Data.liData;
            }
        }

        public string 設計値の詳細計算設定
        {
            get
            {
                return 詳細計算取得(Deg詳細計算Type.設計値);
            }
        }

        public string 実測値の詳細計算設定
        {
            get
            {
                return 詳細計算取得(Deg詳細計算Type.実測値);
            }
        }

        public string 差の詳細計算設定
        {
            get
            {
                return 詳細計算取得(Deg詳細計算Type.差);
            }
        }

        /// <summary>
        /// Used by the three 詳細計算設定 properties; the enum value is passed unchanged as ObjNoF.
        /// </summary>
        private string 詳細計算取得(Deg詳細計算Type 詳細計算)
        {
            DegCommand Data = new DegCommand();
            Data.CmdNo = CommandType.cDDCKkRead;
            Data.CmdSubNo = 20;
            Data.KmkNoF = index + 1;
            Data.ObjNoF = (int)詳細計算;
            DegDllNative.ExecuteDataCommand(hDeg, ref Data);

            return Data.lpData1;
        }

        public string 規格値の詳細計算設定(int 条件番号, bool is上限値)
        {
            return 詳細計算取得(index, 条件番号, 許容範囲Type.規格値, is上限値);
        }

        public string 基準値の詳細計算設定(int 条件番号, bool is上限値)
        {
            return 詳細計算取得(index, 条件番号, 許容範囲Type.基準値, is上限値);
        }

        public string 社内規格値の詳細計算設定(int 条件番号, bool is上限値)
        {
            return 詳細計算取得(index, 条件番号, 許容範囲Type.社内規格値, is上限値);
        }

        /// <summary>
        /// Takes the 測定項目 index explicitly, but the public callers always pass this object's own
        /// index. All three zero-based inputs become one-based: for example, index 0, 条件番号 2 and an
        /// upper limit give KmkNoF 1, JknNoF 3 and KUDNoF 2.
        /// </summary>
        private string 詳細計算取得(int 項目, int 条件番号, 許容範囲Type 許容範囲, bool is上限値)
        {
            DegCommand Data = new DegCommand();
            Data.CmdNo = CommandType.cDDCKDCFunc;
            Data.CmdSubNo = 7;
            Data.KmkNoF = 項目 + 1;
            Data.JknNoF = 条件番号 + 1;
            Data.KikNoF = (int)許容範囲 + 1;
            // 2 selects the upper limit and 1 the lower, the same encoding the public methods pass
            // as 上限下限 to the ReadFormat methods.
            Data.KUDNoF = is上限値 ? 2 : 1;
            DegDllNative.ExecuteDataCommand(hDeg, ref Data);

            return Data.lpData1;
        }


        public string 規格値Text
        {
            get
            {
                return ReadKikText(DEG.KikTextTypeFlag.cDDCSkKikText);
            }
        }

        public string 基準値Text
        {
            get
            {
                return ReadKikText(DEG.KikTextTypeFlag.cDDCSkKijText);
            }
        }

        public string 社内規格値Text
        {
            get
            {
                return ReadKikText(DEG.KikTextTypeFlag.cDDCSkSNKText);
            }
        }

        /// <summary>
        /// 新規格値ダイアログで表示されているテキストを取得
        /// </summary>
        public string 測定基準
        {
            get
            {
                DegDllKmkText Data = new DegDllKmkText();

                //管理文字列取得
                Data.CmdNo = 0x06;

                //サブコマンドコード
                Data.CmdSubNo = 0x73;

                //測定項目番号
                Data.KmkNoF = index + 1;
                // Uses the same command 6 as ReadKikText, but with a fixed sub-command instead of
                // a KikTextTypeFlag value.
                DegDllNative.ExecuteKmkTextCommand(hDeg, ref Data);

                return Data.KIKText;
            }
        }

        /// <summary>
        /// 入力モードを取得
        /// </summary>
        public Deg数値表示形式Type 数値表示形式
        {
            get
            {
                DegInpModeType DegInpMode = ReadInputMode();

                // The three angle modes DFB, DFBF and DFBD all collapse to 度分秒 here, while
                // 差の数値表示形式 keeps them apart. Any mode not listed throws.
                switch (DegInpMode)
                {
                    case DegInpModeType._cDegInpNor: // 標準
                        return Deg数値表示形式Type.標準;
                    case DegInpModeType._cDegInpDFB: //角度モード（度°・分′・秒″） //旧は秒″・分′・度°　
                    case DegInpModeType._cDegInpDFBF:
                    case DegInpModeType._cDegInpDFBD:
                        return Deg数値表示形式Type.度分秒;
                    case DegInpModeType._cDegInpDF:  //角度モード（度°・分′）     //旧は秒"・分′
                        return Deg数値表示形式Type.度分;
                    case DegInpModeType._cDegInpWB:  //割・分
                        return Deg数値表示形式Type.割分;
                    default:

                        throw new Exception("不明な表示形式です。");
                }
            }
        }

        /// <summary>
        /// 差の数値表示形式を取得
        /// </summary>
        public Deg差の数値表示形式Type 差の数値表示形式
        {
            get
            {
                DegInpModeType DegInpMode = ReadInputMode();

                // Unlike 数値表示形式, each angle mode maps to its own value; for example, _cDegInpDFBF
                // gives 分秒 rather than 度分秒.
                switch (DegInpMode)
                {
                    case DegInpModeType._cDegInpNor: // 標準
                        return Deg差の数値表示形式Type.標準;
                    case DegInpModeType._cDegInpDFB:
                        return Deg差の数値表示形式Type.秒;
                    case DegInpModeType._cDegInpDFBF:
                        return Deg差の数値表示形式Type.分秒;
                    case DegInpModeType._cDegInpDFBD:
                        return Deg差の数値表示形式Type.度分秒;
                    case DegInpModeType._cDegInpDF:
                        return Deg差の数値表示形式Type.分;
                    case DegInpModeType._cDegInpWB:  //割・分
                        return Deg差の数値表示形式Type.割分_分;
                    default:
                        throw new Exception("不明な表示形式です。");
                }
            }
        }

        #region 条件

        /// <summary>
        /// 測点ごとの項目を返す
        /// </summary>
        /// <param name="測点index"></param>
        /// <returns></returns>
        public Deg項目Item this[int 測点index]
        {
            get
            {
                // Creates the item with both this 測定項目 index and the 測点 index, so each (項目, 測点)
                // pair has one cached object per Deg測定項目Data.
                if (ht.ContainsKey(測点index))
                {
                    return ht[測点index] as Deg項目Item;
                }
                else
                {
                    Deg項目Item data = new Deg項目Item(index, 測点index, hDeg);
                    ht.Add(測点index, data);
                    return data;
                }
            }
        }

        /// <summary>
        /// 測点数を返す
        /// </summary>
        public int Count
        {
            get
            {
                DegCommand Data = new DegCommand();
                
                // Same request as Deg測点Collection.Count, so the indexer and enumerator here range
                // over 測点, not over conditions.
                Data.CmdNo = CommandType.cDDCDRead;
                Data.CmdSubNo = 0;
                Data.SktNoF = 0;
                DegDllNative.ExecuteDataCommand(hDeg, ref Data);
 
                return Data.liData;
            }
        }

        public int 規格値条件数
        {
            get
            {
                DegCommand Data = new DegCommand();
                Data.CmdNo = CommandType.cDDCKkRead;
                // Sub-command 11 returns the number of conditions in liData, which is the range
                // for the 条件番号 arguments below.
                Data.CmdSubNo = 11;
                Data.KmkNoF = index + 1;
                DegDllNative.ExecuteDataCommand(hDeg, ref Data);

                return Data.liData;
            }
        }

        /// <summary>
        /// Default値を指定する場合は、条件番号に-1を指定してください。
        /// </summary>
        /// <param name="条件番号"></param>
        /// <returns></returns>
        public string 条件の設計値上限値(int 条件番号)
        {
            // 条件番号 is zero-based: -1 becomes JknNoF 0, which the doc comment calls the default,
            // and 0 becomes JknNoF 1.
            return ReadFormatJkn(条件番号, 2);
        }

        /// <summary>
        /// Default値を指定する場合は、条件番号に-1を指定してください。
        /// </summary>
        /// <param name="条件番号"></param>
        /// <returns></returns>
        public string 条件の設計値下限値(int 条件番号)
        {
            return ReadFormatJkn(条件番号, 1);
        }

        /// <summary>
        /// Default値を指定する場合は、条件番号に-1を指定してください。
        /// </summary>
        /// <param name="条件番号"></param>
        /// <returns></returns>
        public string 条件の規格値上限値(int 条件番号)
        {
            return ReadFormatKikaku(条件番号, 2);
        }

        /// <summary>
        /// Default値を指定する場合は、条件番号に-1を指定してください。
        /// </summary>
        /// <param name="条件番号"></param>
        /// <returns></returns>
        public string 条件の規格値下限値(int 条件番号)
        {
            return ReadFormatKikaku(条件番号, 1);
        }

        /// <summary>
        /// Default値を指定する場合は、条件番号に-1を指定してください。
        /// </summary>
        /// <param name="条件番号"></param>
        /// <returns></returns>
        public string 条件の基準値上限値(int 条件番号)
        {
            return ReadFormatKijun(条件番号, 2);
        }

        /// <summary>
        /// Default値を指定する場合は、条件番号に-1を指定してください。
        /// </summary>
        /// <param name="条件番号"></param>
        /// <returns></returns>
        public string 条件の基準値下限値(int 条件番号)
        {
            return ReadFormatKijun(条件番号, 1);
        }

        /// <summary>
        /// Default値を指定する場合は、条件番号に-1を指定してください。
        /// </summary>
        /// <param name="条件番号"></param>
        /// <returns></returns>
        public string 条件の社内規格値上限値(int 条件番号)
        {
            return ReadFormatInternal(条件番号, 2);
        }

        /// <summary>
        /// Default値を指定する場合は、条件番号に-1を指定してください。
        /// </summary>
        /// <param name="条件番号"></param>
        /// <returns></returns>
        public string 条件の社内規格値下限値(int 条件番号)
        {
            return ReadFormatInternal(条件番号, 1);
        }

        /// <summary>
        /// Default値を指定する場合は、条件番号に-1を指定してください。
        /// </summary>
        /// <param name="条件番号"></param>
        /// <returns></returns>
        public bool 条件の設計値上限値は同じ値を含める(int 条件番号)
        {
            return IsEqualValueIncluded(条件番号, 2);
        }

        /// <summary>
        /// Default値を指定する場合は、条件番号に-1を指定してください。
        /// </summary>
        /// <param name="条件番号"></param>
        /// <returns></returns>
        public bool 条件の設計値下限値は同じ値を含める(int 条件番号)
        {
            return IsEqualValueIncluded(条件番号, 1);
        }

        public bool 条件の計算フラグあり(int 条件番号)
        {
            DegCommand Data = new DegCommand();

            Data.ClsNo = -1;
            Data.CmdNo = DEG.CommandType.cDDCKkRead;
            Data.CmdSubNo = 12;                                     // 条件の修正識別
            // CmdSupNo carries an extra selector for this sub-command; the result counts as set
            // only when liData is 1.
            Data.CmdSupNo = 108;                                    // cDDTJknMajiNaigai(修正なし / 摩耗 / 内外 / 凍上オフセット)
            Data.KmkNoF = index + 1;
            Data.JknNoF = 条件番号 + 1;
            DegDllNative.ExecuteDataCommand(hDeg, ref Data);

            return Data.liData == 1;
        }

        #endregion // 条件

               
        public bool MobileLock
        {
            get
            {
                // Same lock flag as on Deg測点Data, but addressed with sub-command 1 and KmkNoF
                // instead of sub-command 2 and SktNoF.
                DegCommand Data = new DegCommand();
                Data.CmdNo = CommandType.cDDCMobileRead;
                Data.CmdSubNo = 1;
                Data.KmkNoF = index + 1;
                DegDllNative.ExecuteDataCommand(hDeg, ref Data);

                return Data.liData == 1;
            }
            set
            {
                DegCommand Data = new DegCommand();
                Data.CmdNo = CommandType.cDDCMobileWrite;
                Data.CmdSubNo = 1;
                Data.KmkNoF = index + 1;
                Data.liData = value ? 1 : 0;
                DegDllNative.ExecuteDataCommand(hDeg, ref Data);
            }
        }

        public IEnumerator GetEnumerator()
        {
            // Count gives the number of 測点, so the items yielded are this 項目's Deg項目Item objects
            // for 測点 0 to Count - 1.
            for (int temlCount = this.Count, i = 0; i < temlCount; i++)
            {
                yield return this[i];
            }
        }

        #region 非公開メソッド

        // 許容範囲の取得
        internal string ReadKikText(KikTextTypeFlag 許容範囲)
        {
            DegDllKmkText Data = new DegDllKmkText();
            Data.CmdNo = 6;
            // The flag's integer value is sent directly as the sub-command.
            Data.CmdSubNo = (int)許容範囲;
            Data.KmkNoF = index + 1;
            DegDllNative.ExecuteKmkTextCommand(hDeg, ref Data);
            return Data.KIKText;
        }

        // 入力モードを取得
        internal DegInpModeType ReadInputMode()
        {
            DegCommand Data = new DegCommand();
            Data.CmdNo = CommandType.cDDCKkRead;
            Data.CmdSubNo = 19;
            Data.KmkNoF = index + 1;
            DegDllNative.ExecuteDataCommand(hDeg, ref Data);

            // liData is cast without validation. Values outside the enum reach the switch defaults
            // in the display-mode properties and throw there.
            return (DegInpModeType)Data.liData;
        }

        internal string ReadFormatJkn(int 条件番号, int 上限下限)
        {
            DegCommand Data = new DegCommand();
            Data.CmdNo = CommandType.cDDCGetFmtJkn;
            Data.KmkNoF = index + 1;
            Data.JknNoF = 条件番号 + 1;
            // 上限下限 is passed unchanged as KUDNoF; the public callers use 2 for the upper limit and
            // 1 for the lower.
            Data.KUDNoF = 上限下限;
            DegDllNative.ExecuteDataCommand(hDeg, ref Data);

            return Data.lpData1;
        }

        internal string ReadFormatKijun(int 条件番号, int 上限下限)
        {
            DegCommand Data = new DegCommand();
            Data.CmdNo = CommandType.cDDCGetFmtPKik;
            Data.KmkNoF = index + 1;
            Data.JknNoF = 条件番号 + 1;
            // ReadFormatKijun, ReadFormatKikaku and ReadFormatInternal share cDDCGetFmtPKik and
            // differ only in KikNoF: 2, 1 and 3.
            Data.KikNoF = 2;
            Data.KUDNoF = 上限下限;
            DegDllNative.ExecuteDataCommand(hDeg, ref Data);

            return Data.lpData1;
        }

        internal string ReadFormatKikaku(int 条件番号, int 上限下限)
        {
            DegCommand Data = new DegCommand();
            Data.CmdNo = CommandType.cDDCGetFmtPKik;
            Data.KmkNoF = index + 1;
            Data.JknNoF = 条件番号 + 1;
            Data.KikNoF = 1;
            Data.KUDNoF = 上限下限;
            DegDllNative.ExecuteDataCommand(hDeg, ref Data);

            return Data.lpData1;
        }

        internal string ReadFormatInternal(int 条件番号, int 上限下限)
        {
            DegCommand Data = new DegCommand();
            Data.CmdNo = CommandType.cDDCGetFmtPKik;
            Data.KmkNoF = index + 1;
            Data.JknNoF = 条件番号 + 1;
            Data.KikNoF = 3;
            Data.KUDNoF = 上限下限;
            DegDllNative.ExecuteDataCommand(hDeg, ref Data);

            return Data.lpData1;
        }

        internal bool IsEqualValueIncluded(int 条件番号, int 上限下限)
        {
            DegCommand Data = new DegCommand();
            // The answer comes back as text in lpData1 and is compared with a sign rather than
            // read from liData.
            Data.CmdNo = CommandType.cDDCGetJknEqr;
            Data.KmkNoF = index + 1;
            Data.JknNoF = 条件番号 + 1;
            Data.KUDNoF = 上限下限;
            DegDllNative.ExecuteDataCommand(hDeg, ref Data);

            // True only when the text is exactly "≦"; any other text, an empty string or null
            // gives false.
            return Data.lpData1 == "≦";
        }

        #endregion // 非公開メソッド

    }
}
