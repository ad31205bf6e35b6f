/*
 * Wraps the WinForms clipboard calls in retry loops, because the clipboard can be held by another
 * process and the calls then throw ExternalException. Each wrapper sleeps between tries, and every
 * wrapper except SetImage pumps messages with Application.DoEvents so the UI keeps responding
 * while it waits. When the retries run out the failure is swallowed: reads return null or false,
 * and writes simply stop. ClearByWin32API goes through the raw open, empty and close calls
 * instead, and reports success as a bool.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;
using System.Drawing;
using Valsano.Win32;

namespace Valsano.Controls
{
    /// <summary>
    /// クリップボードをアクセスのラッパークラス
    /// </summary>
    public static class ClipboardEx
    {

        #region ========== クリップボードから取得するメソッド等 ==========


        /// <summary>
        /// クリップボードからデータを取得します。
        /// </summary>
        /// <returns>取得した<see cref="IDataObject"/>。</returns>
        /// <exception>
        /// クリップボードからの取得中に例外が発生した場合は、何度かリトライを行い、
        /// それでも取得ができない場合は<see langword="null"/>を返します。
        /// </exception>
        public static IDataObject GetDataObject()
        {
            // Stays null if all 100 attempts throw, which is about ten seconds of sleeping;
            // callers have to handle a null result.
            IDataObject ido = null;

            int count = 100;
            while (count > 0)
            {
                try
                {
                    ido = Clipboard.GetDataObject();
                }
                catch (ExternalException)
                {
                    // クリップボードがほかでロックされている場合は、
                    // 100ミリ秒置きで100回までリトライを実行
                    Thread.Sleep(100);
                    Application.DoEvents();

                    count--;
                    continue;
                }

                // This line is reached only after a successful read, so the loop ends on the first
                // success.
                break;
            }

            return ido;
        }
        #endregion

        #region ========== クリップボードへのコピーに関するメソッド等 ==========

        /// <summary>
        /// クリップボードにデータを置きます。
        /// </summary>
        /// <param name="data">クリップボードに置く<see cref="IDataObject"/>。</param>
        public static void SetDataObject(object data)
        {
            // If every one of the 100 attempts throws, the method returns without any sign that
            // the data was not placed.
            int count = 100;
            while (count > 0)
            {
                try
                {
                    Clipboard.SetDataObject(data);
                }
                catch (ExternalException)
                {
                    // クリップボードがほかでロックされている場合は、
                    // 100ミリ秒置きで100回までリトライを実行
                    Thread.Sleep(100);
                    Application.DoEvents();

                    count--;
                    continue;
                }

                break;
            }

            // コピー以降クリップボードにアクセスできなくなることがあるので
            // 適当にアクセスしてみる…
            GetDataObject();
        }
        #endregion

        public static void Clear()
        {
            bool b = false;
            // 10000 ms divided by the 100 ms slice gives 100 attempts, and the success flag is
            // dropped.
            Clear(1000 * 10, out b);
        }

        private static void Clear(int timout, out bool isSucceeded)
        {
            isSucceeded = false;

            int timeSlice;
            {
                timeSlice = 100;
                // 10秒間はトライする
                int num = timout > 0 ? (timout / timeSlice) : 1;

                for(int i=1;i<=num;i++)
                {
                    try
                    {
                        Clipboard.Clear();

                        isSucceeded = true;
                    }
                    catch (ExternalException)
                    {
                        // クリップボードがほかでロックされている場合は、
                        // ミリ秒置きで回までリトライを実行(10秒間)
                        Thread.Sleep(timeSlice);
                        Application.DoEvents();
                        continue;
                    }

                    break;
                }
            }
        }

        public static void SetImage(Image img)
        {
            // Counts up to 10 tries, about one second at most. This loop does not call DoEvents,
            // so the UI is blocked while it waits.
            int count = 0;

            while (count < 10)
            {
                try
                {
                    count++;
                    Clipboard.SetImage(img);
                }
                catch (ExternalException)
                {
                    System.Threading.Thread.Sleep(100);
                    continue;
                }
                break;
            }
        }

        public static bool ContainsText()
        {
            bool b = false;

            int count = 100;
            while (count > 0)
            {
                try
                {
                    b = Clipboard.ContainsText();
                }
                catch (ExternalException)
                {
                    // クリップボードがほかでロックされている場合は、
                    // 100ミリ秒置きで100回までリトライを実行
                    System.Threading.Thread.Sleep(100);
                    Application.DoEvents();

                    count--;
                    continue;
                }

                break;
            }

            // Returns false both when there is no text and when every attempt failed, so the two
            // cases cannot be told apart.
            return b;
        }

        /// <summary>
        /// Win32API使ってクリップボードをクリアします。
        /// 失敗したら返却
        /// </summary>
        public static bool ClearByWin32API()
        {
            //クリップボードをOpen
            if(!User32DLL.OpenClipboard(IntPtr.Zero))
            {
                return false;
            }

            //クリップボードを空にする
            if (!User32DLL.EmptyClipboard())
            {
                // The clipboard is closed even when emptying fails, so it is not left open for
                // other programs.
                User32DLL.CloseClipboard();
                return false;
            }

            //クリップボードをClose
            if (User32DLL.CloseClipboard() == 0)
            {
                return false;
            }

            return true;
        }
    }
}
