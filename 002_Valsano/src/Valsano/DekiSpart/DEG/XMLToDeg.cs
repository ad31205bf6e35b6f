/*
 * Names the XMLToDeg.dll library and its folder in XMLToDegConsts, and declares the enums and
 * interop structs that go with it. The public enums cover input kind, number display formats and
 * where tolerance values come from. The internal enums give command and sub-command codes. Two
 * sequential ANSI structs carry item text and chart titles. Almost every member has an explicit
 * integer, so a cast to int yields the number written, not the position in the file. Editing a
 * value changes the code produced, while moving a line does not. DDCKDCSubCommandType is the one
 * enum here numbered by position.
 */
namespace Valsano.DekiSpart.DEG
{
    using System.Runtime.InteropServices;

    /// <summary>データ入力種別</summary>
    public enum Deg詳細計算Type{ 
        /// <summary>設計値</summary>
        設計値 = 1, 
        /// <summary>実測値</summary>
	    実測値 = 2, 
        /// <summary>差</summary>
	    差 = 3
    };

    /// <summary>数値表示形式</summary>
    public enum Deg数値表示形式Type
    {
        /// <summary>標準(-)</summary>
        標準 = 0,
        /// <summary>度分秒(-492323.123)</summary>
        度分秒 = 1,
        /// <summary>度分(-492323.456)</summary>
        度分 = 2,
        /// <summary>割分(-49.26)</summary>
        割分 = 3
    };

    /// <summary>差の数値表示形式</summary>
    public enum Deg差の数値表示形式Type
    {
        /// <summary>標準(-)</summary>
        標準 = 0,
        /// <summary>度分秒(-492323.123)</summary>
        度分秒 = 1,
        /// <summary>度分(-492323.456)</summary>
        度分 = 2,
        /// <summary>分秒</summary>
        分秒 = 3,
        /// <summary>分</summary>
        分 = 4,
        /// <summary>秒</summary>
        秒 = 5,
        /// <summary>割分/分</summary>
        割分_分 = 6
    };

    /// <summary>管理基準値の取得先</summary>
    public enum 許容範囲Type
    {
        /// <summary>規格値</summary>
        規格値 = 0,
        /// <summary>基準値</summary>
        基準値 = 1,
        /// <summary>社内規格値</summary>
        社内規格値 = 2
    };

    /// <summary>
    /// Declaration order differs from value order. _cDegFmtOld is 0, so it is also
    /// default(DegFmTypet) and the value of any field of this type left unassigned, while
    /// _cDegFmtNor is 1.
    /// </summary>
    enum DegFmTypet 
    {
	    _cDegFmtNor = 1,
	    _cDegFmtOld = 0,
	    _cDegFmtEx = 2,
    };

    /// <summary>
    /// Values run from 0 to 5 but not in source order: 4 and 5 appear before _cDegInpDF (2) and
    /// _cDegInpWB (3). An unassigned field reads as _cDegInpNor.
    /// </summary>
    enum DegInpModeType 
    {
	    _cDegInpNor = 0,
	    _cDegInpDFB = 1,
	    _cDegInpDFBF = 4,
	    _cDegInpDFBD = 5,
	    _cDegInpDF = 2,
	    _cDegInpWB = 3,
    };

    /// <summary>
    /// Failures are negative and success is 0, so a test of result &lt; 0 separates every error
    /// code from cSuccess. default(LoadResult) equals cSuccess.
    /// </summary>
    enum LoadResult
    {
        cErr_Copy = -2,
        cErr_DatRead = -1,
        cErr_NoFile = -3,
        cSuccess = 0,
    };

