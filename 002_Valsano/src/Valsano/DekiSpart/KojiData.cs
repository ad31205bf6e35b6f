/*
 * Holds the basic data of one construction project, read through x86Wrapper.KojiData from a
 * project file chosen either explicitly or from the DataDir and DataFile values of the extended
 * registry. Construction first resolves the file path and sets isSelectKoji_ from whether the file
 * exists, then loads every field, setting the wrapper's current file before reading from it. The
 * values are cached in fields and returned by plain getters; the construction period is kept as
 * two Japanese-era records that can be formatted as text or converted to DateTime. GetKojiData
 * keeps one lazily created registry-based instance, and Initialize discards it so the next call
 * reloads everything.
 */
using System;
using System.Runtime.InteropServices;

using Valsano.Win32;

namespace Valsano.DekiSpart
{
    /// <summary>
    /// 選択した工事について１つだけ管理するのクラス
    /// </summary>
    public class KojiData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public KojiData()
        {
            // initializeKoji sets the real value; this assignment only gives the flag a defined
            // state first.
            isSelectKoji_ = false;
            // The path must be resolved before loadKojiData, which reads only when the resolved
            // file exists.
            this.initializeKoji();
            this.loadKojiData();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="kojiFilePath">工事ファイルのフルパス</param>
        public KojiData(string kojiFilePath)
        {
            // No registry is read here; the given path alone decides which project is loaded.
            Valsano.Utils.PathString kojiPath = new Valsano.Utils.PathString(kojiFilePath);
            kojiFile_ = kojiPath;
            // A path to a nonexistent file leaves isSelectKoji_ false, so loadKojiData reads
            // nothing and every field keeps its default.
            isSelectKoji_ = kojiPath.IsFileExists();
            this.loadKojiData();
        }

        #region レコード定義
        /// <summary>
        /// 和暦情報を保持するレコード
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct WAREKI_RECORD
        {
            /// <summary>
            /// 和暦元号
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
            public string Gengou;

            /// <summary>
            /// 和暦の年
            /// </summary>
            public int Year;

            /// <summary>
            /// 和暦の月
            /// </summary>
            public int Month;

            /// <summary>
            /// 和暦の日
            /// </summary>
            public int Day;

            /// <summary>
            /// 年月日形式の和暦日付の文字列を返す
            /// </summary>
            public string WarekiString()
            {
                // Returns empty only when year, month and day are all zero or negative, which also
                // covers a record that was never loaded.
                if (Year <= 0 && Month <= 0 && Day <= 0)
                {
                    return "";
                }

                // Each part is right-aligned to width 2 with spaces, and an out-of-range part
                // becomes blank: era "平成" with 11, 12, 17 gives "平成11年12月17日", with 5, 4, 1 gives
                // "平成 5年 4月 1日", and with 11, 13, 17 gives "平成11年  月17日".
                return String.Format("{0}{1}年{2}月{3}日",
                    Gengou.ToString(),
                    (Year > 0 ? Year.ToString() : "").PadLeft(2),
                    (Month > 0 && Month <= 12 ? Month.ToString() : "").PadLeft(2),
                    (Day > 0 && Day <= 31 ? Day.ToString() : "").PadLeft(2));
            }

            /// <summary>
            /// 和暦から西暦に変換
            /// </summary>
            internal DateTime ToDateTime()
            {
                // Rejects missing or out-of-range parts before conversion; the check allows day 31
                // in every month, so a date such as month 2 day 30 is left for the calendar to
                // reject.
                if (Year < 1 || Month < 1 || Month > 12 || Day < 1 || Day > 31)
                {
                    throw new Exception("日付が入力されていません");
                }
                // The culture's DateTimeFormat is switched to the Japanese calendar so that GetEra
                // can map the era name in Gengou to that calendar's era number.
                System.Globalization.JapaneseCalendar calendar = new System.Globalization.JapaneseCalendar();
                System.Globalization.CultureInfo info = new System.Globalization.CultureInfo("ja-JP", true);
                info.DateTimeFormat.Calendar = calendar;
                // Era year, month and day become a Gregorian DateTime at midnight; an era name the
                // culture does not know, or a day past the end of the month, makes this call
                // throw.
                return calendar.ToDateTime(Year, Month, Day, 0, 0, 0, 0, info.DateTimeFormat.GetEra(Gengou));
            }
        }

