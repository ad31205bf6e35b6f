/*
 * Static helpers for the running Windows Forms or WPF application: locating and loading assemblies
 * along with their icons and text resources, extending the process PATH, launching external
 * programs, disabling and restoring windows, and querying printers, OS version, bitness and the
 * machine GUID. ExecuteApplicationAndWait minimizes the application's windows, pumps messages
 * until the child process exits and then restores them, with ExecuteApplicationWaiting true while
 * it polls. SetDisableForms and SetDisableTopLevelForms return a table of prior Enabled states
 * that RestorDisableForms applies back, and DisableTaskWindows returns handles to pass to
 * EnableTaskWindows. The Win32 enumeration callbacks work through the static fields taskWindows,
 * nowProcessId and nowHandle, which their callers set up first.
 */
using System;
using System.IO;
using System.Reflection;
using Valsano.Win32;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Drawing.Printing;
using System.Collections.Generic;

namespace Valsano.Utils
{
	public class SystemEnvironmentUtility
	{
		/// <summary>
		/// DisableEnumProc fills this list while DisableTaskWindows enumerates; at other times it
		/// holds whatever list DisableTaskWindows put back.
		/// </summary>
		private static List<IntPtr> taskWindows = new List<IntPtr>();

		/// <summary>
		/// 指定したデータファイルのフルパス名を返します
		/// </summary>
		/// <param name="assembly">汎用プログラムのインスタンス</param>
		/// <returns>指定したデータファイルのフルパス名</returns>
		public static string GetAssemblyPathName(Assembly assembly)
		{
			string codeBase = assembly.CodeBase;
			if (codeBase.Substring(0, 8) == "file:///")
			{
				codeBase = codeBase.Substring(8, codeBase.Length - 8);
			}
			return codeBase;
		}

		/// <summary>
		/// 指定したパスを環境変数に追加します。
		/// </summary>
		/// <param name="path">追加するパス</param>
		public static void AddEnvironmentPath(string path)
		{
			if (string.IsNullOrEmpty(path))
				throw new Exception("AddEnvironmentPath の引数pathに何も設定されていません。");

			// Only the current process's PATH is read and changed, so the change reaches this
			// process and the programs it starts afterwards, not the user or machine setting.
			string currentPath = Environment.GetEnvironmentVariable("path",
				EnvironmentVariableTarget.Process);

			if (string.IsNullOrEmpty(currentPath))
				throw new Exception("AddEnvironmentPath で環境パスが取得できませんでした。");

			PathString psOk = new PathString(path);
			psOk.FileString();
			path = (string)psOk;

			// 既に環境変数のpathに指定したパスが含まれていないか調べる
			string[] setPath = new string[0];
			setPath = currentPath.Split(';');
			// Each PATH entry is compared, ignoring case, against the path as PathString returns
			// it, and the method returns early on a match so nothing is added twice; for example,
			// PATH "C:\a;C:\b" plus a new "C:\c" becomes "C:\a;C:\b;C:\c".
			foreach (string xPath in setPath)
			{
                if (StringUtility.CompareNoCase(xPath, path) == 0)
					return;
			}
			currentPath += ";";
			currentPath += path;

			Environment.SetEnvironmentVariable("path", currentPath, EnvironmentVariableTarget.Process);
		}

		/// <summary>
		/// 指定したデータファイルに対応する ICON オブジェクトを抽出して返します
		/// </summary>
		/// <param name="assembly">汎用プログラムのインスタンス</param>
		/// <returns>指定したデータ　ファイルに対応するシステム アイコンの ICON オブジェクト</returns>
		public static Icon GetAssemblyIcon(Assembly assembly)
		{
			Icon appli_icon = null;
			Module module = null;
			IntPtr hInst = IntPtr.Zero;

			if (assembly != null)
			{
				// The first module's instance handle is used; with no assembly the handle stays
				// zero, and LoadIconA is then asked for the IDI_APPLICATION icon with a zero
				// handle, which Win32 treats as a request for a predefined system icon.
				module = assembly.GetModules()[0];
				if (module != null)
				{
					hInst = Marshal.GetHINSTANCE(module);
				}
			}

			IntPtr pIcon = User32DLL.LoadIconA(hInst, (IntPtr)User32DLL.IDI_APPLICATION);

			if (pIcon != System.IntPtr.Zero)
			{
				appli_icon = Icon.FromHandle(pIcon);
				User32DLL.DestroyIcon(pIcon);
			}

			return appli_icon;
		}

