/*
 * Declares the shell32 entry points, shell COM interfaces and flag values used to walk shell
 * folders, and adds helpers that read and build item ID lists directly in COM task memory. An item
 * ID list is a run of entries, each starting with its own 16-bit length, ended by a zero length.
 * GetPIDLSize measures that run, and the copy, join and split helpers allocate the length plus two
 * bytes and write the terminator themselves. Each list those helpers return belongs to the caller
 * and is released with DisposePIDL, or with DestroyPIDLList for a split list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Valsano.Win32 {

	#region Shell32DLL
	/// <summary>
	/// shell32.dll の宣言と、アイテム ID リスト（PIDL）の操作
	/// </summary>
	public static class Shell32DLL {
		private const string DLL = "shell32.dll";

		#region 列挙型
		/// <summary>
		/// IShellFolder::EnumObjects で列挙する項目
		/// </summary>
		[Flags]
		public enum SHCONTF : uint {
			FOLDERS = 0x0020,
			INCLUDEHIDDEN = 0x0080,
		}

		/// <summary>
		/// シェルアイテムの属性
		/// </summary>
		[Flags]
		public enum SFGAOF : uint {
			STREAM = 0x00400000,
			FILESYSANCESTOR = 0x10000000,
			FOLDER = 0x20000000,
			FILESYSTEM = 0x40000000,
			HASSUBFOLDER = 0x80000000,
		}

		/// <summary>
		/// IShellFolder::GetDisplayNameOf の名前の種類
		/// </summary>
		[Flags]
		public enum SHGNO : uint {
			NORMAL = 0x0000,
			INFOLDER = 0x0001,
		}

		/// <summary>
		/// 特殊フォルダの ID
		/// </summary>
		public enum CSIDL : int {
			DESKTOP = 0x0000,
		}

		/// <summary>
		/// SHGetFileInfo の取得内容
		/// </summary>
		[Flags]
		public enum SHGFI : uint {
			/// <summary>
			/// LARGEICON is zero and adds no bit, so a large icon is requested simply by leaving
			/// SMALLICON clear.
			/// </summary>
			LARGEICON = 0x000000000,
			SMALLICON = 0x000000001,
			OPENICON = 0x000000002,
			PIDL = 0x000000008,
			USEFILEATTRIBUTES = 0x000000010,
			ATTRIBUTES = 0x000000800,
			SYSICONINDEX = 0x000004000,
		}
		#endregion

		#region 構造体
		/// <summary>
		/// SHGetFileInfo の結果（ネイティブの SHFILEINFOW）
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct SHFILEINFO {
			public IntPtr hIcon;
			public int iIcon;
			public uint dwAttributes;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public string szTypeName;
		}
		#endregion

		#region インターフェイス
		/// <summary>
		/// IShellFolder のインターフェイス ID（ref で渡すため readonly にしない）
		/// </summary>
		public static Guid IID_IShellFolder = new Guid("000214E6-0000-0000-C000-000000000046");

		/// <summary>
		/// シェルのフォルダ。メソッドの並びは vtable の順。戻り値は HRESULT
		/// </summary>
		[ComImport, Guid("000214E6-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IShellFolder {
			/// <summary>
			/// PreserveSig stops the interop layer from turning a failing HRESULT into an
			/// exception, so callers must test the returned int themselves, for example with
			/// ComHelper.Failed.
			/// </summary>
			[PreserveSig]
			int ParseDisplayName(IntPtr hwnd, IntPtr pbc, [MarshalAs(UnmanagedType.LPWStr)] string pszDisplayName,
				ref uint pchEaten, ref IntPtr ppidl, ref uint pdwAttributes);
			[PreserveSig]
			int EnumObjects(IntPtr hwnd, SHCONTF grfFlags, ref IEnumIDList ppenumIDList);
			[PreserveSig]
			int BindToObject(IntPtr pidl, IntPtr pbc, ref Guid riid, ref IShellFolder ppv);
			[PreserveSig]
			int BindToStorage(IntPtr pidl, IntPtr pbc, ref Guid riid, out IntPtr ppv);
			/// <summary>
			/// 2 つの ID を比べる。戻り値の下位 16 ビットが比較結果（0 で同じ）
			/// </summary>
			[PreserveSig]
			int CompareIDs(int lParam, IntPtr pidl1, IntPtr pidl2);
			[PreserveSig]
			int CreateViewObject(IntPtr hwndOwner, ref Guid riid, out IntPtr ppv);
			[PreserveSig]
			int GetAttributesOf(uint cidl, ref IntPtr apidl, ref SFGAOF rgfInOut);
			[PreserveSig]
			int GetUIObjectOf(IntPtr hwndOwner, uint cidl, ref IntPtr apidl, ref Guid riid, IntPtr rgfReserved, out IntPtr ppv);
			/// <summary>
			/// 表示名を STRRET（lpName が指すバッファ）に返す
			/// </summary>
			[PreserveSig]
			int GetDisplayNameOf(IntPtr pidl, SHGNO uFlags, IntPtr lpName);
			[PreserveSig]
			int SetNameOf(IntPtr hwnd, IntPtr pidl, [MarshalAs(UnmanagedType.LPWStr)] string pszName, SHGNO uFlags, out IntPtr ppidlOut);
		}

		/// <summary>
		/// アイテム ID の列挙。Next は S_OK(0) で 1 件以上、S_FALSE(1) で終わり
		/// </summary>
		[ComImport, Guid("000214F2-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IEnumIDList {
			/// <summary>
			/// These results are declared as uint, so a failure code shows up as a large positive
			/// value, and a sign test such as ComHelper.Succeeded needs a cast to int first.
			/// </summary>
			[PreserveSig]
			uint Next(uint celt, ref IntPtr rgelt, ref int pceltFetched);
			[PreserveSig]
			uint Skip(uint celt);
			[PreserveSig]
			uint Reset();
			[PreserveSig]
			uint Clone(out IEnumIDList ppenum);
		}
		#endregion

		#region API
		/// <summary>
		/// Receives the desktop folder, the root of the shell namespace, through the ref argument;
		/// the int result is an HRESULT.
		/// </summary>
		[DllImport(DLL)]
		public static extern int SHGetDesktopFolder(ref IShellFolder ppshf);

		/// <summary>
		/// Writes an absolute ID list for the requested folder into ppidl, and CSIDL.DESKTOP gives
		/// the root.
		/// </summary>
		[DllImport(DLL)]
		public static extern int SHGetSpecialFolderLocation(IntPtr hwndOwner, CSIDL nFolder, ref IntPtr ppidl);

		/// <summary>
		/// ID リストのファイルシステム上のパス。パスを持たない項目では false
		/// </summary>
		[DllImport(DLL, CharSet = CharSet.Unicode, EntryPoint = "SHGetPathFromIDListW")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SHGetPathFromIDList(IntPtr pidl, StringBuilder pszPath);

		/// <summary>
		/// This is the path-based overload; with SHGFI.USEFILEATTRIBUTES the path need not exist,
		/// and dwFileAttributes is used in its place.
		/// </summary>
		[DllImport(DLL, CharSet = CharSet.Unicode, EntryPoint = "SHGetFileInfoW")]
		public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, SHGFI uFlags);

		/// <summary>
		/// SHGFI.PIDL 付きで ID リストを渡す版
		/// </summary>
		[DllImport(DLL, CharSet = CharSet.Unicode, EntryPoint = "SHGetFileInfoW")]
		private static extern IntPtr SHGetFileInfo(IntPtr pidl, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, SHGFI uFlags);
		#endregion

		#region PIDL の操作
		/// <summary>
		/// ID リストの長さ（終端の 2 バイトを含まない）
		/// </summary>
		private static int GetPIDLSize(IntPtr pidl) {
			int size = 0;
			if (pidl == IntPtr.Zero) {
				return 0;
			}
			// 各 SHITEMID の先頭 2 バイトがその大きさ。0 が終端
			int cb;
			// The ushort cast reads lengths above 32767 as positive. Example: entries of 20 and 14
			// bytes give size 20 then 34, and the zero read at offset 34 ends the loop, so 34 is
			// returned.
			while ((cb = (ushort)Marshal.ReadInt16(pidl, size)) != 0) {
				size += cb;
			}
			return size;
		}

		/// <summary>
		/// ID リストを解放する（CoTaskMem で確保されたもの）
		/// </summary>
		public static void DisposePIDL(IntPtr pidl) {
			// A zero pointer is skipped, so a list that was never set can be passed without a
			// check.
			if (pidl != IntPtr.Zero) {
				Marshal.FreeCoTaskMem(pidl);
			}
		}

		/// <summary>
		/// ID リストの先頭 length バイトを終端付きで複製する
		/// </summary>
		private static IntPtr CopyPIDL(IntPtr pidl, int length) {
			// The two extra bytes hold the zero terminator, which is written at offset length.
			IntPtr copy = Marshal.AllocCoTaskMem(length + 2);
			// The bytes go through a managed array because Marshal.Copy only copies between
			// managed and unmanaged memory.
			byte[] bytes = new byte[length];
			Marshal.Copy(pidl, bytes, 0, length);
			Marshal.Copy(bytes, 0, copy, length);
			Marshal.WriteInt16(copy, length, 0);
			return copy;
		}

		/// <summary>
		/// ID リストを複製する。不要になったら DisposePIDL で解放する
		/// </summary>
		public static IntPtr CopyPIDL(IntPtr pidl) {
			if (pidl == IntPtr.Zero) {
				return IntPtr.Zero;
			}
			// Only the measured entries are copied; the source terminator is left out, and the
			// private overload writes a new one.
			return CopyPIDL(pidl, GetPIDLSize(pidl));
		}

		/// <summary>
		/// 親の絶対 ID リストに子の相対 ID リストをつないだ新しい ID リストを作る
		/// </summary>
		public static IntPtr ConcatPIDLs(IntPtr pidl1, IntPtr pidl2) {
			// The parent's terminator is dropped, and the child's entries start right after the
			// parent's cb1 bytes. Example: 34 and 14 bytes give a 50-byte block with the zero at
			// offset 48.
			int cb1 = GetPIDLSize(pidl1);
			int cb2 = GetPIDLSize(pidl2);
			IntPtr result = Marshal.AllocCoTaskMem(cb1 + cb2 + 2);
			byte[] bytes = new byte[cb1 + cb2];
			// These guards skip copying from a zero pointer or an empty list, so either side may
			// be empty and the result is then a copy of the other.
			if (cb1 > 0) {
				Marshal.Copy(pidl1, bytes, 0, cb1);
			}
			if (cb2 > 0) {
				Marshal.Copy(pidl2, bytes, cb1, cb2);
			}
			Marshal.Copy(bytes, 0, result, cb1 + cb2);
			Marshal.WriteInt16(result, cb1 + cb2, 0);
			return result;
		}

		/// <summary>
		/// 絶対 ID リストの上位から順に、各階層までの ID リストを作る。
		/// 最後の要素は pidl 全体の複製。DestroyPIDLList で解放する
		/// </summary>
		public static List<IntPtr> CreatePIDList(IntPtr pidl) {
			List<IntPtr> list = new List<IntPtr>();
			// A zero pointer gives an empty list, which DestroyPIDLList also accepts.
			if (pidl == IntPtr.Zero) {
				return list;
			}
			int size = 0;
			int cb;
			// Each pass grows the prefix by one entry and copies it, so entries of 20, 14 and 16
			// bytes give lists of 20, 34 and 50 bytes, from the top level down to the full item.
			while ((cb = (ushort)Marshal.ReadInt16(pidl, size)) != 0) {
				size += cb;
				list.Add(CopyPIDL(pidl, size));
			}
			return list;
		}

		/// <summary>
		/// CreatePIDList で作ったリストの ID リストをすべて解放する
		/// </summary>
		public static void DestroyPIDLList(List<IntPtr> list) {
			foreach (IntPtr pidl in list) {
				DisposePIDL(pidl);
			}
			// Clearing after freeing keeps the same list from handing out or freeing the released
			// pointers again.
			list.Clear();
		}
		#endregion

		#region 属性・アイコン
		/// <summary>
		/// 絶対 ID リストの項目の属性
		/// </summary>
		private static SFGAOF GetAttributes(IntPtr pidl) {
			SHFILEINFO shfi = new SHFILEINFO();
			// On a zero return the attributes are reported as none, so IsFileSystemFolder gives
			// false and IsSpecialFolder gives true.
			if (SHGetFileInfo(pidl, 0, ref shfi, (uint)Marshal.SizeOf(shfi), SHGFI.PIDL | SHGFI.ATTRIBUTES) == IntPtr.Zero) {
				return 0;
			}
			return (SFGAOF)shfi.dwAttributes;
		}

		/// <summary>
		/// ファイルシステム上の場所か、それを含む場所（マイコンピュータなど）かどうか
		/// </summary>
		public static bool IsFileSystemFolder(IntPtr pidl) {
			// Either bit is enough, because FILESYSANCESTOR marks containers that hold file-system
			// items without being one.
			return (GetAttributes(pidl) & (SFGAOF.FILESYSTEM | SFGAOF.FILESYSANCESTOR)) != 0;
		}

		/// <summary>
		/// ファイルシステム上のパスを持たない特殊フォルダ（コントロールパネルなど）かどうか
		/// </summary>
		public static bool IsSpecialFolder(IntPtr pidl) {
			return (GetAttributes(pidl) & SFGAOF.FILESYSTEM) == 0;
		}

		/// <summary>
		/// フォルダとして開ける圧縮ファイル（zip など）かどうか。親フォルダと相対 ID で調べる
		/// </summary>
		public static bool IsArchiveFile(IShellFolder parent, IntPtr pidl) {
			// attr is both input and output: the requested bits go in and only those that hold
			// come back, so both bits are asked for in one call.
			SFGAOF attr = SFGAOF.FOLDER | SFGAOF.STREAM;
			// pidl goes by ref as a one-element array of relative IDs, and any nonzero HRESULT,
			// including S_FALSE, counts as not an archive.
			if (parent.GetAttributesOf(1, ref pidl, ref attr) != 0) {
				return false;
			}
			// ストリームでもあるフォルダは圧縮ファイル
			return (attr & (SFGAOF.FOLDER | SFGAOF.STREAM)) == (SFGAOF.FOLDER | SFGAOF.STREAM);
		}

		/// <summary>
		/// システムイメージリスト中のアイコンの番号
		/// </summary>
		/// <param name="pidl">絶対 ID リスト</param>
		/// <param name="bLargeIcon">大きいアイコンなら true</param>
		/// <param name="bSelected">開いた状態（選択中）のアイコンなら true</param>
		public static int GetShellImage(IntPtr pidl, bool bLargeIcon, bool bSelected) {
			SHFILEINFO shfi = new SHFILEINFO();
			// SYSICONINDEX asks for the index into the system image list in iIcon rather than an
			// icon handle.
			SHGFI flags = SHGFI.PIDL | SHGFI.SYSICONINDEX | (bLargeIcon ? SHGFI.LARGEICON : SHGFI.SMALLICON);
			if (bSelected) {
				flags |= SHGFI.OPENICON;
			}
			// shfi starts zeroed, so iIcon stays 0 if the call fills nothing.
			SHGetFileInfo(pidl, 0, ref shfi, (uint)Marshal.SizeOf(shfi), flags);
			return shfi.iIcon;
		}
		#endregion
	}
	#endregion
}