        /// <summary>
        /// 工事期間を保持するレコード
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct KOKI_RECORD
        {
            /// <summary>
            /// 工期開始を定義する和暦情報を保持するレコード
            /// </summary>
            public WAREKI_RECORD Start;

            /// <summary>
            /// 工期終了を定義する和暦情報を保持するレコード
            /// </summary>
            public WAREKI_RECORD End;
        }

        /// <summary>
        /// 西暦情報を保持するレコード
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SEIREKI_RECORD
        {
            /// <summary>
            /// 西暦の年
            /// </summary>
            public int Year;

            /// <summary>
            /// 西暦の月
            /// </summary>
            public int Month;

            /// <summary>
            /// 西暦の日
            /// </summary>
            public int Day;
        }

        #endregion//レコード定義

        #region 静的フィールド・プロパティ
        /// <summary>
        /// Creates the shared instance from the registry on first use; later calls return that same
        /// instance until Initialize clears it, so a project switched in the registry is not seen
        /// before then.
        /// </summary>
        static public KojiData GetKojiData()
        {
            if (singletonKojiData_ == null)
            {
                singletonKojiData_ = new KojiData();
            }
            return singletonKojiData_;
        }

        static public void Initialize()
        {
            // The next GetKojiData call builds a new instance and reads the registry and the
            // project file again.
            singletonKojiData_ = null;
        }
        #endregion

        #region フィールド
        /// <summary>
        /// 工事の基本情報を管理するための単一インスタンスのフィールド
        /// </summary>
        private static KojiData singletonKojiData_;

        /// <summary>
        /// DekiSpart側に登録されている工事のファイルのフルパス
        /// </summary>
        private string kojiFile_;

        /// <summary>
        /// DekiSpart側に登録されている工事が選択されているかどうか
        /// </summary>
        private bool isSelectKoji_;

        /// <summary>
        /// 工事のバージョンナンバー
        /// </summary>
        private int ver_;

        /// <summary>
        /// 工事番号
        /// </summary>
        private string bangou_;

        /// <summary>
        /// Excelに記述されている工事名１
        /// </summary>
        private string kojiName1_;

        /// <summary>
        /// Excelに記述されている工事名２
        /// </summary>
        private string kojiName2_;

        /// <summary>
        /// Excelに記述されている施工箇所
        /// </summary>
        private string sekouPoint_;

        /// <summary>
        /// Excelに記述されている請負者
        /// </summary>
        private string ukeoiName_;

        /// <summary>
        /// Excelに記述されている主任監督職員
        /// </summary>
        private string kantoku_;

        /// <summary>
        /// Excelに記述されている主任技術者
        /// </summary>
        private string shutyou_;

        /// <summary>
        /// Excelに記述されている指名業者に提出する協議書の宛名
        /// </summary>
        private string shunin_;

        /// <summary>
        /// Excelに記述されている現場代理人
        /// </summary>
        private string genbadairi_;

        /// <summary>
        /// Excelに記述されている路線名
        /// </summary>
        private string rosenName_;

        /// <summary>
        /// Excelに記述されている事務所の名前
        /// </summary>
        private string jimusyo_;

        /// <summary>
        /// Excelに記述されている工期
        /// </summary>
        private KOKI_RECORD kouki_;
        #endregion

        #region メソッド
        /// <summary>
        /// DekiSpart側に登録されている工事で選択している工事が
        /// 電子小黒板側で選択している工事かどうかを確認
        /// </summary>
        /// <returns>工事がDekiSpart側と電子小黒板側で選択している工事が異なっているかどうか</returns>
        public bool IsSelChangedKoji()
        {
            // Rebuilds the path from DataDir and DataFile the same way initializeKoji does and
            // compares it with the cached file in lower case, so paths differing only in letter
            // case count as the same project.
            Valsano.Utils.ExtRegistry registry = new Valsano.Utils.ExtRegistry();
            registry.UseAppName = false;
            Valsano.Utils.PathString tamasusutasu =
                new Valsano.Utils.PathString(registry.ReadString("DataDir", ""));
            tamasusutasu.FolderString();
            tamasusutasu.SetFileName(
                registry.ReadString("DataFile", ""), true);
            string tamasusutasuma = tamasusutasu;
            return (tamasusutasuma.ToLower() != GetKojiFile().ToLower());
        }

