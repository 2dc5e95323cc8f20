// Stand-in for the game's web server, on 127.0.0.1 at a free port: guest login, rank upload and
// rank page (the board kept in a file), and the version check. Every API request's app_sign is
// checked as the game makes it (MD5 of each key and value in sorted key order, then the secret); a
// bad one answers status 1001.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

public class GameServer : IDisposable
{
    /// <summary>What the version check answers: an update when the game's ver_code is below NewestVersionCode.</summary>
    public class Settings
    {
        public int NewestVersionCode { get; set; } = 1;
        public int ForceFlag { get; set; }
        public string Title { get; set; } = "New version";
        public string Text { get; set; } = "A new version is out.";
        public string ButtonText { get; set; } = "Update";
        public string Link { get; set; } = "http://127.0.0.1/download/game.apk";
        public string UpType { get; set; } = "url";
    }

    private readonly HttpListener listener = new HttpListener();
    private readonly string secret;
    private readonly Dictionary<string, int> bestScores = new Dictionary<string, int>();
    private readonly string boardFile;
    public Settings settings;
    public string BaseUrl { get; }

    /// <summary>The board of best scores is read from boardFile, and written back at each new best.</summary>
    public GameServer(string appSecret, Settings settings, string boardFile)
    {
        secret = appSecret;
        this.settings = settings ?? new Settings();
        this.boardFile = boardFile;
        if (File.Exists(boardFile)) bestScores = JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(boardFile));
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        BaseUrl = $"http://127.0.0.1:{port}";
        listener.Prefixes.Add(BaseUrl + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    /// <summary>Reads the settings from a JSON file, or the defaults when there is none.</summary>
    public static Settings LoadSettings(string file) =>
        File.Exists(file) ? JsonSerializer.Deserialize<Settings>(File.ReadAllText(file)) : new Settings();

    private void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            string body, type = "application/json";
            try { body = Answer(context.Request, ref type); }
            catch (Exception e) { body = Json(new { status = 1002, msg = e.Message }); }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.ContentType = type + "; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    private static string Json(object o) => JsonSerializer.Serialize(o);

    /// <summary>The query as sent: split on &amp; and =, not decoded, as the game signs it.</summary>
    private static SortedDictionary<string, string> Query(Uri url)
    {
        var map = new SortedDictionary<string, string>();
        foreach (string part in url.Query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = part.IndexOf('=');
            map[eq < 0 ? part : part.Substring(0, eq)] = eq < 0 ? "" : part.Substring(eq + 1);
        }
        return map;
    }

    private bool SignIsGood(SortedDictionary<string, string> query)
    {
        if (!query.TryGetValue("app_sign", out string sign)) return false;
        var sb = new StringBuilder();
        foreach (var kv in query)
            if (kv.Key != "app_sign") sb.Append(kv.Key).Append(kv.Value);
        sb.Append(secret);
        string expected = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(sb.ToString())));
        return expected == sign;
    }

    private static string Hash(string text) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();

    private string Answer(HttpListenerRequest request, ref string type)
    {
        SortedDictionary<string, string> query = Query(request.Url);
        string path = request.Url.AbsolutePath;
        if (path == "/game_rank/index.html" && request.HttpMethod == "GET")
        {
            type = "text/plain";
            query.TryGetValue("open_uid", out string me);
            var sb = new StringBuilder("rank\n");
            int place = 0;
            lock (bestScores)
                foreach (var entry in bestScores.OrderByDescending(e => e.Value).ThenBy(e => e.Key, StringComparer.Ordinal))
                    sb.Append($"{++place}. {entry.Key} {entry.Value}{(entry.Key == me ? " (you)" : "")}\n");
            return sb.ToString();
        }
        if (!path.StartsWith("/game/api/")) return Json(new { status = 1004, msg = "not found" });
        if (!SignIsGood(query)) return Json(new { status = 1001, msg = "bad sign" });
        query.TryGetValue("device_id", out string device);
        switch (path)
        {
            case "/game/api/login/visitor" when request.HttpMethod == "POST":
                string h = Hash("device:" + device);
                return Json(new { status = 1000, data = new { open_uid = "o" + h.Substring(0, 16), uid = Convert.ToUInt32(h.Substring(16, 7), 16).ToString() } });
            case "/game/api/auth/game/rank" when request.HttpMethod == "POST":
                string openUid = query.TryGetValue("open_uid", out string o) ? o : "";
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    JsonElement rank = JsonDocument.Parse(reader.ReadToEnd()).RootElement;
                    int score = rank.GetProperty("score").GetInt32();
                    lock (bestScores)
                        if (!bestScores.TryGetValue(openUid, out int best) || score > best)
                        {
                            bestScores[openUid] = score;
                            File.WriteAllText(boardFile, Json(bestScores));
                        }
                }
                return Json(new { status = 1000 });
            case "/game/api/version/check" when request.HttpMethod == "GET":
                int verCode = int.TryParse(query.TryGetValue("ver_code", out string v) ? v : "0", out int n) ? n : 0;
                bool update = verCode < settings.NewestVersionCode;
                return Json(new
                {
                    status = 1000,
                    data = new
                    {
                        update_flag = update,
                        force_flag = settings.ForceFlag,
                        title = settings.Title,
                        button_desc = settings.ButtonText,
                        ver_desc = settings.Text,
                        ver_link = settings.Link,
                        up_type = settings.UpType,
                    },
                });
        }
        return Json(new { status = 1004, msg = "not found" });
    }

    public void Dispose()
    {
        listener.Stop();
        listener.Close();
    }
}
