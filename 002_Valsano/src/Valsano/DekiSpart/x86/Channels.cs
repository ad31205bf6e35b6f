/*
 * Adapter classes implement the program's wrapper interfaces by forwarding to static native
 * classes. Managed strings become StringBuilder arguments. File names coming back are read from
 * fixed-size buffers and copied into strings, and byte or int results become bool or enum values.
 * Native handles, such as a PDF handle or pvExports, come from one call, are passed to the others,
 * and are finally given to ClosePDF or FreePctView. KsUtilsOfficeExcelChannel is the only class
 * that keeps state; PctViewChannel also renders into bitmap files and pins arrays for native
 * calls.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using Valsano.Win32;
using Valsano.Utils;
using Valsano.Drawing;
using Valsano.Utils.Office.Excel.Preview;
using Valsano.DekiSpart.Drawing;
using Native;
using ServiceClients;

namespace Valsano.DekiSpart.x86
{
	[Serializable]
	internal class KsFileUtilsChannel : IFileCipher
	{
		public KsFileUtilsChannel()
		{
		}

		/// <summary>
		/// Passes both paths straight through and returns the native result. A null path reaches
		/// the DLL as an empty string, because new StringBuilder(null) creates an empty builder.
		/// </summary>
		public bool EncodeFile(string orgFileName, string encFileName)
		{
			return KsFileUtilsNative.EncodeFile(new StringBuilder(orgFileName), new StringBuilder(encFileName));
		}

		public bool DecodeFile(string encFileName, string decFileName)
		{
			return KsFileUtilsNative.DecodeFile(new StringBuilder(encFileName), new StringBuilder(decFileName));
		}
	}

	/// <summary>
	/// The handle from LoadPDF or OpenPDF is the first argument of every other method except
	/// KeycodeCheck, and ClosePDF is the call that receives it at the end.
	/// </summary>
	[Serializable]
	internal class KsPDFlibraryChannel : IKsPDFLibraryWrapper
	{
		public KsPDFlibraryChannel()
		{
		}

		public bool KeycodeCheck()
		{
			return KsPdfLibraryNative.KeycodeCheck();
		}

		public IntPtr LoadPDF(string fileName, string password)
		{
			// As in KsFileUtilsChannel, a null file name or password reaches the DLL as an empty
			// string.
			return KsPdfLibraryNative.LoadPDF(new StringBuilder(fileName), new StringBuilder(password));
		}

		public IntPtr OpenPDF(string fileName, string password)
		{
			return KsPdfLibraryNative.OpenPDF(new StringBuilder(fileName), new StringBuilder(password));
		}

		public bool IsValidPDF(IntPtr pdfHandle)
		{
			return KsPdfLibraryNative.IsValidPDF(pdfHandle);
		}

		public void MergePDF(IntPtr pdfHandle, string fileName, string password)
		{
			KsPdfLibraryNative.MergePDF(pdfHandle, new StringBuilder(fileName), new StringBuilder(password));
		}

		public void SavePDF(IntPtr pdfHandle, string fileName)
		{
			KsPdfLibraryNative.SavePDF(pdfHandle, new StringBuilder(fileName));
		}

		public void ClosePDF(IntPtr pdfHandle)
		{
			KsPdfLibraryNative.ClosePDF(pdfHandle);
		}

		public bool SaveToImage(IntPtr pdfHandle, string fileName, int page)
		{
			return KsPdfLibraryNative.SaveToImage(pdfHandle, new StringBuilder(fileName), page);
		}

		public int GetPDFPageCount(IntPtr pdfHandle)
		{
			return KsPdfLibraryNative.GetPDFPageCount(pdfHandle);
		}

		public bool ExistsThumbnail(IntPtr pdfHandle)
		{
			return KsPdfLibraryNative.ExistsThumbnail(pdfHandle);
		}

		public bool ExistsBookmark(IntPtr pdfHandle)
		{
			return KsPdfLibraryNative.ExistsBookmark(pdfHandle);
		}

		public bool IsOpenActionDefault(IntPtr pdfHandle)
		{
			return KsPdfLibraryNative.IsOpenActionDefault(pdfHandle);
		}

		public bool IsA4Portrait(IntPtr pdfHandle, int page)
		{
			return KsPdfLibraryNative.IsA4Portrait(pdfHandle, page);
		}
	}

	[Serializable]
	internal class KsUtilsOfficeExcelChannel : IKsUtilsOfficeExcelWrapper
	{
		/// <summary>
		/// The only state in the class. It is null until CreateCatcheManager runs and null again
		/// after DisposeCatcheManager, and the other methods check it, so calls outside that window
		/// do nothing.
		/// </summary>
		private KsPreviewCacheManager cacheManager;

		public KsUtilsOfficeExcelChannel()
		{
		}

		public bool CreateCatcheManager(string directoryname)
		{
			cacheManager = new KsPreviewCacheManager(directoryname);
			// Always true when reached, because new never yields null; a failure shows up as an
			// exception from the constructor instead.
			return cacheManager != null;
		}

		public void DisposeCatcheManager()
		{
			if (cacheManager != null)
			{
				cacheManager.Dispose();
				// Cleared after Dispose so that repeated calls and later method calls see no
				// manager rather than a disposed one.
				cacheManager = null;
			}
		}

		public void SaveCatche()
		{
			if (cacheManager != null)
			{
				cacheManager.Save();
			}
		}

		public void RemoveCache(string filename)
		{
			if (cacheManager != null)
			{
				cacheManager.RemoveCache(filename);
			}
		}

		public string GetPreviewFileName(string filename)
		{
			if (cacheManager != null)
			{
				return cacheManager.GetPreviewFileName(filename);
			}
			// With no manager this returns an empty string rather than null.
			return "";
		}
	}

	[Serializable]
	internal class PctLoadChannel : IPctLoader
	{
		public PctLoadChannel()
		{
		}

		public bool OpenPctLoad(string dstPath, string param, ref string fileName)
		{
			// An empty dstPath is sent as a null pointer. A null dstPath does not equal "", so it
			// goes out as an empty builder instead.
			StringBuilder dp = dstPath == "" ? null : new StringBuilder(dstPath);
			StringBuilder fileNameBuff = new StringBuilder(260);
			// The native call writes a file name into the 260-character buffer, which is copied to
			// fileName whatever the outcome. The byte result then becomes the return value: 0
			// gives false, any other value true.
			byte state = PctLoadNative.OpenPctLoad(dp, new StringBuilder(param), fileNameBuff);
			fileName = fileNameBuff.ToString();
			return Convert.ToBoolean(state);
		}
	}

	[Serializable]
	internal class PctViewChannel : IPctViewWrapper
	{
		public PctViewChannel()
		{
		}

		public IntPtr CreatePctView()
		{
			// The returned pointer is the pvExports handle that the other methods take and that
			// FreePctView receives at the end.
			return PctViewNative.CreatePctView();
		}

		public byte LoadPctView(IntPtr pvExports, string fileName)
		{
			return PctViewNative.LoadPctView(pvExports, new StringBuilder(fileName));
		}

		public void SetWhiteFillWhiteDraw(bool value)
		{
			PctViewNative.SetWhiteFillWhiteDraw(value);
		}

		public void DrawPctView(IntPtr pvExports, IntPtr hDC, DrawStyle style, byte Matching, int nLeft, int nTop, int nRight, int nBottom)
		{
			PctViewNative.DrawPctView(pvExports, hDC, style, Matching, nLeft, nTop, nRight, nBottom);
		}

		public void SaveBitmapFile(IntPtr pvExports, string filename, DrawStyle style, byte Matching, int nLeft, int nTop, int nRight, int nBottom)
		{
			RenderToBitmapFile(pvExports, filename, (int)style, Matching, nLeft, nTop, nRight, nBottom);
		}

		/// <summary>
		/// Draws into an off-screen bitmap sized from the rectangle and saves it to filename, with
		/// the drawing moved to the origin. For nLeft 10, nTop 20, nRight 110 and nBottom 70 it
		/// makes a 100 by 50 bitmap and draws into 0,0,100,50. A zero or negative width or height
		/// makes the Bitmap constructor throw before any native call.
		/// </summary>
		internal static void RenderToBitmapFile(IntPtr pvExports, string filename, int style, byte Matching, int nLeft, int nTop, int nRight, int nBottom)
		{
			int width = nRight - nLeft;
			int height = nBottom - nTop;
			System.Drawing.Bitmap imgBmp = new System.Drawing.Bitmap(width, height);
			System.Drawing.Graphics gr = System.Drawing.Graphics.FromImage(imgBmp);
			IntPtr bmpDC = gr.GetHdc();
			PctViewNative.DrawPctView(pvExports, bmpDC, DrawStyle.Color, Convert.ToByte(Matching), 0, 0, width, height);
			// The HDC must be released before the Graphics is disposed and the bitmap is saved;
			// GDI+ only lets the bitmap be used again after ReleaseHdc.
			gr.ReleaseHdc(bmpDC);
			gr.Dispose();
			imgBmp.Save(filename);
			imgBmp.Dispose();
		}

		public void SaveMetaFile(IntPtr pvExports, string filename, DrawStyle style, byte Matching, int nLeft, int nTop, int nRight, int nBottom)
		{
			PctViewNative.SaveMetaFile(pvExports, new StringBuilder(filename), style, Matching, nLeft, nTop, nRight, nBottom);
		}

		public void OpenRKSLoadWithStdCall(string caption, string sysDir, string dataDir, ref string fileName, RksOpenMode mode)
		{
			// Uses the same buffer pattern as OpenPctLoad: 260 characters are reserved for the
			// file name, which is copied out after the call.
			StringBuilder fileBuilder = new StringBuilder(260);
			PctViewNative.OpenRKSLoadWithStdCall(new StringBuilder(caption), new StringBuilder(sysDir), new StringBuilder(dataDir), fileBuilder, mode);
			fileName = fileBuilder.ToString();
		}

		public void FreePctView(IntPtr pvExports)
		{
			PctViewNative.FreePctView(pvExports);
		}

		public void GetSizePctView(IntPtr pvExports, ref int width, ref int height)
		{
			// Both values are passed by reference, so the native side both sees what the caller
			// supplied and can overwrite it.
			PctViewNative.GetSizePctView(pvExports, ref width, ref height);
		}

		public string GetFileNamePctView(IntPtr pvExports)
		{
			// The native call writes the name into a 260-character buffer, which is returned as a
			// string.
			StringBuilder fileNameBuff = new StringBuilder(260);
			PctViewNative.GetFileNamePctView(pvExports, fileNameBuff);
			return fileNameBuff.ToString();
		}

		public bool IsLormedorPicture(IntPtr pvExports)
		{
			return PctViewNative.IsLormedorPicture(pvExports);
		}

		/// <summary>
		/// The native unload is skipped when no module named PctView.dll is loaded in the process.
		/// </summary>
		public void UnloadDLL()
		{
			//	PctView.dllのモジュールハンドラを取得
			if (IsPctViewLoaded())
				PctViewNative.UnloadDLL();
		}

		internal static bool IsPctViewLoaded()
		{
			// Only asks whether the process already has a module with this name; it neither loads
			// it nor keeps the handle.
			IntPtr moduleHandle = Kernel32DLL.GetModuleHandle(@"PctView.dll");
			return (moduleHandle != IntPtr.Zero);
		}

		public void SetNoBDE()
		{
			PctViewNative.SetNoBDE();
		}

		public void SetFillTexts(IntPtr pvExports, PctViewFillTextStruct[] structs)
		{
			// Pinning stops the garbage collector from moving the array while the native side uses
			// it through the address of element 0. The count passed is the array length. Pinned
			// allocation needs PctViewFillTextStruct to be blittable, or GCHandle.Alloc throws
			// ArgumentException. The finally block frees the pin even if the call throws.
			GCHandle pin = GCHandle.Alloc(structs, GCHandleType.Pinned);
			try
			{
				PctViewNative.SetFillTexts(pvExports, structs.Length, System.Runtime.InteropServices.Marshal.UnsafeAddrOfPinnedArrayElement(structs, 0));
			}
			finally
			{
				pin.Free();
			}
		}
	}

	/// <summary>
	/// Forwards each call to PdfPrinterNative, so the first use of this class triggers that class's
	/// DLL load and can throw TypeInitializationException.
	/// </summary>
	[Serializable]
	internal class PDFPrinterChannel : IPDFPrinterWrapper
	{
		public PDFPrinterChannel()
		{
		}

		public void StartPDFPrinter()
		{
			PdfPrinterNative.StartPDFPrinterWithStdCall();
		}

		public void StopPDFPrinter()
		{
			PdfPrinterNative.StopPDFPrinter();
		}

		public void TeachPrinterName(int index, string name)
		{
			PdfPrinterNative.TeachPrinterNameStdCall(index, new StringBuilder(name));
		}

		public int GetPDFMakerIndex(int AKind)
		{
			return PdfPrinterNative.GetPDFMakerIndex(AKind);
		}
	}

	/// <summary>
	/// Each string getter calls the native getter twice, first with null to learn the length and
	/// then with a builder of that capacity. For a length of 12 it allocates a 12-character builder
	/// and returns what the DLL wrote. Each setter wraps the value in a new builder, so null
	/// becomes an empty string. The enum properties cast the int as is, so values outside the enum
	/// pass through unchecked.
	/// </summary>
	[Serializable]
	internal class UserSettingChannel : IUserSettingWrapper
	{
		public UserSettingChannel()
		{
		}

		public string GetProtectID()
		{
			int length = UserSettingNative.GetProtectID(null);
			// A negative length would make the StringBuilder constructor throw
			// ArgumentOutOfRangeException.
			StringBuilder data = new StringBuilder(length);
			UserSettingNative.GetProtectID(data);
			return data.ToString();
		}

		public void SetProtectID(string value)
		{
			StringBuilder data = new StringBuilder(value);
			UserSettingNative.SetProtectID(data);
		}

		public string GetSupportID()
		{
			int length = UserSettingNative.GetSupportID(null);
			StringBuilder data = new StringBuilder(length);
			UserSettingNative.GetSupportID(data);
			return data.ToString();
		}

		public void SetSupportID(string value)
		{
			StringBuilder data = new StringBuilder(value);
			UserSettingNative.SetSupportID(data);
		}

		public HTTPProxySetType HttpProxyType
		{
			get
			{
				return (HTTPProxySetType)UserSettingNative.GetHttpProxyType();
			}
			set
			{
				// Convert.ToInt32 gives the enum's numeric value, which is what the native setter
				// stores.
				UserSettingNative.SetHttpProxyType(Convert.ToInt32(value));
			}
		}

		public string HttpProxyHost
		{
			get
			{
				int length = UserSettingNative.GetHttpProxyHost(null);
				StringBuilder data = new StringBuilder(length);
				UserSettingNative.GetHttpProxyHost(data);
				return data.ToString();
			}
			set
			{
				StringBuilder data = new StringBuilder(value);
				UserSettingNative.SetHttpProxyHost(data);
			}
		}

		public int HttpProxyPort
		{
			get
			{
				return UserSettingNative.GetHttpProxyPort();
			}
			set
			{
				UserSettingNative.SetHttpProxyPort(value);
			}
		}

		public string HttpProxyUsername
		{
			get
			{
				int length = UserSettingNative.GetHttpProxyUsername(null);
				StringBuilder data = new StringBuilder(length);
				UserSettingNative.GetHttpProxyUsername(data);
				return data.ToString();
			}
			set
			{
				StringBuilder data = new StringBuilder(value);
				UserSettingNative.SetHttpProxyUsername(data);
			}
		}

		public string HttpProxyPassword
		{
			get
			{
				int length = UserSettingNative.GetHttpProxyPassword(null);
				StringBuilder data = new StringBuilder(length);
				UserSettingNative.GetHttpProxyPassword(data);
				return data.ToString();
			}
			set
			{
				StringBuilder data = new StringBuilder(value);
				UserSettingNative.SetHttpProxyPassword(data);
			}
		}

		public bool FtpUsed
		{
			get
			{
				return UserSettingNative.GetFtpUsed();
			}
			set
			{
				UserSettingNative.SetFtpUsed(value);
			}
		}

		public bool FtpProxyUsed
		{
			get
			{
				return UserSettingNative.GetFtpProxyUsed();
			}
			set
			{
				UserSettingNative.SetFtpProxyUsed(value);
			}
		}

		public FTPProxySetType FtpProxyType
		{
			get
			{
				return (FTPProxySetType)UserSettingNative.GetFtpProxyType();
			}
			set
			{
				UserSettingNative.SetFtpProxyType(Convert.ToInt32(value));
			}
		}

		public string FtpProxyHost
		{
			get
			{
				int length = UserSettingNative.GetFtpProxyHost(null);
				StringBuilder data = new StringBuilder(length);
				UserSettingNative.GetFtpProxyHost(data);
				return data.ToString();
			}
			set
			{
				StringBuilder data = new StringBuilder(value);
				UserSettingNative.SetFtpProxyHost(data);
			}
		}

		public int FtpProxyPort
		{
			get
			{
				return UserSettingNative.GetFtpProxyPort();
			}
			set
			{
				UserSettingNative.SetFtpProxyPort(value);
			}
		}

		public string FtpProxyUsername
		{
			get
			{
				int length = UserSettingNative.GetFtpProxyUsername(null);
				StringBuilder data = new StringBuilder(length);
				UserSettingNative.GetFtpProxyUsername(data);
				return data.ToString();
			}
			set
			{
				StringBuilder data = new StringBuilder(value);
				UserSettingNative.SetFtpProxyUsername(data);
			}
		}

		public string FtpProxyPassword
		{
			get
			{
				int length = UserSettingNative.GetFtpProxyPassword(null);
				StringBuilder data = new StringBuilder(length);
				UserSettingNative.GetFtpProxyPassword(data);
				return data.ToString();
			}
			set
			{
				StringBuilder data = new StringBuilder(value);
				UserSettingNative.SetFtpProxyPassword(data);
			}
		}

		public int GetValidFTPProxyType(bool useproxy, string host, int port, string username, string password)
		{
			// Checks the values passed in, not the properties above; null strings reach the DLL as
			// empty strings.
			return UserSettingNative.GetValidFTPProxyType(useproxy, new StringBuilder(host), port, new StringBuilder(username), new StringBuilder(password));
		}

		public bool IsValidHTTPProxy(bool useproxy, string host, int port, string username, string password)
		{
			return UserSettingNative.IsValidHTTPProxy(useproxy, new StringBuilder(host), port, new StringBuilder(username), new StringBuilder(password));
		}

		public void ReleaseProxy()
		{
			UserSettingNative.ReleaseProxy();
		}
	}
}
