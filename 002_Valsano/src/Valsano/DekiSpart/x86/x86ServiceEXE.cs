/*
 * Starts the KsDekiSpartx86Service helper process when none is running, keeps a named-pipe
 * ProcessOwnerClient channel to it in a static field, and registers the calling process as an
 * owner through that channel. It also decides whether the current process has to go through the
 * helper: a 64-bit process always does, and a 32-bit one depends on whether it is Excel and on the
 * installed Excel version. x86Wrapper uses IsBDEWrapperMode for its drawing choice.
 */
using System;
using System.ServiceModel;
using System.Threading;

using Valsano.Utils;
using Valsano.Utils.Office;
using System.Diagnostics;
using ProcessOwner;

namespace Valsano.DekiSpart.x86
{
    /// <summary>
    /// x86Service EXE／コール
    /// </summary>
    public static class x86ServiceEXE
    {
        /// <summary>
        /// EXEファイル名
        /// </summary>
        public const string SERVICE_APP_NAME = "KsDekiSpartx86Service";

        /// <summary>
        /// x86Service
        /// </summary>
        private static ProcessOwnerClient iChannel = null;

        /// <summary>
        /// KsDekiSpartx86Service.exe を起動させる
        /// </summary>
        public static void ExecuteKsDekiSpartx86Service()
        {
            Process currntProcess = Process.GetCurrentProcess();

            //起動中の "KsDekiSpartx86Service"プロセスを探す
            Process[] processes = Process.GetProcessesByName(SERVICE_APP_NAME);

            //起動していなければ"KsDekiSpartx86Service.exe"を起動
            if (processes.Length == 0)
            {
                string id = currntProcess.Id.ToString();
                string executeFileName = KsEnvironment.GetLormedorPath() + SERVICE_APP_NAME + ".exe";
                Process process = SystemEnvironmentUtility.ExecuteApplication(executeFileName, false);
                if (process == null)
                {
                    throw new Exception(SERVICE_APP_NAME + " の起動に失敗しました。");
                }
                // Gives the new process time to start before the connect loop; the loop's retries
                // still cover an endpoint that opens later.
                process.WaitForInputIdle();
            }

            //x86Service用のチャンネルにオーナープロセスを追加
            if (iChannel != null && iChannel.State != CommunicationState.Opened)
            {
                // A channel from an earlier call that is no longer Opened cannot be reused, so it
                // is aborted and dropped and a new one is built below; an Opened channel is kept
                // and only the owner registration runs again.
                iChannel.Abort();
                iChannel = null;
            }
            if (iChannel == null)
            {
                int iCount = 0;
                bool bOpened = false;

                // Up to 50 tries, 100 ms apart, roughly 5 seconds in all, with any exception from
                // Open swallowed so the next try runs.
                while (iCount < 50)
                {
                    try
                    {
                        EndpointAddress addr =
                        new EndpointAddress("net.pipe://localhost/Lormedor/x86Service");

                        NetNamedPipeBinding binding = new NetNamedPipeBinding();
                        binding.ReceiveTimeout = TimeSpan.MaxValue;
                        binding.SendTimeout = TimeSpan.MaxValue;
                        binding.MaxBufferSize = int.MaxValue;
                        binding.MaxBufferPoolSize = int.MaxValue;
                        binding.MaxReceivedMessageSize = int.MaxValue;

                        iChannel = new ProcessOwnerClient(binding, addr);
                        iChannel.Open();

                        if (iChannel.State == CommunicationState.Opened)
                        {
                            bOpened = true;
                            break;
                        }
                    }
                    catch
                    {
                        //ここが結構重要。ブロックが無いと例外の制御が不能！
                    }
                    iCount++;
                    Thread.Sleep(100);
                }

                if (!bOpened)
                {
                    // The last client built may exist without being Opened; aborting it and
                    // clearing the field lets the next call start from scratch.
                    if (iChannel != null)
                    {
                        iChannel.Abort();
                        iChannel = null;
                    }
                    throw new TimeoutException();
                }
            }
            // Runs on every call, also when the service was already running and the channel was
            // reused, so each calling process registers itself.
            iChannel.AddOwnerProcess(currntProcess.Id);
        }

        /// <summary>
        /// x86Service経由が必要か判定する
        /// </summary>
        public static bool Needx86Service(bool useExcel)
        {
            if (!SystemEnvironmentUtility.Is32BitApplication)
            {
                return true;
            }

            OfficeVersion.VER version = OfficeVersion.GetApplicationVersion(OfficeVersion.APP.APP_EXCEL);
            bool isExcel = (Process.GetCurrentProcess().ProcessName.ToUpper() == "EXCEL");
            // The name is upper-cased before comparing, so a process named excel or Excel takes
            // this branch and useExcel is ignored.
            if (isExcel)
            {
                return OfficeVersion.IsOver2013(version);
            }
            else
            {
                // Example: a 32-bit host other than Excel with useExcel false gets false whatever
                // Office is installed; with useExcel true it gets true if the installed Excel is
                // 64-bit or passes IsOver2013.
                return useExcel && (OfficeVersion.Is64BitApplication(version) || OfficeVersion.IsOver2013(version));
            }
        }

        public static bool IsBDEWrapperMode()
        {
            // With useExcel false the result is true only for a 64-bit process, or for Excel when
            // IsOver2013 holds.
            return Needx86Service(false);   // EXCEL以外はfalseでOK
        }
    }
}
