/*
 * Exchanges data with the external program behind DouExport.DLL through temporary CSV files. Each
 * query writes a request file whose first line lists the column slots and whose second line names
 * the selected 工種 indexes. The DLL is then asked through GetAppData to fill the same file. The
 * reply is read with its first two lines skipped, and each remaining row with enough fields
 * becomes a struct. Load工種リスト must run before Load参照項目, because the selection is sent as positions
 * in 工種リスト.
 */
using System;
using System.Collections.Generic;
using Valsano.Utils.CSV;
using DouExport;
using Valsano.Utils;

namespace Valsano.DekiSpart.DouroDeg
{
    /// <summary>
    /// 道路工データ取得用クラスオブジェクト
    /// </summary>
    public class DouroDegData
    {
        /// <summary>
        /// Number of leading reply lines skipped before the data rows.
        /// </summary>
        private const int LIST_WAKU_HEADER_LINE = 2;                     // 出力工種ラインデータ枠目数
        /// <summary>
        /// Header slots for the 工種 request. Its length, 2, is also the fewest fields a reply row
        /// needs to become a 工種.
        /// </summary>
        private readonly string[] LIST_WAKU = new string[] {"0", "1"};    // 出力工種ラインデータ枠

        /// <summary>
        /// Nine slots for the 参照項目 request; a reply row needs at least nine fields, which map in
        /// order onto the nine struct fields.
        /// </summary>
        private readonly string[] LIST_WAKU__Header = new string[] { "0", "1", "2", "3", "4", "5", "6", "7", "8" }; // 出力工種ラインデータ枠


        public DouroDegData()
        {
            工種リスト = new List<DouroDegData.工種>();
            参照項目リスト = new List<DouroDegData.参照項目>();
        }

        /// <summary>
        /// 工事データ管理システムがインストールされているかどうか
        /// </summary>
        public static bool IsInstalled()
        {
            // The DLL receives the product path and answers 1 when the program is installed; any
            // other value counts as not installed.
            return (DouExportNative.GetAppInstalled(KsEnvironment.GetLormedorPath()) == 1);
        }

        public static void MessageBoxNoInstall()
        {
            IntPtr pChar = DouExportNative.GetAppName();
            // GetAppName returns a pointer to an ANSI string, which is copied into a managed
            // string here.
            string name = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(pChar);
            MessageBoxEx.Show(string.Format("{0:} がインストールされていないため、この機能は使用できません。", name));
        }

        /// <summary>
        /// 工種リストを取得する
        /// </summary>
        public void Load工種リスト()
        {
            // The old list is cleared first, so an empty reply leaves it empty.
            工種リスト.Clear();

            string tempFileName = LormedorEnvironmentWrapper.GetTempFileName();
            書込み出力定義領域(tempFileName);
            // The same temporary file carries the request in and the reply out.
            DouExportNative.GetAppData(tempFileName, 1);

            //csv
            CSVReader reader = new CSVReader(tempFileName);
            int LineCnt = 0;
            while (!reader.EndOfData)
            {
                List<string> fields = reader.ReadFields();

                // With LIST_WAKU_HEADER_LINE at 2, the reply's first two lines are skipped and
                // data starts on the third line.
                if (LineCnt <= LIST_WAKU_HEADER_LINE - 1)
                {
                    LineCnt++;
                    continue;
                }
                // Rows with fewer than two fields are dropped, and any extra fields are ignored.
                if (fields.Count >= LIST_WAKU.Length)
                {
                    工種 one工種 = new 工種();
                    one工種.工種名 = fields[0];
                    one工種.層名 = fields[1];
                    工種リスト.Add(one工種);
                }
            }
            reader.Close();
            System.IO.File.Delete(tempFileName);
        }

        /// <summary>
        /// 出力データ定義領域を書き込む
        /// </summary>
        /// <param name="fileName"></param>
        private void 書込み出力定義領域(string fileName)
        {
            //出力ファイル書込み
            //8列	工種、層名、管理項目、規格値下限、規格値上限
            //    、管理結果（管理回数、最大値、最小値、平均値）
            //常に一列目は、出力工種ラインデータ枠数(LIST_WAKU)
            //工種が選択されていない場合は、出力工種ラインデータ領域に-1が指定される。

            書込みCSV(fileName, LIST_WAKU, new List<int>());
        }

