/*
 * Tracks the client processes that own this helper and tells the message loop when they have all
 * gone. x86Service collects process IDs from concurrent service calls under one lock.
 * OwnerProcessContext polls AllOwnersExited on a Windows Forms timer and ends the message loop
 * once it returns true.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;
using System.Windows.Forms;
using ProcessOwner;

namespace KsDekiSpartx86Service
{
    /// <summary>
    /// オーナープロセスの登録（x86ServiceEXE が呼ぶ Ix86Service のサーバー側）
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class x86Service : Ix86Service
    {
        /// <summary>
        /// Maps each registered process ID to its Process. The lock on this dictionary also guards
        /// m_Registered.
        /// </summary>
        private readonly Dictionary<int, Process> m_Owners = new Dictionary<int, Process>();
        private bool m_Registered = false;

        /// <summary>
        /// オーナープロセスを追加する（同じプロセスの再登録は一つにまとめる）
        /// </summary>
        public void AddOwnerProcess(int processID)
        {
            lock (m_Owners)
            {
                // This is set before the lookup, so a call whose process has already ended still
                // counts as a registration.
                m_Registered = true;
                if (m_Owners.ContainsKey(processID))
                {
                    return;
                }
                try
                {
                    // GetProcessById throws ArgumentException when no process has that ID, and
                    // then the ID is not stored.
                    m_Owners.Add(processID, Process.GetProcessById(processID));
                }
                catch (ArgumentException)
                {
                    // 既に終了しているプロセス
                }
            }
        }

        /// <summary>
        /// 一度でもオーナーが登録され、そのすべてが終了したか
        /// </summary>
        public bool AllOwnersExited
        {
            get
            {
                lock (m_Owners)
                {
                    if (!m_Registered)
                    {
                        // Before the first registration the helper must keep running, or it would
                        // exit at startup before any client has called.
                        return false;
                    }
                    foreach (Process p in m_Owners.Values)
                    {
                        if (!p.HasExited)
                        {
                            return false;
                        }
                    }
                    // This also returns true when registrations happened but every given process
                    // had already ended, which leaves the dictionary empty.
                    return true;
                }
            }
        }
    }

    /// <summary>
    /// オーナープロセスがすべて終了したらメッセージループを終える
    /// </summary>
    internal class OwnerProcessContext : ApplicationContext
    {
        private readonly x86Service m_Owner;
        private readonly Timer m_Timer = new Timer();

        public OwnerProcessContext(x86Service owner)
        {
            m_Owner = owner;
            // Polling once a second means the loop ends up to about a second after the last owner
            // exits.
            m_Timer.Interval = 1000;
            m_Timer.Tick += (sender, e) =>
            {
                if (m_Owner.AllOwnersExited)
                {
                    m_Timer.Stop();
                    // Ending the message loop lets Application.Run return in Main, which then
                    // closes the service hosts.
                    ExitThread();
                }
            };
            m_Timer.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_Timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