    /// <summary>
    /// Sequential layout with CharSet.Ansi places the four ints first in declared order, and
    /// KIKText marshals as a pointer to a null-terminated ANSI string. Reordering the fields
    /// changes the layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
    struct DegDllKmkText {
        public int  ClsNo;    
        public int  CmdNo;
        public int  CmdSubNo;
        public int  KmkNoF;
        public string KIKText;  
    } ;

    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
    struct DegDllKikTitle {
        /// <summary>
        /// An enum field marshals as its underlying int. CmdNo holds the Read (6) or Write (7)
        /// code, and KikakuType holds the 112 to 115 title flags.
        /// </summary>
        public KikTitleCommandType CmdNo;    
        public KikTitleTypeFlag KikakuType;    
        public string Title;  
    } ;

    /// <summary>
    /// Codes are explicit and sparse, grouped by purpose in the source but not by number. For
    /// example, cDDCReadEx (259) sits beside cDDCRead (2), and the cDDCDegDllLT group uses 100000
    /// to 100002, far above the rest. A new member needs an unused number, since two members with
    /// one value cannot be told apart after a cast.
    /// </summary>
    enum CommandType : int
    {
        cDDCKshRead = 0,			/* 工事読み込み */
	    cDDCKshWrite = 1,		/* 工事書き込み（強制上書き） */
	
	    cDDCRead = 2,			/* 管理基準値解析＆基準値読み込み */
	    cDDCReadEx = 259,		/* 詳細計算用工事読込みＥＸ */
	    cDDCWrite = 3,			/* 管理基準値解析＆基準値書き込み */
	
	    cDDCKRead = 4,			/* 管理基準値読み込み */
	    cDDCKWrite = 5,			/* 管理基準値書き込み */
	
	    cDDCKkRead = 6,			/* 拡張管理基準制御情報読み込み */
	    cDDCKkWrite = 7,		/* 拡張管理基準制御情報書き込み */
	
	    cDDCDRead = 8,			/* 工事データ読み込み */
	    cDDCDWrite = 9,			/* 工事データ書き込み */
	
	    cDDCKozRead = 10,		/* 工種キーワード情報読み込み */
	    cDDCKozWrite = 11,		/* 工種キーワード情報書き込み */
	    cDDCKozCmntRead = 12,	/* 工種キーワードはコメント情報読み込み */
	
	    cDDCMakeFileName = 13,	/* 指定したフォルダより工事ファイル名を決定する */
	
	    /// <summary>
	    /// This code is 248 although it is listed among the single-digit codes.
	    /// </summary>
	    cDDCKshReadLT = 248,	/* 引数をXSF構造体として LT用(HMIXML用)工事データファイル読込み */
	    cDDCKDCFunc = 14,		/* 工事情報登録ファイル関数 */
	
	    cDDCInit = 15,			/* データ格納領域初期化 */
	    cDDCInitKikaku = 16,	/* 規格値のみ初期化 */
	    cDDCInitKikJkn = 17,	/* 許容範囲のみ初期化 */
	    cDDCInitSkt = 18,		/* Skt情報のみ初期化 */
	    cDDCInitKmk = 19,		/* Kmk情報のみ初期化 */
	    cDDCInitDat = 20,		/* Kmkのデータ情報・Sktの採用のみ初期化 */
	
	    cDDCKshMove = 21,		/* 工事情報移動 */
	    cDDCKshDelete = 22,		/* 工事情報削除 */
	
	    cDDCSktChk = 23,		/* 指定された日=測点が基準線日としてあるかどうかをチェック */
		
	    cDDCExtCalc = 97,		/* 計算情報の記録*/
	    cDDCExtRead = 98,		/* 工事データ読み込み */
	    cDDCExtWrite = 99,		/* 工事データ書き込み（強制上書き） */
	
	    cDDCDegDllLT = 100000,	/* DegDll LT */
	    cDDCDegDllLTCreate = 100001,	/* 領域確保 */
	    cDDCDegDllLTFRee = 100002,	/* 領域破棄 */
	    cDDCGetFmtSek = 101,	/* 各測点の採用をX,Y構造体配列にセット */
	    cDDCSetFmtSek = 102,	/* 各測点の採用を有無より採用をセット */
	
