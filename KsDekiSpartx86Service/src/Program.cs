/*
 * Starts the helper by opening every service host and printing each endpoint's state and pipe
 * address. It then runs a message loop until OwnerProcessContext sees that all owner processes
 * have gone, and only after that closes the hosts.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Windows.Forms;

namespace KsDekiSpartx86Service
{
    /// <summary>
    /// x86 ヘルパー（KsDekiSpartx86Service.exe）。
    /// <para>32bit のネイティブ DLL を使うサービスを名前付きパイプで公開し、登録されたオーナープロセスがすべて終了したら終わる。</para>
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            x86Service owner = new x86Service();
            // If any host fails to open, Open has already closed the hosts opened before it and
            // rethrows, so Main ends before the message loop starts.
            List<ServiceHost> hosts = x86ServiceHosts.Open(owner);
            foreach (ServiceHost host in hosts)
            {
                foreach (var endpoint in host.Description.Endpoints)
                {
                    Console.WriteLine(host.State + " " + endpoint.Address.Uri);
                }
            }

            // x86ServiceEXE は WaitForInputIdle で起動を待つため、メッセージループを回す
            Application.Run(new OwnerProcessContext(owner));

            // This runs only after ExitThread ends Application.Run. A host that throws on Close is
            // aborted instead.
            x86ServiceHosts.Close(hosts);
        }
    }
}