		/// <summary>
		/// 指定されたキーに対応するリソースの文字列( テキストファイル )を返します。
		/// </summary>
		/// <param name="asm">アセンブリ情報</param>
		/// <param name="resourceName">キー( Filename )</param>
		/// <returns>キーに対応する文字列( テキストファイル )を返します。対応する文字列がない場合 null を返します。</returns>
		public static string GetAssemblyResourceText(Assembly asm, string resourceName)
		{
			string[] resourceNames = asm.GetManifestResourceNames();

			for (int i = 0; i < resourceNames.Length; i++)
			{
				// Resource names are matched ignoring case, and the first match is read whole as
				// text; null means that no name matched.
				if (string.Compare(resourceName, resourceNames[i],
					StringComparison.OrdinalIgnoreCase) == 0)
				{
					using (StreamReader sr = new StreamReader(
						asm.GetManifestResourceStream(resourceNames[i])))
						if (sr != null)
							return sr.ReadToEnd();
				}
			}
			return null;
		}

		/// <summary>
		/// 指定のアセンブリを返す( 物理ファイルにロードされていなければロードする )
		/// </summary>
		/// <param name="dllName">DLLファイル名( パス付でも可 )</param>
		/// <returns>アセンブリを返す</returns>
		public static Assembly GetAssembly(string dllName)
		{
			PathString ps = new PathString(dllName);
			// Names are compared upper-cased, so an already loaded assembly whose simple name
			// equals this name is reused, and only otherwise is the file loaded with LoadFrom.
			string name = ps.GetFileName(false).ToUpper();

			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (asm.GetName().Name.ToUpper() == name)
				{
					return asm;
				}
			}
			return Assembly.LoadFrom(dllName);
		}

		/// <summary>
		/// 指定したアプリケーションを実行する
		/// </summary>
		/// <param name="fileName">ファイル名</param>
		/// <param name="WaitFor">終了を待つか？</param>
		/// <returns>Process結果(WaitForがFalseのとき利用可能) 失敗したときはNULL</returns>
		public static Process ExecuteApplication(string fileName, bool WaitFor)
		{
			return ExecuteApplication(fileName, "", WaitFor);
		}

		/// <summary>
		/// 指定したアプリケーションを実行する
		/// </summary>
		/// <param name="fileName">ファイル名</param>
		/// <param name="arguments">実行時の引数</param>
		/// <param name="WaitFor">終了を待つか？</param>
		/// <returns>Process結果(WaitForがFalseのとき利用可能) 失敗したときはNULL</returns>
		public static Process ExecuteApplication(string fileName, string arguments, bool WaitFor)
		{
			Process psEdit = new Process();

			psEdit.StartInfo.FileName = fileName;
			psEdit.StartInfo.ErrorDialog = true;
			// Arguments are set only when they are non-empty; ErrorDialog asks for an error dialog
			// to be shown when the process cannot be started.
			if (string.IsNullOrEmpty(arguments) == false)
			{
				psEdit.StartInfo.Arguments = arguments;
			}
			return ExecuteApplication(psEdit, WaitFor);
		}

		/// <summary>
        /// 指定したアプリケーションを実行する
		/// </summary>
		/// <param name="pro">実行するプロセス</param>
		/// <param name="WaitFor">終了を待つか？</param>
		/// <returns>Process結果(WaitForがFalseのとき利用可能) 失敗したときはNULL</returns>
        public static Process ExecuteApplication(Process pro, bool WaitFor)
		{
			// With WaitFor true the call blocks until the process exits and always returns null;
			// otherwise it returns the started process, or null when starting failed.
			if (WaitFor)
				ExecuteApplicationAndWait(pro);
			else
				return ExecuteApplicationNoWaiting(pro);
			return null;
		}

        public static bool ExecuteApplicationWaiting
        {
            // True only while ExecuteApplicationAndWait is polling a started process.
            get;
            private set;
        }

