namespace Valsano.DekiSpart.x86
{
	using System;
	using System.ServiceModel;
	using Valsano.DekiSpart.Collections;
	using Valsano.DekiSpart.Drawing;
	using Lormedor;


	/// <summary>
	/// pctview 処理用サービスコントラクト
	/// </summary>
	[ServiceContract]
	internal interface IPctViewService
	{
		/// <summary>
		/// pctview の初期化
		/// </summary>
		[OperationContract]
		IntPtr CreatePctView();

		/// <summary>
		/// 指定されたファイルからpctを読み込む
		/// </summary>
		/// <param name="pvExports">CreatePctView で返却された値</param>
		/// <param name="fileName">pctファイル名</param>
		[OperationContract]
		byte LoadPctView(IntPtr pvExports, string fileName);

		/// <summary>
		/// 塗りつぶしの白色を書き込むかどうかのフラグを設定
		/// </summary>
		/// <param name="value">true の場合は、設定します</param>
		[OperationContract]
		void SetWhiteFillWhiteDraw(bool value);

		/// <summary>
		/// レイアウトを指定してPCTViewの描画
		/// </summary>
		/// <param name="pvExports">CreatePctView で返却された値</param>
		/// <param name="hDC">デバイスコンテキスト(CreateCompatibleDCで取得して、使い終わったらDeleteDCで削除する)</param>
		/// <param name="style">描画先種別</param>
		/// <param name="Matching">マッチング方法</param>
		/// <param name="nLeft">描画範囲の左座標</param>
		/// <param name="nTop">描画範囲の上座標</param>
		/// <param name="nRight">描画範囲の右座標</param>
		/// <param name="nBottom">描画範囲の下座標</param>
		[OperationContract]
		void DrawPctView(IntPtr pvExports, IntPtr hDC, DrawStyle style, byte Matching, int nLeft, int nTop, int nRight, int nBottom);

		/// <summary>
		/// pctをbitmapに変換して保存
		/// </summary>
		/// <param name="pvExports">CreatePctView で返却された値</param>
		/// <param name="filename">bitmapに変換して保存するファイル名</param>
		/// <param name="style">描画先種別</param>
		/// <param name="Matching">マッチング方法</param>
		/// <param name="nLeft">描画範囲の左座標</param>
		/// <param name="nTop">描画範囲の上座標</param>
		/// <param name="nRight">描画範囲の右座標</param>
		/// <param name="nBottom">描画範囲の下座標</param>
		[OperationContract]
		void SaveBitmapFile(IntPtr pvExports, string filename, DrawStyle style, byte Matching, int nLeft, int nTop, int nRight, int nBottom);

		/// <summary>
		/// pctをmetafileに変換して保存
		/// </summary>
		/// <param name="pvExports">CreatePctView で返却された値</param>
		/// <param name="filename">metafileに変換して保存するファイル名</param>
		/// <param name="style">描画先種別</param>
		/// <param name="Matching">マッチング方法</param>
		/// <param name="nLeft">描画範囲の左座標</param>
		/// <param name="nTop">描画範囲の上座標</param>
		/// <param name="nRight">描画範囲の右座標</param>
		/// <param name="nBottom">描画範囲の下座標</param>
		[OperationContract]
		void SaveMetaFile(IntPtr pvExports, string filename, DrawStyle style, byte Matching, int nLeft, int nTop, int nRight, int nBottom);

		/// <summary>
		/// 他のformから、本格的な用紙設計を呼ぶときに使う
		/// </summary>
		/// <param name="caption">本格的な用紙設計のcaption</param>
		/// <param name="sysDir">userData.SystemDirectoryPath</param>
		/// <param name="dataDir">userData.DataDirectory</param>
		/// <param name="fileName">部品ファイル名</param>
		/// <param name="mode">モード : 閲覧(FORM_MODE_VIEW) か 編集(FORM_MODE_EDIT)</param>
		[OperationContract]
		void OpenRKSLoadWithStdCall(string caption, string sysDir, string dataDir, ref string fileName, RksOpenMode mode);