	    cDDCSaMaxMin = 103,		/* 差の最小値・最大値を求める処理 */
	    cDDCGetSJSMaxMin = 105,		/* 各指定工種の最大・最小値の取得 */
	
	    cDDCGetFmtSJSMaxMin = 106,	/* 規格値に対する最大・最小値の取得 */
	    cDDCGetFmtSJSAve = 107,		/* 規格値に対する平均の取得 */
	    cDDCGetFmtSJSSum = 108,		/* 規格値に対する合計値の取得 */
	
	    cDDCSekChk = 109,		/* 実測値・採用値等のチェック */
	
	    cDDCSaAutoScale = 110,		/* 差の自動尺度計算 */
		cDDCSaAutoScale2 = 111,		/* ２段・３段組の自動尺度計算 */
		/// <summary>
		/// The FX variants 240 to 244 match the plain auto-scale codes by name only, not by a fixed
		/// offset. For example, 110 maps to 240 (difference 130), 189 maps to 242 (difference 53)
		/// and 112 maps to 243 (difference 131).
		/// </summary>
		cDDCSaAutoScaleAll = 189,	/* すべての尺度を同期して計算 */
		cDDCSaAutoScaleFX = 240,	/* 差の自動尺度計算 FX対応 */
		cDDCSaAutoScale2FX = 241,	/* ２段・３段組の自動尺度計算 FX対応 */
		cDDCSaAutoScaleAllFX = 242, /* すべての尺度を同期して計算 FX対応 */

		cDDCJisAutoScale2 = 112,	/* 出来形管理限界線自動尺度計算 */
		cDDCJisAutoScale2D = 113,	/* 出来形管理限界線自動尺度計算D */
		cDDCJisAutoScale2FX = 243,	/* 出来形管理限界線自動尺度計算 FX対応 */
		cDDCJisAutoScale2DFX = 244,	/* 出来形管理限界線自動尺度計算D FX対応 */

		cDDCGetFmtSaMaxMin = 114,	/* 差に対する最大・最小値の取得 */
	    cDDCGetFmtSaAve = 118,		/* 差に対する平均の取得 */
	    cDDCGetFmtSaDat = 120,		/* 管理限界線データ取得 */
	    cDDCGetFmtSaDatKet = 187,	/* 管理限界線桁数指定取得 */
	
	    cDDCGetFmtSJDat = 121,		/* 許容範囲決定計算 */

		cDDCGetJisNo = 232,			/* JIS番号取得 */

	  	
	    cDDCCalSa = 122,		/* 各設置スケッチ図差計算 */
	    cDDCCalSaUp = 124,		/* 差計算 */
	
	    cDDCCalJis = 126,		/* 許容範囲決定計算 */
		cDDCGetDataCount = 154,		/* 数量設置スケッチ図の総データ総数の取得 */
		cDDCGetMaxMuchValue = 155,	/* 数量設置スケッチ図の最大数量の取得 */
		cDDCGetMaxUseJknSkt = 157,	/* 使用されている許容範囲用帳票集計測点の最大値を取得 */
		cDDCGetHitJknSkt = 158,		/* 使用されている許容範囲用帳票集計測点の最大値を取得 */
	
	    cDDCGetFmtKik = 128,	/* 規格値抽出結果の取得 */
	    cDDCGetFmtKikSkt = 129,	/* 特定の測点の規格値取得 */
	    cDDCGetFmtKikMaxMin = 130,	/* 規格値の最大値最小値の取得 */
	
	    cDDCTestKik = 131,		/* 抽出した規格名を調べることができるかを試すための関数 */
	    cDDCGetJknNoSkt = 133,	/* 指定した測点の許容範囲データNOを取得する */
	    cDDCGetJknNo = 134,		/* 許容範囲データ構造体を許容範囲データ番号で配列にセットする */
	    cDDCGetKik = 135,		/* 規格値抽出データ構造体を規格値データ番号で配列にセットする */
	
