using global::LorbeTra.Command;
using global::LorbeTra.Common.Proxy;
using Valsano.DekiSpart.x86;
using Valsano.Tests.LorbeTra;
using Xunit;

namespace Valsano.Tests.ProxySetting
{
    /// <summary>
    /// ProxySetting の「適用」が呼ぶ疎通確認を、ダイアログが渡す値（(int)HTTPProxySetType, アドレス, ポート）で実行する
    /// </summary>
    [Collection("LorbeTra")]
    public class ProxySettingCheckTests
    {
        private readonly LorbeTraServerFixture fx;

        public ProxySettingCheckTests(LorbeTraServerFixture fx)
        {
            this.fx = fx;
        }

        private static int Check(HTTPProxySetType type, string address, int port)
        {
            string error, errorMessage;
            return new ValidCommand().GetValidState((int)type, address, port, string.Empty, string.Empty, false, false, true, out error, out errorMessage);
        }

        [Fact]
        public void Apply_SystemProxy_PassesWithServerUp_FailsWithServerDown()
        {
            // システムのプロキシ（直接接続）: アドレスなし・ポート 80
            Assert.Equal(1, Check(HTTPProxySetType.FromIE, "", 80));
            fx.WithServerDown(() => Assert.Equal(0, Check(HTTPProxySetType.FromIE, "", 80)));
        }

        [Theory]
        [InlineData(HTTPProxySetType.FromIE, ProxyType.System)]
        [InlineData(HTTPProxySetType.Manual, ProxyType.Manual)]
        public void DialogProxyType_ReachesCheckAsWhatItIs(HTTPProxySetType type, ProxyType expected)
        {
            Assert.Equal(expected, new ProxyValidation((int)type, "proxy.example", 8080, null, null).Type);
        }
    }
}
