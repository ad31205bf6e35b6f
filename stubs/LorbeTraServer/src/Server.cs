// スタンドイン: LorbeTra Web API サーバー（製品のクラウド API・メンテナンスページ・Blob ダウンロードの代わり）。
// HttpListener で 127.0.0.1:<port> を待ち受け、データフォルダの内容から答える。
//   users.json        会員 [{UserId, SupportId, ExpirationDate, Name, Address, SaleCode, TransferType, IsRemindUser, ProductCodes}]
//   maintenance.txt   あればメンテナンス中（1 行目: 概要、2 行目以降: 理由）
//   files.json        配布ファイル [{Kind: "Installer"|"Setting", FileName, SoftCode, Version, Release, BlobContainsPath, FileHash(省略時は実ファイルの MD5)}]
//   blob/<BlobContainsPath>/<FileName>  配布ファイル本体
//   dsswebins.jsonl, updateinfo.jsonl   Write* で追記される登録記録（GetLatestVer* の元）
//   log.jsonl         /api/Log で追記されるダウンロードログ
//   files.json の Kind "KsDataBank"  KS データバンクのインストーラ（ksdatabank_get_dlurl.php が最新版のダウンロード先 URL を本文で返す）
// 会員の確認（isvalid の会員形式・userinfo: 保守契約の有効期限と保有製品）だけが ID の組を users.json と有効期限で照合する。
// 会員が登録されていなければ「会員でない」と答える（会員を登録するのはテスト自身の一時データフォルダーだけ）。
// ダウンロードと記録（installerinfo, dsswebinssetting, *uri, getlatestver*, log, write*, /blob/）は ID の組を照合せず、
// データフォルダーにあるものを渡し・記録する（製品はそこへ隠された組み込み ID も送る: 本物のサーバーはその ID を知っているが、
// スタンドインはそれを解かない）。/api/Keydl（ライセンスサーバー）は常に拒否する。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LorbeTraServer
{
    public class Server
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string dataDir;
        private readonly object fileLock = new object();

        public Server(int port, string dataDir)
        {
            this.dataDir = Path.GetFullPath(dataDir);
            BaseUrl = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(BaseUrl + "/");
        }

        public string BaseUrl { get; private set; }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); }
                    catch { break; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
            listener.Close();
        }

        /// <summary>クライアントの exe の隣に置く LorbeTraConfig.TestSetting.xml を書く</summary>
        public string WriteClientConfig(string dir)
        {
            var path = Path.Combine(dir, "LorbeTraConfig.TestSetting.xml");
            File.WriteAllText(path, "<AzureConfig xmlns=\"http://schemas.datacontract.org/2004/07/LorbeTra\">"
                + "<MaintenanceUrl>" + BaseUrl + "</MaintenanceUrl><WebServiceUrl>" + BaseUrl + "</WebServiceUrl>"
                + "<WebSettingFileName>WebSetting.dat</WebSettingFileName></AzureConfig>");
            return path;
        }

        private void Handle(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            try
            {
                var path = req.Url.AbsolutePath;
                if (path == "/maintenance_dssupdate.php")
                {
                    Maintenance(ctx);
                }
                else if (path == "/ksdatabank/html/ins/ksdatabank_get_dlurl.php")
                {
                    KsDataBankUrl(ctx);
                }
                else if (path.StartsWith("/blob/"))
                {
                    Blob(ctx, Uri.UnescapeDataString(path.Substring(6)));
                }
                else if (path.StartsWith("/api/", StringComparison.OrdinalIgnoreCase))
                {
                    Api(ctx, path.Substring(5).ToLowerInvariant());
                }
                else
                {
                    Reply(ctx, 404, new { Message = "not found" });
                }
            }
            catch (Exception ex)
            {
                try { Reply(ctx, 500, new { Message = ex.Message }); } catch { }
            }
        }

        private void Maintenance(HttpListenerContext ctx)
        {
            var file = Path.Combine(dataDir, "maintenance.txt");
            var lines = File.Exists(file) ? File.ReadAllLines(file) : null;
            Reply(ctx, 200, new
            {
                MethodName = "maintenance_dssupdate",
                Value = new
                {
                    Result = lines != null,
                    Summary = lines != null && lines.Length > 0 ? lines[0] : "",
                    Reason = lines != null ? string.Join(Environment.NewLine, lines.Skip(1)) : "",
                },
                ErrorName = (string)null,
                ErrorMessage = (string)null,
            });
        }

        private void Blob(HttpListenerContext ctx, string relPath)
        {
            var file = Path.GetFullPath(Path.Combine(dataDir, "blob", relPath));
            if (!file.StartsWith(Path.Combine(dataDir, "blob")) || !File.Exists(file))
            {
                Reply(ctx, 404, new { Message = "blob not found" });
                return;
            }
            var bytes = File.ReadAllBytes(file);
            ctx.Response.ContentType = "application/octet-stream";
            ctx.Response.ContentLength64 = bytes.Length;
            if (ctx.Request.HttpMethod != "HEAD")
            {
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            ctx.Response.Close();
        }

        /// <summary>KS データバンクの最新版インストーラのダウンロード先 URL を本文（テキスト）で返す</summary>
        private void KsDataBankUrl(HttpListenerContext ctx)
        {
            var item = Load("files.json").Cast<JObject>().Where(f => (string)f["Kind"] == "KsDataBank")
                .OrderByDescending(f => ParseVersion((string)f["Version"])).FirstOrDefault();
            if (item == null)
            {
                Reply(ctx, 404, new { Message = "ファイルが登録されていません。" });
                return;
            }
            var bytes = Encoding.UTF8.GetBytes(BaseUrl + "/blob/" + Uri.EscapeUriString((string)item["BlobContainsPath"] + "/" + (string)item["FileName"]));
            ctx.Response.ContentType = "text/plain; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        private void Api(HttpListenerContext ctx, string name)
        {
            var q = ctx.Request.QueryString;
            switch (name)
            {
                case "isvalid":
                    if (q["isConnectable"] == null)
                    {
                        Reply(ctx, 200, true);
                        return;
                    }
                    Member(ctx, user => Reply(ctx, 200, IsValid(user)));
                    return;
                case "userinfo":
                    Member(ctx, user => Reply(ctx, 200, new
                    {
                        IsValid = IsValid(user),
                        ExpirationDate = (DateTime?)user["ExpirationDate"],
                        Name = (string)user["Name"] ?? "",
                        Address = (string)user["Address"] ?? "",
                        SaleCode = (string)user["SaleCode"] ?? "",
                        TransferType = (string)user["TransferType"] ?? "",
                        IsRemindUser = (bool?)user["IsRemindUser"] ?? false,
                        ProductCodes = (string)user["ProductCodes"] ?? "",
                    }));
                    return;
                case "writedsswebins":
                case "writeupdateinfo":
                    var record = JObject.Parse(ReadBody(ctx));
                    Append(name.Substring(5) + ".jsonl", record.ToString(Formatting.None));
                    Reply(ctx, 200, true);
                    return;
                case "installerinfo":
                case "dsswebinssetting":
                    var item = FindFile(name == "installerinfo" ? "Installer" : "Setting", q["filename"], int.Parse(q["release"] ?? "2"));
                    if (item == null)
                    {
                        Reply(ctx, 404, new { Message = "ファイルが登録されていません。" });
                        return;
                    }
                    Reply(ctx, 200, item);
                    return;
                case "installerinfouri":
                case "dsswebinssettinguri":
                    var rel = q["path"] + "/" + q["filename"];
                    if (!File.Exists(Path.Combine(dataDir, "blob", q["path"] ?? "", q["filename"] ?? "")))
                    {
                        Reply(ctx, 404, new { Message = "ファイルがありません。" });
                        return;
                    }
                    Reply(ctx, 200, BaseUrl + "/blob/" + Uri.EscapeUriString(rel));
                    return;
                case "log":
                    Append("log.jsonl", JObject.Parse(ReadBody(ctx)).ToString(Formatting.None));
                    Reply(ctx, 200, true);
                    return;
                case "getlatestverdsswebinslist":
                case "getlatestverupdateinfolist":
                    Reply(ctx, 200, Latest(name.Substring(12, name.Length - 16) + ".jsonl", int.Parse(q["release"] ?? "2")));
                    return;
                case "keydl":
                    // ライセンスサーバー: 常に拒否する
                    ReadBody(ctx);
                    Reply(ctx, 403, new { Message = "ライセンス情報は発行できません。" });
                    return;
            }
            Reply(ctx, 404, new { Message = "unknown api" });
        }

        /// <summary>会員の確認: ID の組が users.json に無ければ 401（会員でない）</summary>
        private void Member(HttpListenerContext ctx, Action<JObject> answer)
        {
            var user = Authenticate(ctx.Request);
            if (user == null)
            {
                Reply(ctx, 401, new { Message = "ユーザーIDまたは保守サポートIDが正しくありません。" });
                return;
            }
            answer(user);
        }

        /// <summary>Basic 認証の ID を users.json と照合する</summary>
        private JObject Authenticate(HttpListenerRequest req)
        {
            var auth = req.Headers["Authorization"];
            if (auth == null || !auth.StartsWith("Basic "))
            {
                return null;
            }
            string pair;
            try { pair = Encoding.ASCII.GetString(Convert.FromBase64String(auth.Substring(6))); }
            catch (FormatException) { return null; }
            var i = pair.IndexOf(':');
            if (i < 0)
            {
                return null;
            }
            return Load("users.json").Cast<JObject>().FirstOrDefault(u =>
                (string)u["UserId"] == pair.Substring(0, i) && (string)u["SupportId"] == pair.Substring(i + 1));
        }

        /// <summary>保守契約が有効か（有効期限日まで）</summary>
        private static bool IsValid(JObject user)
        {
            var limit = (DateTime?)user["ExpirationDate"];
            return limit.HasValue && limit.Value.Date >= DateTime.Today;
        }

        /// <summary>要求リリース以上で最も内部向け・最新版の配布ファイル</summary>
        private JObject FindFile(string kind, string fileName, int release)
        {
            var item = Load("files.json").Cast<JObject>()
                .Where(f => (string)f["Kind"] == kind && string.Equals((string)f["FileName"], fileName, StringComparison.OrdinalIgnoreCase) && (int)f["Release"] >= release)
                .OrderBy(f => (int)f["Release"]).ThenByDescending(f => ParseVersion((string)f["Version"])).FirstOrDefault();
            if (item == null)
            {
                return null;
            }
            var result = (JObject)item.DeepClone();
            result.Remove("Kind");
            if (kind == "Installer")
            {
                result["Id"] = (Load("files.json").IndexOf(item) + 1).ToString();
            }
            var file = Path.Combine(dataDir, "blob", (string)item["BlobContainsPath"], (string)item["FileName"]);
            if (result["FileHash"] == null && File.Exists(file))
            {
                using (var md5 = MD5.Create())
                {
                    result["FileHash"] = BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(file))).ToLower().Replace("-", "");
                }
            }
            result["InstallerGuid"] = Guid.NewGuid();
            result["LogGuid"] = Guid.NewGuid();
            result["Url"] = "";
            return result;
        }

        /// <summary>登録記録からリリースごと・ソフトコードとファイル名ごとの最新版</summary>
        private List<JObject> Latest(string recordFile, int release)
        {
            var path = Path.Combine(dataDir, recordFile);
            var records = File.Exists(path) ? File.ReadAllLines(path).Where(l => l.Trim() != "").Select(JObject.Parse) : Enumerable.Empty<JObject>();
            return records.Where(r => (int)r["Release"] == release)
                .GroupBy(r => (string)r["SoftCode"] + "\n" + (string)r["FileName"])
                .Select(g => g.OrderByDescending(r => ParseVersion((string)r["Version"])).First())
                .Select(r => new JObject { ["Version"] = r["Version"], ["FileName"] = r["FileName"], ["Release"] = r["Release"], ["SoftCode"] = r["SoftCode"] })
                .ToList();
        }

        private static Version ParseVersion(string text)
        {
            Version v;
            return Version.TryParse(text, out v) ? v : new Version(0, 0);
        }

        private JArray Load(string name)
        {
            var path = Path.Combine(dataDir, name);
            return File.Exists(path) ? JArray.Parse(File.ReadAllText(path)) : new JArray();
        }

        private void Append(string name, string line)
        {
            lock (fileLock)
            {
                File.AppendAllText(Path.Combine(dataDir, name), line + "\n");
            }
        }

        private static string ReadBody(HttpListenerContext ctx)
        {
            using (var sr = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
            {
                return sr.ReadToEnd();
            }
        }

        private static void Reply(HttpListenerContext ctx, int status, object body)
        {
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }
}
