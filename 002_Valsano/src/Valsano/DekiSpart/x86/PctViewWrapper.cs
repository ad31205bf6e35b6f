/*
 * Public client for the picture view service, reached over a local named pipe. The constructor
 * retries until the client is open. Each method then forwards to the service and casts the shared
 * drawing enums to the service reference's enum types by number. Handles from `CreatePctView` stay
 * opaque here and are only passed back to the same service. Before the load dialog opens, the
 * window reported by the service is moved to the top of the Z order.
 */
namespace Valsano.DekiSpart.x86
{
    using System;
    using System.ComponentModel.Composition;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Threading;
    using Valsano.DekiSpart.Drawing;
    using Valsano.Win32;

    /// <summary>
    /// クラス PctViewWrapperの定義
    /// </summary>
    public class PctViewWrapper : IPctViewWrapper
    {
        /// <summary>
        ///  ウィンドウ移動用のFlag
        /// </summary>
        private readonly IntPtr insertAfterWindow = new IntPtr(0);

        /// <summary>
        /// DrawPictureで使用
        /// FillStyle -> White  
        /// LineStyle -> Black
        /// </summary>
        private const int DrawStyleWhiteBlack = 1;

        /// <summary>
        /// DrawPictureで使用
        /// FillStyle -> LoadColor  
        /// LineStyle -> LoadColor
        /// </summary>
        private const int DrawStyleLoadColor = 2;

        /// <summary>
        /// PctView サービスのクライアント
        /// </summary>
        private global::PctView.PctViewClient pctViewClient;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public PctViewWrapper()
        {
            // `count` and `result` drive the same 50-attempt, 100 ms retry as the other pipe
            // clients.
            int count = 0;
            bool result = false;
            // At most 50 tries, about 5 seconds of sleeping in total, before a `TimeoutException`.
            while (count < 50)
            {
                try
                {
                    EndpointAddress address = new EndpointAddress("net.pipe://localhost/Lormedor/x86Service/PctView");
                    NetNamedPipeBinding binding = new NetNamedPipeBinding();
                    // Calls never time out and message size limits are lifted, so large replies
                    // are accepted.
                    binding.ReceiveTimeout = TimeSpan.MaxValue;
                    binding.SendTimeout = TimeSpan.MaxValue;
                    binding.MaxBufferSize = int.MaxValue;
                    binding.MaxBufferPoolSize = int.MaxValue;
                    binding.MaxReceivedMessageSize = int.MaxValue;

                    this.pctViewClient = new global::PctView.PctViewClient(binding, address);
                    this.pctViewClient.Open();
                    // Only the Opened state counts as success; exceptions fall into the empty
                    // handler below and trigger another try.
                    if (this.pctViewClient.State == CommunicationState.Opened)
                    {
                        result = true;
                        break;
                    }
                }
                catch
                {
                }

                count++;
                Thread.Sleep(100);
            }

            // Thrown only after every attempt failed.
            if (result == false)
                throw new System.TimeoutException();
        }

        public IntPtr CreatePctView()
        {
            // The handle is created by the service; it is meant only for passing back to this
            // client's other calls.
            return this.pctViewClient.CreatePctView();
        }

        public byte LoadPctView(IntPtr pvExports, string fileName)
        {
            // The byte result comes from the service's native load.
            return this.pctViewClient.LoadPctView(pvExports, fileName);
        }

        public void SetWhiteFillWhiteDraw(bool value)
        {
            this.pctViewClient.SetWhiteFillWhiteDraw(value);
        }

        public void DrawPctView(IntPtr pvExports, IntPtr hDC, DrawStyle style, byte Matching, int nLeft, int nTop, int nRight, int nBottom)
        {
            // The enum-to-enum cast goes by underlying number, so `DrawStyle` and the service
            // reference's `DrawStyle` must number their members the same way.
            this.pctViewClient.DrawPctView(pvExports, hDC, (PctViewServiceReference.DrawStyle)style, Matching, nLeft, nTop, nRight, nBottom);
            return;
        }

        public void SaveBitmapFile(IntPtr pvExports, string filename, DrawStyle style, byte Matching, int nLeft, int nTop, int nRight, int nBottom)
        {
            // On the service side this call goes through `PctViewChannel` with the style as an
            // int.
            this.pctViewClient.SaveBitmapFile(pvExports, filename, (PctViewServiceReference.DrawStyle)style, Matching, nLeft, nTop, nRight, nBottom);
            return;
        }

        public void SaveMetaFile(IntPtr pvExports, string filename, DrawStyle style, byte Matching, int nLeft, int nTop, int nRight, int nBottom)
        {
            // Same numeric enum cast as `DrawPctView`.
            this.pctViewClient.SaveMetaFile(pvExports, filename, (PctViewServiceReference.DrawStyle)style, Matching, nLeft, nTop, nRight, nBottom);
            return;
        }

        public void OpenRKSLoadWithStdCall(string caption, string sysDir, string dataDir, ref string fileName, RksOpenMode mode)
        {
            // Starts as `IntPtr.Zero` so the window move below is skipped if the service reports
            // no window.
            IntPtr hwnd = IntPtr.Zero;
            hwnd = this.pctViewClient.GetCurrentWindowHwnd();
            // A non-zero handle is passed to `SetWindowPos` with `insertAfterWindow`, which is 0
            // (`HWND_TOP`), raising that window to the top of the Z order before the dialog opens.
            if (hwnd != IntPtr.Zero)
            {
                // SWP_NOSIZE | SWP_NOMOVE
                User32DLL.SetWindowPos(hwnd, this.insertAfterWindow, 0, 0, 0, 0, 3u);
            }
            // `fileName` comes back from the service through the ref parameter; the mode is cast
            // to the service's enum by number.
            this.pctViewClient.OpenRKSLoadWithStdCall(caption, sysDir, dataDir, ref fileName, (PctViewServiceReference.RksOpenMode)mode);
            return;
        }

        public void FreePctView(IntPtr pvExports)
        {
            // Releases a handle from `CreatePctView` on the service side.
            this.pctViewClient.FreePctView(pvExports);
            return;
        }

        public void GetSizePctView(IntPtr pvExports, ref int width, ref int height)
        {
            // Width and height are filled in from the service reply.
            this.pctViewClient.GetSizePctView(pvExports, ref width, ref height);
            return;
        }

        public string GetFileNamePctView(IntPtr pvExports)
        {
            return this.pctViewClient.GetFileNamePctView(pvExports);
        }

        public bool IsLormedorPicture(IntPtr pvExports)
        {
            return this.pctViewClient.IsLormedorPicture(pvExports);
        }

        public void UnloadDLL()
        {
            // The service only performs the native unload when it reports the library as loaded.
            this.pctViewClient.UnloadDLL();
            return;
        }

        public void SetNoBDE()
        {
            this.pctViewClient.SetNoBDE();
            return;
        }


        public void SetFillTexts(IntPtr pvExports, PctViewFillTextStruct[] structs)
        {
            // The array goes over as its length plus the address of element 0. A null `structs`
            // throws at `structs.Length` before the service is called.
            this.pctViewClient.SetFillTexts(pvExports, structs.Length, Marshal.UnsafeAddrOfPinnedArrayElement(structs, 0));
            return;
        }
    }
}
