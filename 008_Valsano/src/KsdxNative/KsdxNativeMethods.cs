/*
 * Declares the native decryption entry points; the static constructor, which runs before their
 * first call, makes sure the DLL is in the process, using an already loaded module if found, else
 * loading it from the common-files bin path, and shows an error box then throws if both fail.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using Valsano.Utils;
using Valsano.Win32;

namespace KsdxNative {	
	class KsdxNativeMethods {
		private const string DLLFilename = "KSDXUtils.dll";
		private static IntPtr HandleSystemDLL = IntPtr.Zero;
		static KsdxNativeMethods() {
			HandleSystemDLL = IntPtr.Zero;
			string commonFilesBinPath = "";
			HandleSystemDLL = Kernel32DLL.GetModuleHandle(DLLFilename);
			if (HandleSystemDLL == IntPtr.Zero) {
				commonFilesBinPath = LormedorEnvironmentWrapper.GetCommonFilesBinPath();
				// The path is joined without a separator, so GetCommonFilesBinPath must end with
				// one.
				HandleSystemDLL = Kernel32DLL.LoadLibrary(commonFilesBinPath +DLLFilename);
			}
			if (HandleSystemDLL == IntPtr.Zero) {
				MessageBoxEx.Show(commonFilesBinPath+DLLFilename + "のロードに失敗しました", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				throw new Exception(commonFilesBinPath + DLLFilename + "のロードに失敗しました");
			}
		}	
		
		[DllImport(DLLFilename, CharSet = CharSet.Ansi)]
		public static extern int DecryptKSDXFile(
			System.Text.StringBuilder SourceFileName,
			System.Text.StringBuilder DestFileName	
			);

		[DllImport(DLLFilename, CharSet = CharSet.Ansi)]
		public static extern int DecryptCKDFile(
			System.Text.StringBuilder SourceFileName,
			System.Text.StringBuilder DestFileName	
			);
	}
} // namespace KsdxNative
