// スタンドイン: LorbeTra Web API サーバー（製品のクラウド API の代わり）の起動部。
// 使い方: LorbeTraServer.exe <port> <dataDir> [configDir]
//   configDir を指定すると、そこにクライアント用の LorbeTraConfig.TestSetting.xml を書く。
using System;

namespace LorbeTraServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: LorbeTraServer.exe <port> <dataDir> [configDir]");
                return 1;
            }
            var server = new Server(int.Parse(args[0]), args[1]);
            server.Start();
            if (args.Length > 2)
            {
                Console.WriteLine("config: " + server.WriteClientConfig(args[2]));
            }
            Console.WriteLine("listening on " + server.BaseUrl + " (Enter or Ctrl+C to stop)");
            if (Console.ReadLine() == null)
            {
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
            server.Stop();
            return 0;
        }
    }
}