		/// <summary>
		/// 指定したアプリケーションを実行し、終了を待つ
		/// </summary>
		/// <param name="psEdit">実行するプロセス</param>
		private static void ExecuteApplicationAndWait(Process psEdit)
		{
			Dictionary<Form, FormWindowState> formList = new Dictionary<Form, FormWindowState>();
			// Top-level, non-MDI forms are minimized with their window state remembered, and so is
			// the WPF main window when one exists, so that the finally block can restore each one.
			foreach (Form f in Application.OpenForms)
            {
                if (f.IsMdiChild == false && f.TopLevel == true)
                {
                    formList.Add(f, f.WindowState);
                    f.WindowState = FormWindowState.Minimized;
                }
            }
            System.Windows.WindowState wState = System.Windows.WindowState.Normal;
            if (System.Windows.Application.Current != null && System.Windows.Application.Current.MainWindow != null)
            {
                wState = System.Windows.Application.Current.MainWindow.WindowState;
                System.Windows.Application.Current.MainWindow.WindowState = System.Windows.WindowState.Minimized;
            }

            try
            {
                psEdit.Start();

                ExecuteApplicationWaiting = true;

                // Polls every 100 ms and calls DoEvents, so the application's message loop keeps
                // running while the UI thread waits.
                while (psEdit.HasExited == false)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(100);
                }

            }
            catch (Exception ex)
            {
                // A failure to start or to wait is shown in a message box rather than thrown.
                MessageBoxEx.Show(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // The process object is disposed here, which is why this path returns nothing to
                // the caller.
                psEdit.Close();
                psEdit.Dispose();
                psEdit = null;

                ExecuteApplicationWaiting = false;

                foreach (Form f in formList.Keys)
                {
                    f.WindowState = formList[f];
                }

                if (System.Windows.Application.Current != null && System.Windows.Application.Current.MainWindow != null)
                {
                    System.Windows.Application.Current.MainWindow.WindowState = wState;
                }
            }
        }

        /// <summary>
        /// 指定したアプリケーションを実行する（終了を待たない）
        /// </summary>
        /// <param name="psEdit">実行するプロセス</param>
        /// <returns>実行したプロセス 失敗したときはNULL</returns>
        private static Process ExecuteApplicationNoWaiting(Process psEdit)
        {
            try
            {
                psEdit.Start();
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // On failure the process is disposed and the local is set to null, so the caller
                // receives null.
                if (psEdit != null)
                {
                    psEdit.Close();
                    psEdit.Dispose();
                    psEdit = null;
                }
            }
            return psEdit;
        }

		/// <summary>
		/// カレントプロセスをフォアグラウンドにする
		/// </summary>
		public static void SetForegroundProsess()
		{
			Process psEdit = Process.GetCurrentProcess();
			SetForegroundProsess(psEdit);
		}

		/// <summary>
		/// プロセスをフォアグラウンドにする
		/// </summary>
		public static void SetForegroundProsess(Process hProcess)
		{
			// Shows and activates the process's main window; a process without one has a zero
			// MainWindowHandle.
			User32DLL.ShowWindow(hProcess.MainWindowHandle, (int)User32DLL.SW.SW_SHOW);
			User32DLL.SetForegroundWindow(hProcess.MainWindowHandle);
		}

		/// <summary>
		/// アプリケーションの一時停止
		/// </summary>
		public static Hashtable SetDisableForms()
		{
			return SetDisableForms(false);
		}

		/// <summary>
		/// アプリケーションの一時停止
		/// </summary>
		public static Hashtable SetDisableForms(bool noMDI)
		{
			Hashtable ht = new Hashtable();
			foreach (Form fm in Application.OpenForms)
			{
				// With noMDI true, MDI children are skipped; each affected form's previous Enabled
				// value is stored with the form as its key.
				if (!noMDI || !fm.IsMdiChild)
				{
					ht.Add(fm, fm.Enabled);
					fm.Enabled = false;
				}
			}
			return ht;
		}

		/// <summary>
		/// アプリケーションの一時停止
		/// </summary>
		public static Hashtable SetDisableTopLevelForms()
		{
			Hashtable ht = new Hashtable();
			foreach (Form fm in Application.OpenForms)
			{
				// Only top-level forms are disabled, which leaves MDI children and other child
				// forms as they are.
				if (fm.TopLevel)
				{
					ht.Add(fm, fm.Enabled);
					fm.Enabled = false;
				}
			}
			return ht;
		}

		/// <summary>
		/// アプリケーションの再開
		/// </summary>
		public static void RestorDisableForms(Hashtable backEnableds)
		{
			foreach (Form fm in Application.OpenForms)
			{
				// Only forms that are still open and present in the table are restored, each to
				// the Enabled value it had before.
				if (backEnableds.Contains(fm))
				{
					fm.Enabled = (bool)backEnableds[fm];
				}
			}
		}