	    cDDCGetFmtPKik = 136,
	    cDDCSetFmtPKik = 137,	/* 規格値データ構造体の値をセットする */
	    cDDCChkPKik = 138,		/* 規格値データ構造体をチェック */
	
	    cDDCGetFmtJkn = 139,	/* 許容範囲データ構造体の値を取得する */
	    cDDCSetFmtJkn = 140,	/* 許容範囲データ構造体の値をセットする */
	
	    cDDCGetJknEqr = 141,	/* 同一許容範囲調査データ構造体の値を取得する */
	    cDDCSetJknEqr = 142,	/* 同一許容範囲調査データ構造体にセットする */
	    cDDCChkJkn = 143,		/* 各測点の同一許容範囲調査をチェックする */
	
	    cDDCGetAllSek = 190,	/* すべての実測値を取得する */
	    cDDCSetAllSek = 191,	/* すべての実測値をセットする */
	
	    cDDCGetFmtSktYMD = 144,	/* 測点と番号から測点情報を取得する */
	    cDDCGetFmtSktYMD2 = 145,	/* 測点と番号から測点情報を取得する2 */
		cDDCGetFmtSktYMDEx = 162,	/* 測点情報数拡張ｖｅｒ */

	    cDDCSetFmtSktYMD = 146,	/* 測点と番号から測点情報をセットする */
	    /// <summary>
	    /// The date-only setters form their own run from 253 to 257, apart from the record setters
	    /// between 146 and 209 that they sit beside.
	    /// </summary>
	    cDDCSetFmtSktDate = 253,	/* 日付のみ取得 */
	
	    cDDCGetFmtSJSYMD = 147,	/* 測点情報を取得する */
	    cDDCGetFmtSJSYMD2 = 148,	/* 測点情報を取得する２ */
		cDDCGetFmtSJSYMDEx = 163,	/* 測点情報数拡張ｖｅｒ */

	    cDDCSetFmtSJSYMD = 149,	/* 測点情報をセットする */
	    cDDCSetFmtSJSDate = 254,	/* 測点日付のみ変更 */
		
		cDDCSetFmtSJSYMD22 = 193,	/* 日付も変更しないセットのみ2 */
		cDDCGetFmtSJSYMD222 = 197,	/* 測点情報を取得する2-2 */
		cDDCGetFmtSJSYMD22Ex = 198,	/* 測点情報を取得する2-2 */
		cDDCGetFmtSJSYMD22 = 195,	/* 測点情報を取得する2-2 */
		cDDCSetFmtSJSDate22 = 255,	/* 測点日付のみ変更 */

		cDDCSetFmtSJSYMD33 = 194,	/* 日付も変更しないセットのみ3 */
		cDDCGetFmtSJSYMD332 = 199,	/* 測点情報を取得する3-2 */
		cDDCGetFmtSJSYMD33Ex = 200,	/* 測点情報を取得する3-2Ex */
		cDDCGetFmtSJSYMD33 = 196,	/* 設点情報取得ＯＫ */
		cDDCSetFmtSJSDate33 = 256,	/* 測点日付だけ変更 */
		
		cDDCSetFmtSJSYMD44 = 206,	/* 日付も変更しないセットのみ4 */
		cDDCGetFmtSJSYMD442 = 207,	/* 測点情報を取得する４ */
		cDDCGetFmtSJSYMD44Ex = 208,	/* 測点情報を取得する４ */
		cDDCGetFmtSJSYMD44 = 209,	/* 測点情報を取得する４ */
		cDDCSetFmtSJSDate44 = 257,	/* 測点日付だけ変更 */

		
	    cDDCSetSktYMDToKmk = 164,		/* 工事情報を測点全てにコピー */
		cDDCSetSktYMDToKmk2 = 203,		/* 工事情報を測点全てにコピー２ */

	    cDDCGetRkzPath = 150,			/* 歴史地点データの取得 (DLL用)*/
	    cDDCGetKozPath2 = 151,			/* キーワード情報ファイルの取得 (DLL用)*/
	    cDDCCheckValueMinMax = 152,		/* データ値の違反見本取得　(DLL用)*/
	    cDDCCheckDefSek = 153,			/* (DLL用)*/
	    cDDCGetFmtStndDev = 156,		/* 規格値に対する標準偏差の取得 */
	    