		/// <summary>
		/// pctview の開放
		/// </summary>
		/// <param name="pvExports">CreatePctView で返却された値</param>
		[OperationContract]
		void FreePctView(IntPtr pvExports);

		/// <summary>
		/// pctのサイズを取得
		/// </summary>
		/// <param name="pvExports">CreatePctView で返却された値</param>
		/// <param name="width">ピクセルサイズ</param>
		/// <param name="height">ピクセルサイズ</param>
		[OperationContract]
		void GetSizePctView(IntPtr pvExports, ref int width, ref int height);

		/// <summary>
		/// ロードしたpctのファイル名を取得
		/// </summary>
		/// <param name="pvExports">CreatePctView で返却された値</param>
		[OperationContract]
		string GetFileNamePctView(IntPtr pvExports);

		/// <summary>
		/// ロードしたのがkentemのpctかどうか
		/// </summary>
		/// <param name="pvExports">CreatePctView で返却された値</param>
		/// <returns>true : kentemのpct</returns>
		[OperationContract]
		bool IsLormedorPicture(IntPtr pvExports);

		/// <summary>
		/// pctviewの後片付け
		/// </summary>
		[OperationContract]
		void UnloadDLL();

		/// <summary>
		/// DEKIフォーマット : 新規のPCTでは、 自動的に BDE に登録されるが、 この関数を呼び出すと登録されなくなる
		/// </summary>
		[OperationContract]
		void SetNoBDE();

		/// <summary>
		/// 画像の上に文字を表示する
		/// </summary>
		[OperationContract]
		void SetFillTexts(IntPtr pvExports, int count, IntPtr fillTexts);

		/// <summary>
		/// Has no documentation, unlike the other pctview operations. It returns a window handle as
		/// an IntPtr that belongs to the helper process.
		/// </summary>
		[OperationContract]
		IntPtr GetCurrentWindowHwnd();
	}

	/// <summary>
	/// Client-side counterpart of IPctViewService. Every IntPtr here, pvExports included, is a
	/// handle owned by the helper process, so it is only meaningful when handed back to the same
	/// helper. A typical order is CreatePctView, LoadPctView, the drawing or saving calls, then
	/// FreePctView. UnloadDLL is the final clean-up step.
	/// </summary>
	public interface IPctViewWrapper
	{
		IntPtr CreatePctView();
		
		byte LoadPctView(IntPtr pvExports, string fileName);

		void SetWhiteFillWhiteDraw(bool value);

		/// <summary>
		/// The hDC is created by the caller with CreateCompatibleDC and must be released with
		/// DeleteDC after use. The nLeft, nTop, nRight and nBottom arguments give the drawing area
		/// as edges, not as a width and height. For example, 0, 0, 200, 100 describes a 200 by 100
		/// area.
		/// </summary>
		void DrawPctView(IntPtr pvExports, IntPtr hDC, DrawStyle style, byte Matching, int nLeft, int nTop, int nRight, int nBottom);

		void SaveBitmapFile(IntPtr pvExports, string filename, DrawStyle style, byte Matching, int nLeft, int nTop, int nRight, int nBottom);

		void SaveMetaFile(IntPtr pvExports, string filename, DrawStyle style, byte Matching, int nLeft, int nTop, int nRight, int nBottom);

		void OpenRKSLoadWithStdCall(string caption, string sysDir, string dataDir, ref string fileName, RksOpenMode mode);

		void FreePctView(IntPtr pvExports);

		/// <summary>
		/// Width and height are passed by ref and overwritten with pixel sizes, so the caller has
		/// to supply initialised variables.
		/// </summary>
		void GetSizePctView(IntPtr pvExports, ref int width, ref int height);

		string GetFileNamePctView(IntPtr pvExports);

		bool IsLormedorPicture(IntPtr pvExports);

		void UnloadDLL();

		void SetNoBDE();

		/// <summary>
		/// Takes a typed array, while the service operation takes a count plus an IntPtr. The
		/// wrapper therefore has to turn the array into that pair. For an array of 3 structs, the
		/// service receives count 3.
		/// </summary>
		void SetFillTexts(IntPtr pvExports, PctViewFillTextStruct[] structs);
	}
}