		/// <summary>
		/// 現在のスレッドのウィンドウ群を無効にする
		/// </summary>
		/// <returns>無効にしたウィンドウのハンドルのリスト</returns>
		public static IntPtr[] DisableTaskWindows()
		{
            // The callback reaches the list only through the static field, so a fresh list is
            // swapped in for this enumeration and the previous list is put back afterwards.
            List<IntPtr> backup = taskWindows;

            taskWindows = new List<IntPtr>();
            try
            {
                User32DLL.EnumThreadWindows(Kernel32DLL.GetCurrentThreadId(),
                    new User32DLL.EnumThreadDelegate(DisableEnumProc), IntPtr.Zero);
            }
            catch
            {
                // If the enumeration throws, the windows already disabled are enabled again.
                EnableTaskWindows(taskWindows.ToArray());
            }

			IntPtr[] res = (IntPtr[])taskWindows.ToArray();
			taskWindows = backup;

			return res;
		}

		/// <summary>
		/// ウィンドウリストを比較し、IsWindowEnabled()がTrueのものを無効にしていく
		/// 後処理がいるのでちょと凝った処理を行っています！
		/// </summary>
		/// <param name="hWnd"></param>
		/// <param name="lParam"></param>
		/// <returns></returns>
		private static bool DisableEnumProc(IntPtr hWnd, IntPtr lParam)
		{
			// Only windows that are enabled at this moment are recorded, so EnableTaskWindows
			// later re-enables exactly those and leaves windows that were already disabled alone.
			if (User32DLL.IsWindowEnabled(hWnd) == true)
			{
				//判定がTrueのもののハンドルをタスク用配列に設定する
				taskWindows.Add(hWnd);
				// 判定がTrueのもののウインドウを無効にしていく。
				User32DLL.EnableWindow(hWnd, false);
			}
			// 0以外を返せば、探索実施（判定がfalseでもすべてのウインドウを探索）
			return true;
		}

		/// <summary>
		/// アプリケーションのウィンドウ群を無効を解除する
		/// </summary>
		/// <param name="windows">無効を解除するウィンドウのハンドルのリスト</param>
		public static void EnableTaskWindows(IntPtr[] windows)
		{
			// Windows are re-enabled in the reverse of the order in which they were disabled.
			for (int i = windows.Length - 1; i >= 0; i--)
			{
				User32DLL.EnableWindow(windows[i], true);
			}
		}

		/// <summary>
		/// プリンターがインストールされているか判定する
		/// </summary>
		/// <returns>インストールされているか</returns>
		public static bool IsPrinterInstalled()
		{
			return PrinterSettings.InstalledPrinters.Count > 0;
		}
		/// <summary>
		/// プリンターの既定値が正しいか判定する
		/// </summary>
		/// <returns>正しいか</returns>
		public static bool IsValidDefaultPrinter()
		{
			// Checks whether the printer settings a new PrintDocument picks up for the default
			// printer are valid; the document is disposed afterwards.
			using (PrintDocument prnDoc = new PrintDocument())
			{
				return prnDoc.DefaultPageSettings.PrinterSettings.IsValid;
			}
		}