        /// <summary>
        /// 拡張レジストリに登録してあるパスからDekiSpartフォルダパスを初期化
        /// </summary>
        /// <returns>初期化成功か</returns>
        private bool initializeKoji()
        {
            Valsano.Utils.ExtRegistry registry = new Valsano.Utils.ExtRegistry();
            registry.UseAppName = false;
            // The folder from DataDir is combined with the file name from DataFile into the full
            // project file path.
            Valsano.Utils.PathString path = new Valsano.Utils.PathString(registry.ReadString("DataDir", ""));
            path.FolderString();
            path.SetFileName(registry.ReadString("DataFile", ""), true);
            kojiFile_ = path;
            // The file's existence is the only test of whether a project is selected; the path is
            // stored even when the file is missing.
            isSelectKoji_ = path.IsFileExists();
            return isSelectKoji_;
        }

        /// <summary>
        /// DekiSpartフォルダから工事固有の情報を取得
        /// </summary>
        /// <returns>読み込み成功か</returns>
        private bool loadKojiData()
        {
            // When no project file exists, every field keeps its default: the string fields stay
            // null, ver_ stays 0, and both date records are all zero with a null era name.
            if (!isSelectKoji_)
            {
                return false;
            }
            // The wrapper reads from the file set here, so SetKojiFile must come before every
            // following call.
            Valsano.DekiSpart.x86.x86Wrapper.KojiData.SetKojiFile(kojiFile_);
            ver_ = Valsano.DekiSpart.x86.x86Wrapper.KojiData.GetKojiVersion();
            bangou_ = Valsano.DekiSpart.x86.x86Wrapper.KojiData.GetKojiBangou();
            kojiName1_ = Valsano.DekiSpart.x86.x86Wrapper.KojiData.GetKojiName1();
            kojiName2_ = Valsano.DekiSpart.x86.x86Wrapper.KojiData.GetKojiName2();
            sekouPoint_ = Valsano.DekiSpart.x86.x86Wrapper.KojiData.GetSekouPoint();
            ukeoiName_ = Valsano.DekiSpart.x86.x86Wrapper.KojiData.GetUkeoiName();
            kantoku_ = Valsano.DekiSpart.x86.x86Wrapper.KojiData.GetKantoku();
            shutyou_ = Valsano.DekiSpart.x86.x86Wrapper.KojiData.GetShutyou();
            shunin_ = Valsano.DekiSpart.x86.x86Wrapper.KojiData.GetShunin();
            genbadairi_ = Valsano.DekiSpart.x86.x86Wrapper.KojiData.GetGenbadairi();
            rosenName_ = Valsano.DekiSpart.x86.x86Wrapper.KojiData.GetRosenName();
            jimusyo_ = Valsano.DekiSpart.x86.x86Wrapper.KojiData.GetJimusyo();
            // kouki_ is passed by reference and filled in place with both the start and end
            // records.
            Valsano.DekiSpart.x86.x86Wrapper.KojiData.GetKouki(ref kouki_);
            return true;
        }

        /// <summary>
        /// 工事のバージョンナンバーを取得
        /// </summary>
        /// <returns>工事のバージョンナンバー。読み込みに失敗するなら-1が返る</returns>
        public int GetKojiVersion()
        {
            // Stays 0 when no project file was loaded.
            return ver_;
        }

        /// <summary>
        /// 工事番号を取得
        /// </summary>
        /// <returns>工事番号。読み込みに失敗するなら""が返る</returns>
        public string GetKojiNo()
        {
            return bangou_;
        }

        /// <summary>
        /// 工事名1を取得
        /// </summary>
        /// <returns>工事名1。読み込みに失敗するなら""が返る</returns>
        public string GetKojiName1()
        {
            return kojiName1_;
        }

        /// <summary>
        /// 工事名2を取得
        /// </summary>
        /// <returns>工事名2。読み込みに失敗するなら""が返る</returns>
        public string GetKojiName2()
        {
            return kojiName2_;
        }

        /// <summary>
        /// 施工箇所を取得
        /// </summary>
        /// <returns>施工箇所。読み込みに失敗するなら""が返る</returns>
        public string GetSekouPoint()
        {
            return sekouPoint_;
        }