		cDDCCopyKmkDat = 171,			/* 工事情報コピー */
	    cDDCCopyKmk = 172,				/* 計測管理・許容範囲コピー */
	    cDDCCopySkt = 173,				/* 基準値情報・採用情報コピー */
		cDDCCopyJis = 201,				/* JISデータコピー */
		cDDCCopySktDat = 174,			/* 基準値情報・採用情報コピー */
		cDDCCopySktOnlySek = 175,		/* 実測値のみコピー */
		cDDCCopySktDatInit = 176,		/* 基準値情報をINITIAL */
		cDDCCopySktDatStandard = 177,	/* 基準値情報をSTANDARD */
		cDDCDeleteSktOnlySek = 188,		/* 実測値のみ削除 */
		
        cDDCDelKmk = 159,				/* 計測管理削除 */
	    cDDCDelSkt = 160,				/* 基準値情報削除 */
	    cDDCDelJkn = 161,				/* 許容番号値削除 */

	    cDDCInsKmk = 165,				/* 計測管理挿入 */
	    cDDCInsSkt = 166,				/* 基準値情報挿入 */
	    cDDCInsJkn = 167,				/* 許容番号値挿入 */
	    
		cDDCExChangeKmk = 168,			/* 計測管理入替 */
	    cDDCExChangeSkt = 169,			/* 基準値情報入替 */
	    cDDCExChangeJkn = 170,			/* 許容番号値入替 */

	    cDDCMoveKmk = 182,				/* 計測管理移動 */
	    cDDCMoveSkt = 183,				/* 基準値情報移動 */

		cDDCMoveJkn = 184,				/* 許容番号値移動 */
		cDDCChkKmkCalc = 185,			/* 管理項目が計算列の場合には１を返す */
		cDDCChkKmkUsedCalc = 186,		/* 管理項目が計算列と $cChkKmkCalc を参照してるかのフラグをセット */
		
		cDDCSktOnlyCreate = 178,		/**< 測点のみ管理のDDC実体を作成します */
		cDDCSktOnlyDestroy = 179,		/**< 測点のみ管理のDDC実体を削除します */
		cDDCSktOnlyRead = 180,			/**< 測点のみ管理のXMLファイルを読み込む */
		cDDCSktOnlyData = 181,			/**< 測点のみ管理のDDCを設定する */
		cDDCCanDataInput = 192,			/**< 直接入力が可能かどうかを調べる */
		cDDCJointKsh = 202,				/**< 工事情報を結合する */
		cDDCUnitChangeSJ = 204,			/**< 工事予定測点移動単位 */
		cDDCUnitChangeSA = 205,			/**< 工事採用測点移動単位 */

		cKikTitleWrite = 245,			/* 選択した枠の出来形管理図タイトル情報の設定 */

		/* モバイル用メソッド群 */
		cDDCMobileLoad = 250,			/* 工事情報の読込 */
		cDDCMobileRead = 251,			/* モバイルデータの取得 */
		cDDCMobileWrite = 252,			/* モバイルデータの書込 */
		cDDCMobileLoadXML = 258,		/* 工事情報の読込（XML化対応用）*/
		cTSRead = 210,					/*TSCmdをするための命令*/

    };

	/// <summary>
	/// No values are given, so members number from 0 in declared order: cDDCKDCInit is 0,
	/// cDDCKDCGetFmtKik is 4, cDDCKDCGetFmtJkn is 10 and cDDCKDCGetFmtJknOld is 18. Inserting or
	/// removing a member shifts the code of every later one.
	/// </summary>
	enum DDCKDCSubCommandType {
		cDDCKDCInit,	/* kdc情報の初期化 */
		cDDCKDCDelJkn,	/* kdc許容番号情報削除 */
		cDDCKDCCopy,	/* kdc情報のコピー */
		cDDCKDCAddPls,	/* kdc情報情報に加算（実記録値を追加してから計測記録値を算出 */

