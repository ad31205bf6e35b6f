/*
 * Drives CommandLinker the way a native host would, passing command strings and, where needed, an
 * unmanaged callback pointer, and checks the results against the server the shared fixture runs.
 * All tests share one fixture instance, so they see the same server, data folder and client
 * config. The last test calls CommandLineArgsManager directly to check how it splits words,
 * switches and options.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using global::LorbeTra.Command;
using global::LorbeTraLinker;
using Xunit;

namespace Valsano.Tests.LorbeTra
{
    /// <summary>
    /// ネイティブのホストの代わりにコマンド文字列とコールバックのポインタで CommandLinker を呼ぶ
    /// </summary>
    [Collection("LorbeTra")]
    public class LorbeTraLinkerTests
    {
        /// <summary>
        /// Appended to commands that need an account; the IDs are the fixture's member whose expiry
        /// is 30 days ahead.
        /// </summary>
        private const string Ids = " /uid " + LorbeTraServerFixture.UserId + " /sid " + LorbeTraServerFixture.SupportId + " /s";
        private readonly LorbeTraServerFixture fx;

        public LorbeTraLinkerTests(LorbeTraServerFixture fx)
        {
            this.fx = fx;
        }

        [Fact]
        public void Execute_DownloadsUpdateInfo_Installer_Settings_WithCallbackPointer()
        {
            fx.PrepareUpdateInfo();
            var calls = 0;
            global::LorbeTra.Common.Utils.DownloadCallbackDelegate progress = n => { calls++; return true; };
            // The pointer does not keep the delegate alive, so GC.KeepAlive at the end keeps
            // progress reachable until the last Execute that receives pfunc has returned.
            var pfunc = Marshal.GetFunctionPointerForDelegate(progress);
            // A GUID-named subfolder keeps this test's downloads apart from anything else in the
            // fixture's data folder.
            var dir = Path.Combine(fx.DataDir, "linker-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var linker = new CommandLinker();
            Assert.Equal(true, linker.Execute(pfunc, "/installer /softcode 0462 /filename Setup.exe" + Ids, dir));
            // The fixture's installer is 70000 bytes, and the callback must fire more than once
            // during its download.
            Assert.True(calls > 1);
            Assert.True(File.Exists(Path.Combine(dir, "Setup.exe")));
            Assert.Equal(true, linker.Execute(pfunc, "/u" + Ids));
            Assert.Equal(true, linker.Execute(IntPtr.Zero, "/st /f WebInsSetting.xml" + Ids));
            // 既知のスイッチが無い・必須オプションが無い
            Assert.Equal(false, linker.Execute(IntPtr.Zero, "/unknown" + Ids));
            Assert.Equal(false, linker.Execute(IntPtr.Zero, "/i /code 0462" + Ids));
            GC.KeepAlive(progress);
        }

        [Fact]
        public void ExecuteRetStr_UserSupportInfo_And_RefusedKey()
        {
            var linker = new CommandLinker();
            // "30,0" matches the fixture member whose expiry is 30 days after today.
            Assert.Equal("30,0", linker.ExecuteRetStr(IntPtr.Zero, "/ui /ld" + Ids));
            Assert.Contains("<Address>東京都</Address>", linker.ExecuteRetStr(IntPtr.Zero, "/userInfo" + Ids));
            // Without /uid and /sid the call returns an empty string rather than throwing.
            Assert.Equal(string.Empty, linker.ExecuteRetStr(IntPtr.Zero, "/ui /ld /s"));
            // ライセンスサーバーは拒否する: 例外がそのまま返る
            Assert.Throws<Exception>(() => linker.ExecuteRetStr(IntPtr.Zero, "/k /bid B001 /hid H001" + Ids));
        }

        [Fact]
        public void GetValidState_Proxy_ReturnsValidCommandState()
        {
            string summary, reason;
            var linker = new CommandLinker();
            Assert.Equal(1, linker.GetValidState_Proxy("/valid /userproxy 0 /chknet false /s", out summary, out reason));
            fx.WithServerDown(() => Assert.Equal(0, linker.GetValidState_Proxy("/v /up 1 /s", out summary, out reason)));
            Assert.Equal("サーバー未接続", summary);
            // /valid が無いときはパラメータエラー（1）
            Assert.Equal(1, linker.GetValidState_Proxy("/userproxy 0", out summary, out reason));
        }

        [Fact]
        public void CommandLineArgsManager_ParsesWordsSwitchesOptions()
        {
            var m = new CommandLineArgsManager("DevMode -Silent /UserId abc /x -last-one".Split(' '));
            Assert.True(m.HasArgs("devmode"));
            Assert.Equal(1, m.GetMainArgsCount());
            Assert.Equal("devmode", m.GetMainArg(0));
            Assert.Equal(string.Empty, m.GetMainArg(1));
            Assert.True(m.HasSwitch("/silent"));
            Assert.True(m.HasSwitch("/X"));
            Assert.True(m.HasSwitch("/last/one"));
            Assert.Equal("abc", m.GetOption("-UserId"));
            Assert.Null(m.GetOption("/userid"));
            Assert.Equal("def", m.GetOption("/none", "def"));
        }
    }
}