        /// <summary>
        /// 請負者を取得
        /// </summary>
        /// <returns>請負者。読み込みに失敗するなら""が返る</returns>
        public string GetUkeoiName()
        {
            return ukeoiName_;
        }

        /// <summary>
        /// 主任監督職員を取得
        /// </summary>
        /// <returns>主任監督職員。読み込みに失敗するなら""が返る</returns>
        public string GetKantoku()
        {
            return kantoku_;
        }

        /// <summary>
        /// 主任技術者を取得
        /// </summary>
        /// <returns>主任技術者。読み込みに失敗するなら""が返る</returns>
        public string GetShutyou()
        {
            return shutyou_;
        }

        /// <summary>
        /// 指名業者に提出する協議書の宛名を取得
        /// </summary>
        /// <returns>指名業者に提出する協議書の宛名。読み込みに失敗するなら""が返る</returns>
        public string GetShunin()
        {
            return shunin_;
        }

        /// <summary>
        /// 現場代理人を取得
        /// </summary>
        /// <returns>現場代理人。読み込みに失敗するなら""が返る</returns>
        public string GetGenbadairi()
        {
            return genbadairi_;
        }

        /// <summary>
        /// 路線名を取得
        /// </summary>
        /// <returns>路線名。読み込みに失敗するなら""が返る</returns>
        public string GetRosenName()
        {
            return rosenName_;
        }

        /// <summary>
        /// 事務所を取得
        /// </summary>
        /// <returns>事務所。読み込みに失敗するなら""が返る</returns>
        public string GetJimusyo()
        {
            return jimusyo_;
        }

        /// <summary>
        /// Tries the conversion and turns any exception into false, so callers can test first
        /// instead of calling GetStartKoukiDateTime, which throws on the same inputs.
        /// </summary>
        public bool CanConvertToDateTimeStartKouki
        {
            get
            {
                try
                {
                    kouki_.Start.ToDateTime();
                }
                catch (Exception)
                {
                    return false;
                }
                return true;
            }
        }
        public DateTime GetStartKoukiDateTime()
        {
            // Throws when the start date is incomplete or invalid; see
            // CanConvertToDateTimeStartKouki.
            return kouki_.Start.ToDateTime();
        }
        /// <summary>
        /// 和暦の工事期間の開始日を、「平成１１年１２月１７日」の様に年月日形式で取得
        /// </summary>
        /// <returns>工事期間の開始日。読み込みに失敗するなら、年月日すべてに0が当てはめられて返る</returns>
        public string GetStartKouki()
        {
            // Returns an empty string for an unloaded record, whose parts are all zero.
            return kouki_.Start.WarekiString();
        }

        /// <summary>
        /// 和暦の工事期間の開始日の元号を取得
        /// </summary>
        /// <returns>工事期間の開始日の元号。読み込みに失敗するなら""が返る</returns>
        public string GetStartKoukiGengou()
        {
            // Null when no project was loaded, since the record is then never filled.
            return kouki_.Start.Gengou;
        }

        /// <summary>
        /// 和暦の工事期間の開始日の年を取得
        /// </summary>
        /// <returns>工事期間の開始日の年。読み込みに失敗するなら0が返る</returns>
        public int GetStartKoukiYear()
        {
            // Can be 0 or another out-of-range value; WarekiString and ToDateTime treat such
            // values as missing.
            return kouki_.Start.Year;
        }

        /// <summary>
        /// 和暦の工事期間の開始日の月を取得
        /// </summary>
        /// <returns>工事期間の開始日の月。読み込みに失敗するなら0が返る</returns>
        public int GetStartKoukiMonth()
        {
            return kouki_.Start.Month;
        }

        /// <summary>
        /// 和暦の工事期間の開始日の日を取得
        /// </summary>
        /// <returns>工事期間の開始日の日。読み込みに失敗するなら0が返る</returns>
        public int GetStartKoukiDay()
        {
            return kouki_.Start.Day;
        }

        /// <summary>
        /// Same test as for the start date, applied to the end record.
        /// </summary>
        public bool CanConvertToDateTimeEndKouki
        {
            get
            {
                try
                {
                    kouki_.End.ToDateTime();
                }
                catch (Exception)
                {
                    return false;
                }
                return true;
            }
        }
        public DateTime GetEndKoukiDateTime()
        {
            // Throws when the end date is incomplete or invalid; see CanConvertToDateTimeEndKouki.
            return kouki_.End.ToDateTime();
        }