		cDDCKDCGetFmtKik,	/* Kikとして取得する */
		cDDCKDCSetFmtKik,	/* Kikとして設定する */
		cDDCKDCChkKik,	/* Kiktをチェック */



		cDDCKDCGetKikCS,	/* ｸﾘｯｸｽｷｮｳﾃﾞｰﾀ */
		cDDCKDCSetKikCS,	/* ｸﾘｯｸｽｷｮｳﾃﾞｰﾀ */
		cDDCKDCChkKikCS,	/* ｸﾘｯｸｽｷｮｳﾃﾞｰﾀ ﾁｪｯｸ */

		cDDCKDCGetFmtJkn,	/* Jknとして取得する */
		cDDCKDCSetFmtJkn,	/* Jknとして設定する */

		cDDCKDCGetJknEqr,	/* 同一許容範囲調査データ構造体の値を取得する */
		cDDCKDCSetJknEqr,	/* 同一許容範囲調査データ構造体にセットする */
		cDDCKDCChkJkn,		/* 各測点の同一許容範囲調査をチェックする */

		cDDCKDCGetSJKeta,	/* 実測値の小数桁を取得 */
		cDDCKDCGetSAKeta,	/* 採用値の小数桁を取得 */
		cDDCKDCGetKikKeta,	/* 規格値の小数桁を取得 */

		cDDCKDCGetFmtJknOld,	/* 旧ﾌｫｰﾏｯﾄで取得する */

	};

	/// <summary>
	/// These codes, 109 to 111, run on into KikTitleTypeFlag's 112 to 115, and KmkDataTypeFlg uses
	/// 106, so no number is shared across the three enums.
	/// </summary>
	enum KikTextTypeFlag {
		cDDCSkKikText = 109,		/* 工種名 */
		cDDCSkKijText = 110,		/* 工事名 */
		cDDCSkSNKText = 111	/* 測点数 */
	} ;
	
	/// <summary>
	/// Read and Write use 6 and 7, the same numbers as CommandType.cDDCKkRead and cDDCKkWrite.
	/// </summary>
	enum KikTitleCommandType {
		Read = 6,						/* 読込 */
		Write = 7						/* 書込 */
	} ;
	
	enum KikTitleTypeFlag {
		cDDCSkKikTitle = 112,		/* 規格値管理図タイトル文字列 */
		cDDCSkKijTitle = 113,		/* 規格値管理図タイトル文字列 */
		cDDCSkSNKTitle = 114,		/* [設計値－採用値]管理図タイトル文字列 */
		cDDCSkSokText = 115,		/* 測定箇所 */
	} ;
	
	enum KmkDataTypeFlg {
		cDDCSkKsBiko = 106	/* 計測管理[出来形管理用備考] */
	};
	
	enum DDCSubCommandType {
		cDDCiDat = 0,
		cDDCKshSbt = 1,
		cDDCKsh = 2,
		cDDCSbt = 3,
		cDDCSts = 4,
		cDDCRkz = 5,
		cDDCRkzCmnt = 6,
		cDDCKoz = 7,
		cDDCKozCmnt = 8,
		cDDCFile = 9
	};
	
	enum ExtSubCommandType {
		cDDCExtCalenderSet = 0,
		cDDCExtCalenderHd = 1,
		cDDCExtCalenderWr = 2,
		cDDCExtIsPrinting = 3,
		cDDCExtSktForm = 4,
		cDDCExtIsCalculating = 5
	};
	
