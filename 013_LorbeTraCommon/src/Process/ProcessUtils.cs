using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace LorbeTra.Common.Process
{
	public class ProcessUtils
	{
		#region ProcessWait

		public enum ProcessWait : int
		{
			/// <summary>
			/// 待機せず起動した後直ぐ返す
			/// </summary>
			None = 0,

			/// <summary>
			/// プロセスの終了を待機する
			/// </summary>
			WaitForExit = 1,

			/// <summary>
			/// プロセスの終了を待機しながらメッセージポンプを回す
			/// </summary>
			/// <remarks>
			/// 起動が新規起動の場合など、ウインドハンドルを作成する場合は処理しないと応答なしになります
			/// </remarks>
			DoEvents = 2
		}
		#endregion

		#region 外部プロセス起動

		/// <summary>
		/// 指定されたプロセスを実行する
		/// </summary>
		/// <param name="fileName">
		/// プロセスのファイル名
		/// </param>
		/// <param name="errormessage">エラーメッセージの出力バッファ</param>
		/// <param name="args">
		/// プロセスに渡す引数文字列
		/// 複数ある場合は自動でスペースで繋げて渡される
		/// </param>
		/// <returns>終了コード</returns>
		public static int Execute( string fileName, out string errormessage, params string[] args )
		{
			try
			{
				errormessage	= null;
				// The existence check runs before starting the process, so a missing file gives 2
				// without calling Process.Start.
				if ( !File.Exists( fileName ) )
				{
					errormessage	= "以下のファイルが見つかりません。処理を中断します。" + Environment.NewLine + fileName;
					return 2; // ファイル無しエラーの終了コード返す
				}

				// プロセスの終了まで待機して終了コード取得する
				return Execute( fileName, ProcessWait.WaitForExit, args );
			}
			catch( Exception e )
			{
				errormessage	= e.Message;
				// -1 also covers the 1223 cancel being returned as a normal value, since that path
				// returns 1223 and does not throw.
				return -1;
			}
		}

		/// <summary>
		/// 指定されたプロセスを実行する
		/// </summary>
		/// <param name="fileName">
		/// プロセスのファイル名
		/// </param>
		/// <param name="processWait">
		/// 待機種別
		/// </param>
		/// <param name="args">
		/// プロセスに渡す引数文字列
		/// 複数ある場合は自動でスペースで繋げて渡される
		/// </param>
		/// <returns>終了コード</returns>
		public static int Execute( string fileName, ProcessWait processWait, params string[] args )
		{
			return Execute( fileName, ProcessWindowStyle.Normal, processWait, args );
		}

		/// <summary>
		/// 指定されたプロセスを実行する
		/// </summary>
		/// <param name="fileName">
		/// プロセスのファイル名
		/// </param>
		/// <param name="windowStyle">
		/// ウィンドウスタイル
		/// </param>
		/// <param name="processWait">
		/// 待機種別
		/// </param>
		/// <param name="args">
		/// プロセスに渡す引数文字列
		/// 複数ある場合は自動でスペースで繋げて渡される
		/// </param>
		/// <returns>終了コード</returns>
		public static int Execute( string fileName, ProcessWindowStyle windowStyle, ProcessWait processWait, params string[] args )
		{
			// Joining with a quote-space-quote and wrapping the result gives one quoted argument
			// each: "a" "b". A single argument is passed unquoted, so any spaces in it split it.
			string argLine	= string.Join( @""" """, args );
			if ( args.Length > 1 )
			{
				argLine	= @"""" + argLine + @"""";
			}
			// プロセスの起動情報
			using ( var process	= new System.Diagnostics.Process() )
			{
				// With UseShellExecute true, CreateNoWindow is ignored and WindowStyle applies.
				process.StartInfo	= new ProcessStartInfo
				{
					FileName				= fileName,
					Arguments				= argLine,
					UseShellExecute			= true,
					RedirectStandardOutput	= false,
					RedirectStandardInput	= false,
					CreateNoWindow			= true,
					WindowStyle				= windowStyle
				};

				try
				{
					// プロセス起動
					process.Start();
					switch( processWait )
					{
						case ProcessWait.None:
							// Returns 0 without waiting, so 0 here means the process started, not
							// that it succeeded.
							return 0;

						case ProcessWait.WaitForExit:
							// プロセスの終了まで待機して終了コード取得する
							process.WaitForExit();
							return process.ExitCode;

						case ProcessWait.DoEvents:
							// Polls every 10 ms and pumps messages, so the caller's UI keeps
							// running and can re-enter handlers while it waits.
							while( !process.HasExited )
							{
								// プロセスが無くなるまで待機しながらメッセージポンプ回す
								// ウインドウハンドル作成するプロセスを呼び出すとき動かないと応答なしになるので・・・
								Thread.Sleep( 10 );
								Application.DoEvents();
							}
							// プロセスの終了まで待機して終了コード取得する
							return process.ExitCode;

						default:
							// An undefined enum value is still passed to Start first, so the
							// process runs before this throws.
							throw new ArgumentOutOfRangeException( "processWait" );
					}
				}
				catch( System.ComponentModel.Win32Exception e )
				{
					// 管理者権限が必要なようにすると１２２３エラー出ます
					if( e.NativeErrorCode == 1223 )
					{	// キャンセルされた時はキャンセルを伝える
						// 1223 is returned like an exit code, so callers cannot tell a cancelled
						// elevation from a process that exited with 1223.
						return e.NativeErrorCode;
					}
					// Rethrowing with "throw e" resets the stack trace to this line.
					throw e; // 知らないエラーは投げる
				}
			}
		}
		#endregion
	}
}