		/// <summary>
		/// 現在動作しているOSはWindows XP か
		/// </summary>
		/// <returns>判定結果</returns>
		public static bool IsWinXP()
		{
			OperatingSystem os = System.Environment.OSVersion;
			// Windows XP reports version 5.1 on the NT platform.
			if (os.Platform == PlatformID.Win32NT &&
				os.Version.Major == 5 &&
				os.Version.Minor == 1)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 現在動作しているOSはWindows Vista 以上か
		/// </summary>
		/// <returns>判定結果</returns>
		public static bool IsWinVistaorLater()
		{
			OperatingSystem os = System.Environment.OSVersion;
			// Any NT version with a major number of 6 or higher counts, for example 6.0, 6.1 or
			// 10.0.
			if (os.Platform == PlatformID.Win32NT &&
				os.Version.Major >= 6)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 現在動作しているOSはWindows 8 以上か
		/// </summary>
		/// <returns>判定結果</returns>
		public static bool IsWin8orLater()
		{
			OperatingSystem os = System.Environment.OSVersion;
			if (os.Platform != PlatformID.Win32NT)
			{
				return false;
			}

			// Versions 6.2 and above count, so 6.1 gives false while 6.2 or 10.0 gives true.
			if ((os.Version.Major == 6 && os.Version.Minor >= 2)
				|| os.Version.Major > 6)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 起動しているアプリケーションが32BitアプリかをポインターのByte数で判定します
		/// </summary>
		public static bool Is32BitApplication
		{
			// A pointer is 4 bytes in a 32-bit process and 8 bytes in a 64-bit one.
			get { return IntPtr.Size == 4; }
		}

		/// <summary>
		/// Windowsのレジストリから、この端末のマシンの固有値GUIDを取得する
		/// </summary>
		/// <returns></returns>
		public static string GetMachineGuid()
		{
			// 32bit
			string x86 = "";
			// The X86 view is tried first and the X64 view only when it yields nothing; blank or
			// whitespace-only values count as absent, and an empty string is returned when both
			// views fail.
			RegistryKeyEx rk86 = RegistryEx.LocalMachine.OpenSubKey(
				@"SOFTWARE\Microsoft\Cryptography", false, RegistryKeyEx.Mode.X86);
			if (rk86 != null)
			{
				string guidValue = rk86.GetValue("MachineGuid", "").ToString();
				if (!string.IsNullOrWhiteSpace(guidValue))
				{
					x86 = guidValue;
				}
			}
			if (!string.IsNullOrEmpty(x86))
			{
				return x86;
			}

			// 64bit
			string x64 = "";
			RegistryKeyEx rk64 = RegistryEx.LocalMachine.OpenSubKey(
				@"SOFTWARE\Microsoft\Cryptography", false, RegistryKeyEx.Mode.X64);
			if (rk64 != null)
			{
				string guidValue = rk64.GetValue("MachineGuid", "").ToString();
				if (!string.IsNullOrWhiteSpace(guidValue))
				{
					x64 = guidValue;
				}
			}
			return x64;
		}

		/// <summary>
		/// GCを実行する（メモリの解放処理が自動的に実行されます）
		/// </summary>
		/// <remarks>
		/// 直接的に使用しない方がいい メモリ解放処理の動作に任せて、ゆっくり考えよう
		/// </remarks>
		public static void ForceClearGC()
		{
			// The second collection reclaims objects whose finalizers ran during
			// WaitForPendingFinalizers.
			GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
			GC.WaitForPendingFinalizers();
			GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
		}

        static int nowProcessId;
        static IntPtr nowHandle;
        /// <summary>
        /// 現在実行中のプロセスのメインウィンドウハンドルを取得
        /// </summary>
        /// <returns>メインフォームハンドル</returns>
        public static IntPtr GetCurrentWindowHwnd()
        {
            // These are reset before each enumeration, so a search that finds nothing returns
            // IntPtr.Zero rather than an older handle.
            nowProcessId = 0;
            nowHandle = IntPtr.Zero;

            //現在のプロセスを取得する  
            Process p = Process.GetCurrentProcess();
            //現在のプロセスのプロセスIDを格納する変数
            nowProcessId = p.Id;

            //すべてのウィンドウを列挙する  
            User32DLL.EnumWindows(new User32DLL.EnumWindowsDelegate(GetWinHandleEnumWindowsProc), System.IntPtr.Zero);

            // 引数(この場合はウィンドウのハンドル)を返す。
            return nowHandle;
        }
        /// <summary>
        /// 上記で起動された、ウィンドウ列挙メソッド
        /// </summary>
        /// <param name="hwnd">列挙中のウィンドウのハンドル</param>
        /// <param name="lParam">不要</param>
        /// <returns>列挙を続ける場合、True</returns>
        private static bool GetWinHandleEnumWindowsProc(IntPtr hwnd, IntPtr lParam)
        {
            //ウィンドウを作成したプロセスのIDを取得する  
            int processId = 0;
            // Compares the owning process of each top-level window with the current process; the
            // first match is stored and returning false stops the enumeration, so the result is
            // the first matching window in enumeration order, not necessarily the main form.
            User32DLL.GetWindowThreadProcessId(hwnd, out processId);
            //プロセスIDを比較し、同じであれば目的のウィンドウ  
            if (nowProcessId == processId)
            {
                //目的のウィンドウのハンドルを格納する。  
                nowHandle = hwnd;
                //ウィンドウ列挙を中断する。  
                return false;
            }
            // Returning true continues the enumeration to the next window.
            return true;
        }
	}
}