        private void 書込みCSV(string fileName, string[] headers,List<int> selected工種Index)
        {
            CSVWriter writer = new CSVWriter(fileName);

            //出力ファイル書込み
            //常に一列目は、出力工種ラインデータ枠数(LIST_WAKU)
            writer.WriteLine(headers);

            // The selected indexes are joined with "-", so [0, 2, 5] becomes "0-2-5" on the second
            // line.
            if (selected工種Index.Count > 0)
            {
                string buff = "";
                for (int i = 0; i <= selected工種Index.Count - 1; i++)
                {
                    buff += selected工種Index[i].ToString();
                    if (i<selected工種Index.Count-1)
                    {
                        buff += "-";
                    }
                }
                writer.WriteLine(new string[] { buff});
            }
            else
            {
                writer.WriteLine(new string[] { "-1" });
            }
            writer.Close();
        }

        public void Load参照項目(IEnumerable<工種> list)
        {
            参照項目リスト.Clear();

            //出力工種ラインデータを作成する。
            List<int> ks_check = new List<int>();
            //出力工種ラインデータを作成する。
            int j = 0;
            // Each 工種 is looked up with IndexOf, which for a struct compares all fields, so it
            // matches the first entry with the same 工種名 and 層名; entries not in 工種リスト are skipped.
            // If 工種リスト holds A, B, C and the list passed in is C, X, A, the request line becomes
            // "2-0".
            foreach (工種 one工事 in list)
            {
                //指定した工種が存在しているか確認する
                j = this.工種リスト.IndexOf(one工事);
                //指定した工種が存在する場合、
                //出力工種ラインデータに指定したインデックスを追加する
                if (j > -1)
                {
                    ks_check.Add(j);
                }
            }
            {
                // 参照項目を取得する
                string tempFileName = Valsano.Utils.LormedorEnvironmentWrapper.GetTempFileName();
                // If no 工種 matched, the request line is "-1".
                書込みCSV(tempFileName, LIST_WAKU__Header, ks_check);
                DouExportNative.GetAppData(tempFileName, 1);

                //csv
                CSVReader reader = new CSVReader(tempFileName);
                int linecnt = 0;
                while (!reader.EndOfData)
                {
                    List<string> fields = reader.ReadFields();
                    if (linecnt <= LIST_WAKU_HEADER_LINE - 1)
                    {
                        ++linecnt;
                        continue;
                    }
                    // Rows with fewer than nine fields are dropped.
                    if (fields.Count >=this.LIST_WAKU__Header.Length)
                    {
                        参照項目 one参照項目 = new 参照項目();
                        one参照項目.工種名 = fields[0];
                        one参照項目.種別名 = fields[1];
                        one参照項目.管理項目 = fields[2];
                        one参照項目.規格値下限 = fields[3];
                        one参照項目.規格値上限 = fields[4];
                        one参照項目.管理結果_管理回数 = fields[5];
                        one参照項目.管理結果_最大値 = fields[6];
                        one参照項目.管理結果_最小値 = fields[7];
                        one参照項目.管理結果_平均値 = fields[8];
                        参照項目リスト.Add(one参照項目);
                    }
                }
                reader.Close();
                System.IO.File.Delete(tempFileName);
            }
        }

        #region 公開プロパティ

        /// <summary>
        /// Filled by Load工種リスト; its order defines the indexes that Load参照項目 sends.
        /// </summary>
        public List<工種> 工種リスト { get; private set; }
        public List<参照項目> 参照項目リスト { get; private set; }

        #endregion

        /// <summary>
        /// 参照項目構造体
        /// </summary>
        public struct 参照項目
        {
            public string 工種名;
            public string 種別名;
            public string 管理項目;
            public string 規格値下限;
            public string 規格値上限;
            public string 管理結果_管理回数;
            public string 管理結果_最大値;
            public string 管理結果_最小値;
            public string 管理結果_平均値;
        }

        /// <summary>
        /// 工種構造構造体
        /// </summary>
        public struct 工種
        {
            public string 工種名;
            public string 層名;
        }
    }
}