	/// <summary>
	/// Codes run without gaps from 0 to 24, while KmkSupCommandType starts at 100, so the two sets
	/// never overlap.
	/// </summary>
	enum KmkSubCommandType {
		cDDCKkKmkMax	= 0,
		cDDCKkIDKsh		= 1,
		cDDCKkIDSbt		= 2,
		cDDCKkIDKmk		= 3,
		cDDCKkName		= 4,
		cDDCKkKigo		= 5,
		cDDCKkSJFmt		= 6,
		cDDCKkSJTan		= 7,
		cDDCKkSAFmt		= 8,
		cDDCKkSATan		= 9,
		cDDCKkSJSABai	= 10,
		cDDCKkJknMax	= 11,
		cDDCKkJknCls	= 12,
		cDDCKkDefSek	= 13,
		cDDCKkDefJis	= 14,
		cDDCKkUniKmkID	= 15,
		cDDCKkRefKmkID	= 16,
		cDDCKkCalFunc	= 17,
		cDDCKkCalFlag	= 18,
		cDDCKkSJSInpMode= 19,
		cDDCKkSJSCalcStr = 20,
		cDDCKkiKmkInt	= 21,
		cDDCKkKmkSaDecimal = 22,
		cDDCKkSJFmtSp	= 23,
		cDDCKkSAFmtSp	= 24
	};
	
	/// <summary>
	/// cDDCKkJCInit (114) and cDDCKkJCCopy (115) are listed before cDDCKkJCJkn (104). Across the
	/// enum, each number from 100 to 115 is used exactly once.
	/// </summary>
	enum KmkSupCommandType {
		cDDCKkJCIDKsh	= 100,
		cDDCKkJCIDSbt	= 101,
		cDDCKkJCIDKmk	= 102,
		cDDCKkJCIDJkn	= 103,
		cDDCKkJCInit	= 114,
		cDDCKkJCCopy	= 115,
		cDDCKkJCJkn		= 104,
		cDDCKkJCJknFlg	= 105,
		cDDCKkJCFmt		= 106,
		cDDCKkJCTan		= 107,
		cDDCKkJCCalFlg	= 108,
		cDDCKkJCCalInt	= 109,
		cDDCKkJCCalDbl	= 110,
		cDDCKkJCCalStr	= 111,
		cDDCKkJCKik		= 112,
		cDDCKkJCCalcStr	= 113
	};
	
	enum SktSubCommandType {
		cDDCSkSktMax	= 0,
		cDDCSkSkt1		= 1,
		cDDCSkSkt2		= 2,
		cDDCSkiYr		= 3,
		cDDCSkiMt		= 4,
		cDDCSkiDy		= 5,
		cDDCSkKmkDat	= 6,
		cDDCSkiSktInt	= 7
	};
	
	enum UtilsCommandType {
		cDUCJisCnt		= 10
	};
	
	/// <summary>
	/// cDDCSubMobileKsh is 0, so it is the default value of this enum.
	/// </summary>
	enum MobileCmbNo {
		/* モバイルCSVファイル作成単位 */
		cDDCSubMobileKsh = 0,			/* 工事に対しての作成です */
		cDDCSubMobileKmk = 1,			/* 管理項目に対して集計*/
		cDDCSubMobileSkt = 2,			/* 基準値情報に対して集計 */
		cDDCSubMobileKojiID = 3,		/* 工事ID（工事ＩＤ＋工事名）に対して集計 */

		cDDCSubMobileUniqueID = 4,		/* モバイルCSVファイル作成単位 */
	};
	// TS用のコマンド
	enum TSCmdNo {
		/// <summary>
		/// 212 is used by no CommandType member; CommandType.cTSRead is 210.
		/// </summary>
		cTSData        = 212	
	};

	/// <summary>
	/// DLLPATH ends with a backslash and DLLNAME has none in front, so DLLPATH + DLLNAME gives
	/// Deg\XML\Dll\XMLToDeg.dll. The path is relative, so where it points depends on the directory
	/// it is joined to.
	/// </summary>
	public static class XMLToDegConsts {
		// DLL名称
		public const string DLLNAME = "XMLToDeg.dll";
		// 出来形工種 DLLのパス
		public const string DLLPATH = @"Deg\XML\Dll\";
	};
}
