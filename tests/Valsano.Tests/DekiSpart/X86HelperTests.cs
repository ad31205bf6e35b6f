/*
 * Starts the x86 helper executable under mono and checks the endpoint lines it prints. Also checks
 * how x86Service tracks owner processes: it reports that all owners have exited only after at
 * least one owner has been registered and every registered owner has ended.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using KsDekiSpartx86Service;
using Xunit;

namespace Valsano.Tests.DekiSpart
{
    public class X86HelperTests
    {
        // 9. x86 ヘルパーが起動し、各サービスとオーナー登録のエンドポイントを開く（Mono ではパイプのクライアントは接続できない）
        [Fact]
        public void Job9_HelperStartsAndOpensItsEndpoints()
        {
            // The helper executable is expected to sit next to the test binaries in the
            // application base folder.
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KsDekiSpartx86Service.exe");
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
            var lines = new List<string>();
            using (var p = Process.Start(psi))
            {
                try
                {
                    var sw = Stopwatch.StartNew();
                    string line;
                    // Reading stops at 14 lines, after 60 seconds, or at end of output. The time
                    // is only checked between lines, so a ReadLine that blocks is not cut short.
                    while (lines.Count < 14 && sw.Elapsed.TotalSeconds < 60 && (line = p.StandardOutput.ReadLine()) != null)
                        lines.Add(line);
                }
                finally
                {
                    // The helper keeps running after it opens its endpoints, so it is killed here
                    // whether or not the reads succeeded.
                    if (!p.HasExited) p.Kill();
                }
            }
            Assert.Equal(14, lines.Count);
            // Every line must name an endpoint under the x86Service base address; three of them
            // are then checked by exact text.
            Assert.All(lines, l => Assert.StartsWith("Opened net.pipe://localhost/Lormedor/x86Service", l));
            Assert.Contains("Opened net.pipe://localhost/Lormedor/x86Service/UserSetting", lines);
            Assert.Contains("Opened net.pipe://localhost/Lormedor/x86Service/KSDXUtils", lines);
            Assert.Contains("Opened net.pipe://localhost/Lormedor/x86Service", lines);
        }

        // オーナーが一度も登録されていなければ終わらない。登録されたオーナーがすべて終われば終わる
        [Fact]
        public void OwnersExitedOnlyAfterRegisteredOwnersEnd()
        {
            var owner = new x86Service();
            // A new service that has no owners yet must report false, not true as an empty set
            // would suggest.
            Assert.False(owner.AllOwnersExited);
            using (var child = Process.Start(new ProcessStartInfo("sleep", "30") { UseShellExecute = false }))
            {
                owner.AddOwnerProcess(child.Id);
                // The same id is registered twice; it must still count as a single owner that ends
                // together with the child process.
                owner.AddOwnerProcess(child.Id);
                Assert.False(owner.AllOwnersExited);
                child.Kill();
                child.WaitForExit();
                Assert.True(owner.AllOwnersExited);
            }
            var other = new x86Service();
            // int.MaxValue is used as an id with no running process, so the only owner is already
            // gone and the service reports true at once.
            other.AddOwnerProcess(int.MaxValue);   // もう無いプロセス
            Assert.True(other.AllOwnersExited);
        }
    }
}