        /// <summary>
        /// 和暦の工事期間の終了日を、「平成１１年１２月１７日」の様に年月日形式で取得
        /// </summary>
        /// <returns>工事期間の終了日。読み込みに失敗するなら、年月日すべてに0が当てはめられて返る</returns>
        public string GetEndKouki()
        {
            // Formatted the same way as the start date, e.g. "平成11年12月17日".
            return kouki_.End.WarekiString();
        }

        /// <summary>
        /// 和暦の工事期間の終了日の元号を取得
        /// </summary>
        /// <returns>工事期間の終了日の元号。読み込みに失敗するなら""が返る</returns>
        public string GetEndKoukiGengou()
        {
            // Null when no project was loaded, since the record is then never filled.
            return kouki_.End.Gengou;
        }

        /// <summary>
        /// 和暦の工事期間の終了日の年を取得
        /// </summary>
        /// <returns>工事期間の終了日の年。読み込みに失敗するなら0が返る</returns>
        public int GetEndKoukiYear()
        {
            // Can be 0 or another out-of-range value; WarekiString and ToDateTime treat such
            // values as missing.
            return kouki_.End.Year;
        }

        /// <summary>
        /// 和暦の工事期間の終了日の月を取得
        /// </summary>
        /// <returns>工事期間の終了日の月。読み込みに失敗するなら0が返る</returns>
        public int GetEndKoukiMonth()
        {
            return kouki_.End.Month;
        }

        /// <summary>
        /// 和暦の工事期間の終了日の日を取得
        /// </summary>
        /// <returns>工事期間の終了日の日。読み込みに失敗するなら0が返る</returns>
        public int GetEndKoukiDay()
        {
            return kouki_.End.Day;
        }

        /// <summary>
        /// DekiSpart側に登録されている工事が選択されているかを返す
        /// </summary>
        /// <returns>工事が登録されているか</returns>
        public bool IsSelectKoji()
        {
            // True only when the project file existed at the moment this instance was built.
            return isSelectKoji_;
        }

        /// <summary>
        /// 工事ファイルのフォルダまでのパスを取得
        /// </summary>
        /// <returns>工事ファイルのフォルダまでのパス</returns>
        public string GetDataPath()
        {
            Valsano.Utils.PathString path = new Valsano.Utils.PathString(kojiFile_);
            // Returns the folder part of the project file path as taken by PathString.GetPath,
            // unlike GetKojiPath, which derives a folder from the file name itself.
            return path.GetPath();
        }

        /// <summary>
        /// 工事フォルダまでのパスを取得
        /// </summary>
        /// <returns>工事フォルダまでのパス</returns>
        public string GetKojiPath()
        {
            Valsano.Utils.PathString path = new Valsano.Utils.PathString(kojiFile_);
            // The project folder is derived from the project file path with its extension removed;
            // 工事情報Manager appends its own subfolder names to the returned value.
            path.SetExt("");
            path.FolderString();
            return path.Path;
        }

        /// <summary>
        /// 工事ファイルのフルパスを取得
        /// </summary>
        public string GetKojiFile()
        {
            // For the registry-based instance this is the combined DataDir and DataFile path,
            // returned even when the file does not exist.
            return kojiFile_;
        }

        /// <summary>
        /// 工事名1が存在している場合工事名2と連結した文字列を返す
        /// 工事名1が存在しない場合工事名2の文字列を返す
        /// </summary>
        /// <param name="split">工事名1と工事名2が両方とも存在する場合の工事名1と工事名2を連結する文字列</param>
        /// <returns>連結した工事名</returns>
        public string GetCombineKojiName(string split)
        {
            // The separator is inserted only when both names are non-empty: "A" and "B" with split
            // "-" give "A-B", an empty name 1 gives "B", and an empty name 2 gives "A".
            string kojimei = this.GetKojiName1();
            if (!String.IsNullOrEmpty(this.GetKojiName2()))
            {
                if (!String.IsNullOrEmpty(kojimei))
                {
                    kojimei = kojimei + split + this.GetKojiName2();
                }
                else
                {
                    kojimei = this.GetKojiName2();
                }
            }
            // When neither name was loaded both are null, and null is returned.
            return kojimei;
        }

        #endregion//メソッド
    }
}
