// Stand-in for the game's server (what MRWWW calls at Config.BASE_URL): answers each endpoint from its own stored state, on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Threading;

namespace GameServerStandIn
{
    public class Reward
    {
        public string ItemType { get; set; }
        public int ItemId { get; set; }
        public int ItemValue { get; set; }
    }

    /// <summary>A mailbox message; Days is how long a message made from it as a template stays (Expire, unix seconds).</summary>
    public class Mail : Reward
    {
        public int Id { get; set; }
        public List<string> Text { get; set; } = new List<string>();
        public string Sender { get; set; } = "GM";
        public int Days { get; set; } = 7;
        public long Expire { get; set; }
        public bool Accepted { get; set; }
    }

    public class Player
    {
        public string Nickname { get; set; }
        public int Score { get; set; } = GameServer.DefaultScore;
        public int WinningStreak { get; set; }
        public string PvpInfo { get; set; }
        public string Data { get; set; }
        public bool Npc { get; set; }
        public bool Playing { get; set; }
        public List<Mail> Messages { get; set; } = new List<Mail>();
        public List<string> UsedCoupons { get; set; } = new List<string>();
    }

    /// <summary>Everything the server knows; kept in the state file when one is given, but for the settings of the command line ([JsonIgnore]: each start takes them anew).</summary>
    public class ServerState
    {
        [JsonIgnore] public string AndroidNewVersion { get; set; } = GameServer.GameVersion;
        [JsonIgnore] public string AndroidEnableVersion { get; set; } = GameServer.GameVersion;
        [JsonIgnore] public string IosNewVersion { get; set; } = GameServer.GameVersion;
        [JsonIgnore] public string IosEnableVersion { get; set; } = GameServer.GameVersion;
        /// <summary>The GeoIP answer after "1;": two-letter code;three-letter code;name.</summary>
        [JsonIgnore] public string Country { get; set; } = "KR;KOR;Korea (South)";
        /// <summary>Unix seconds the server clock starts from; 0 = this machine's clock.</summary>
        [JsonIgnore] public long ServerTime { get; set; }
        public long LastSettle { get; set; }
        public int NextMessageId { get; set; } = 1;
        [JsonIgnore] public Dictionary<string, List<Reward>> Coupons { get; set; } = new Dictionary<string, List<Reward>>
        {
            ["WELCOME"] = new List<Reward> { new Reward { ItemType = "Diamond", ItemValue = 100 } },
        };
        /// <summary>Messages every new player finds in the mailbox.</summary>
        public List<Mail> NewPlayerMessages { get; set; } = new List<Mail>
        {
            new Mail { Text = { "Welcome to the league! Here are some diamonds." }, ItemType = "Diamond", ItemValue = 100 },
            new Mail { Text = { "A gift of gold for your garage." }, ItemType = "Gold", ItemValue = 5000 },
        };
        /// <summary>Every player by uid; a fresh server holds the PvP NPCs of PvpNpcs.json (the rows of the game's PvpNpc table as MRUtil.CreatePvpNpcs would upload them).</summary>
        public Dictionary<string, Player> Players { get; set; } = GameServer.Npcs();
    }

    public sealed class GameServer : IDisposable
    {
        public const string GameVersion = "1.0.6";      // Config.CURRENT_GAME_VERSION
        public const int DefaultScore = 1000, WinScore = 20, LoseScore = -10, RankingSize = 100;
        const int LangCount = 8;                        // LangPack.LangCode: texts are read by language index
        static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.CamelCase, WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        readonly HttpListener m_listener = new HttpListener();
        readonly Stopwatch m_clock = Stopwatch.StartNew();
        readonly string m_stateFile;
        Thread m_thread;

        public ServerState State { get; }
        public string Url { get; }

        public static Dictionary<string, Player> Npcs()
        {
            using (var reader = new StreamReader(typeof(GameServer).Assembly.GetManifestResourceStream("PvpNpcs.json")))
                return JsonSerializer.Deserialize<Dictionary<string, Player>>(reader.ReadToEnd(), s_json);
        }

        public GameServer(int port, string stateFile = null)
        {
            Url = "http://127.0.0.1:" + port;
            m_stateFile = stateFile;
            State = stateFile != null && File.Exists(stateFile) ? JsonSerializer.Deserialize<ServerState>(File.ReadAllText(stateFile), s_json) : new ServerState();
            m_listener.Prefixes.Add(Url + "/");
        }

        public void Start()
        {
            m_listener.Start();
            m_thread = new Thread(Loop) { Name = "GameServer", IsBackground = true };
            m_thread.Start();
        }

        public void Dispose()
        {
            if (m_listener.IsListening) m_listener.Stop();
            m_listener.Close();
            m_thread?.Join();
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = m_listener.GetContext(); }
                catch (Exception) { return; }
                try { Handle(context); }
                catch (Exception e)
                {
                    Console.WriteLine("[GameServer] " + e);
                    try { context.Response.StatusCode = 500; context.Response.Close(); } catch (Exception) { }
                }
            }
        }

        /// <summary>The server clock in unix seconds: State.ServerTime moved on since the server started, or this machine's clock.</summary>
        public long Now => State.ServerTime != 0 ? State.ServerTime + (long)m_clock.Elapsed.TotalSeconds : DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.TrimEnd('/');
            if (path == "/geoip")
            {
                Write(context, 200, "1;" + State.Country);
                return;
            }
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            JsonObject request = Decode(body);
            if (request == null)
            {
                Write(context, 400, "bad request");
                return;
            }
            JsonObject answer;
            lock (State)
            {
                answer = Answer(path, request);
                Save();
            }
            Console.WriteLine("[GameServer] " + path + " uid=" + Str(request, "uid") + " -> " + (answer == null ? "404" : answer["success"] + " " + answer["code"]));
            if (answer == null) Write(context, 404, "no such endpoint");
            else Write(context, 200, Convert.ToBase64String(Crypt(Encoding.UTF8.GetBytes(answer.ToJsonString()), false, true)));
        }

        JsonObject Answer(string path, JsonObject p)
        {
            string uid = Str(p, "uid");
            switch (path)
            {
                case "/version":
                    return Ok(new JsonObject { ["androidNewVersion"] = State.AndroidNewVersion, ["androidEnableVersion"] = State.AndroidEnableVersion, ["iosNewVersion"] = State.IosNewVersion, ["iosEnableVersion"] = State.IosEnableVersion });
                case "/get/server/time":
                    return Ok(new JsonObject { ["timeStamp"] = Now });
                case "/receipt/google":
                case "/receipt/apple":
                    return Fail(403);
                case "/get/pvpinfo":        // "uid" is the player asked about here
                    Player other;
                    if (uid == null || !State.Players.TryGetValue(uid, out other) || other.PvpInfo == null) return Fail(404);
                    return Ok(new JsonObject { ["uid"] = uid, ["nickName"] = other.Nickname, ["score"] = other.Score, ["pvpInfo"] = other.PvpInfo });
            }
            if (!IsKnown(path)) return null;
            if (string.IsNullOrEmpty(uid)) return Fail(401);
            SettleWhenDue();
            Player me = GetPlayer(uid);
            switch (path)
            {
                case "/coupon":
                    string code = State.Coupons.Keys.FirstOrDefault(k => string.Equals(k, (Str(p, "code") ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
                    if (code == null) return Fail(404);
                    if (me.UsedCoupons.Contains(code)) return Fail(409);
                    me.UsedCoupons.Add(code);
                    var items = new JsonArray(State.Coupons[code].Select(r => (JsonNode)Item(r, new JsonObject())).ToArray());
                    return Ok(new JsonObject { ["item"] = new JsonObject { ["item"] = items }.ToJsonString() });
                case "/data/backup":
                    if (string.IsNullOrEmpty(Str(p, "data"))) return Fail(400);
                    me.Data = Str(p, "data");
                    return Ok(new JsonObject { ["time"] = Now });
                case "/data/load":
                    return me.Data == null ? Fail(404) : Ok(new JsonObject { ["data"] = me.Data });
                case "/message/get":
                    me.Messages.RemoveAll(m => m.Expire <= Now);
                    return Ok(new JsonObject { ["messages"] = new JsonArray(me.Messages.Select(m => (JsonNode)Message(m)).ToArray()) });
                case "/message/receive":
                    Mail mail = me.Messages.Find(m => m.Id == Num(p, "messageId"));
                    if (mail == null) return Fail(404);
                    if (mail.Accepted) return Fail(409);
                    mail.Accepted = true;
                    if (Bool(p, "isDel")) me.Messages.Remove(mail);
                    return Ok(new JsonObject { ["messageId"] = mail.Id });
                case "/get/userinfo":
                    var info = new JsonObject { ["uid"] = uid, ["score"] = me.Score, ["winningStreak"] = me.WinningStreak };
                    if (me.Nickname != null) info["nickName"] = me.Nickname;
                    if (Bool(p, "data") && me.Data != null) info["data"] = me.Data;
                    if (Bool(p, "pvpInfo") && me.PvpInfo != null) info["pvpInfo"] = me.PvpInfo;
                    return Ok(info);
                case "/set/nickname":
                    string name = (Str(p, "nickName") ?? "").Trim();
                    if (name.Length == 0) return Fail(400);
                    if (State.Players.Any(u => u.Key != uid && string.Equals(u.Value.Nickname, name, StringComparison.OrdinalIgnoreCase))) return Fail(409);
                    me.Nickname = name;
                    return Ok(new JsonObject { ["nickName"] = name });
                case "/set/pvpinfo":
                    if (string.IsNullOrEmpty(Str(p, "pvpInfo"))) return Fail(400);
                    me.PvpInfo = Str(p, "pvpInfo");
                    return Ok(new JsonObject { ["pvpInfo"] = me.PvpInfo });
                case "/find/enemy":
                    long min = Num(p, "minScore"), max = Num(p, "maxScore", long.MaxValue);
                    var enemys = State.Players.Where(u => u.Key != uid && u.Value.PvpInfo != null && min <= u.Value.Score && u.Value.Score <= max)
                        .OrderBy(u => Random.Shared.Next()).Take((int)Math.Max(1, Num(p, "listCount", 1)))
                        .Select(u => (JsonNode)new JsonObject { ["uid"] = u.Key, ["nickName"] = u.Value.Nickname, ["score"] = u.Value.Score, ["pvpInfo"] = u.Value.PvpInfo });
                    return Ok(new JsonObject { ["enemys"] = new JsonArray(enemys.ToArray()) });
                case "/pvp/start":
                    if (me.PvpInfo == null) return Fail(400);
                    me.Playing = true;
                    return Ok(new JsonObject { ["ok"] = 1 });
                case "/pvp/result":
                    if (!me.Playing) return Fail(400);
                    bool win = Num(p, "result") == 1;
                    me.Playing = false;
                    me.Score = Math.Max(0, me.Score + (win ? WinScore : LoseScore));
                    me.WinningStreak = win ? me.WinningStreak + 1 : 0;
                    return Ok(new JsonObject { ["score"] = me.Score, ["winningStreak"] = me.WinningStreak });
                case "/pvp/ranking":
                    List<string> ranked = Ranked();
                    Func<string, JsonNode> rank = u => new JsonObject { ["rank"] = ranked.IndexOf(u) + 1, ["score"] = State.Players[u].Score, ["nickName"] = State.Players[u].Nickname, ["uid"] = u };
                    return Ok(new JsonObject { ["myRanking"] = rank(uid), ["ranking"] = new JsonArray(ranked.Take(RankingSize).Select(rank).ToArray()) });
            }
            return null;
        }

        static bool IsKnown(string path)
        {
            return new[] { "/coupon", "/data/backup", "/data/load", "/message/get", "/message/receive", "/get/userinfo", "/set/nickname",
                "/set/pvpinfo", "/find/enemy", "/pvp/start", "/pvp/result", "/pvp/ranking" }.Contains(path);
        }

        Player GetPlayer(string uid)
        {
            Player player;
            if (!State.Players.TryGetValue(uid, out player))
            {
                State.Players[uid] = player = new Player();
                foreach (Mail m in State.NewPlayerMessages) Send(player, m);
            }
            return player;
        }

        public void Send(Player player, Mail template)
        {
            var text = new List<string>(template.Text);
            while (text.Count < LangCount) text.Add(text.Count == 0 ? "" : text[0]);
            player.Messages.Add(new Mail { Id = State.NextMessageId++, Text = text, Sender = template.Sender, Days = template.Days, Expire = Now + template.Days * 86400L,
                ItemType = template.ItemType, ItemId = template.ItemId, ItemValue = template.ItemValue });
        }

        // Players in the ranking (those with a nickname, NPCs too), best score first.
        List<string> Ranked()
        {
            return State.Players.Where(u => u.Value.Nickname != null).OrderByDescending(u => u.Value.Score).ThenBy(u => u.Key, StringComparer.Ordinal).Select(u => u.Key).ToList();
        }

        /// <summary>The weekly season end: each ranked player gets the ranking reward message (TeamBadge, itemId = rank, itemValue = ranked count, text = score) and starts again from the default score.</summary>
        public void Settle()
        {
            lock (State)
            {
                List<string> ranked = Ranked();
                for (int i = 0; i < ranked.Count; i++)
                {
                    Player player = State.Players[ranked[i]];
                    if (player.Npc) continue;
                    player.Messages.RemoveAll(m => m.ItemType == "TeamBadge");
                    Send(player, new Mail { Text = { player.Score.ToString() }, Sender = "PvP", ItemType = "TeamBadge", ItemId = i + 1, ItemValue = ranked.Count });
                    player.Score = DefaultScore;
                    player.WinningStreak = 0;
                }
                State.LastSettle = Now;
            }
        }

        // Settles once the server clock has passed a Sunday 14:30 UTC (the start of the game's PvP maintenance window) since the last time.
        void SettleWhenDue()
        {
            DateTime now = DateTimeOffset.FromUnixTimeSeconds(Now).UtcDateTime;
            DateTime due = now.Date.AddDays(-(int)now.DayOfWeek).AddHours(14.5);
            if (due > now) due = due.AddDays(-7);
            if (State.LastSettle == 0) State.LastSettle = Now;
            else if (State.LastSettle < new DateTimeOffset(due).ToUnixTimeSeconds()) Settle();
        }

        JsonObject Message(Mail m)
        {
            TimeSpan left = TimeSpan.FromSeconds(Math.Max(0, m.Expire - Now));
            var o = new JsonObject { ["id"] = m.Id, ["text"] = new JsonArray(m.Text.Select(t => (JsonNode)t).ToArray()), ["sender"] = m.Sender,
                ["expireTime"] = left.Days + "/" + left.Hours + "/" + left.Minutes + "/" + left.Seconds, ["accepted"] = m.Accepted };
            return Item(m, o);
        }

        static JsonObject Item(Reward r, JsonObject o)
        {
            o["itemType"] = r.ItemType;
            o["itemId"] = r.ItemId;
            o["itemValue"] = r.ItemValue;
            return o;
        }

        static JsonObject Ok(JsonObject result) => new JsonObject { ["success"] = true, ["result"] = result, ["code"] = 200 };
        static JsonObject Fail(int code) => new JsonObject { ["success"] = false, ["code"] = code };

        void Save()
        {
            if (m_stateFile != null) File.WriteAllText(m_stateFile, JsonSerializer.Serialize(State, s_json));
        }

        static void Write(HttpListenerContext context, int status, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        // The envelope of MRWWW (the game's Aes class): Base64 of AES-CBC/PKCS7, 256-bit Default key or 128-bit Simple key.
        static byte[] Crypt(byte[] data, bool simple, bool encrypt)
        {
            using (var aes = System.Security.Cryptography.Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = Encoding.ASCII.GetBytes(simple ? "MR_simple_key_16" : "MR_merge_racer_server_key_256bit");
                aes.IV = Encoding.ASCII.GetBytes(simple ? "MR_simple_iv_16b" : "MR_racer_iv_16by");
                using (ICryptoTransform t = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
                    return t.TransformFinalBlock(data, 0, data.Length);
            }
        }

        // A request body: Base64(AES Default), else Base64(AES Simple), else plain JSON.
        static JsonObject Decode(string body)
        {
            body = body.Trim();
            foreach (bool simple in new[] { false, true })
            {
                try { return (JsonObject)JsonNode.Parse(Encoding.UTF8.GetString(Crypt(Convert.FromBase64String(body), simple, false))); }
                catch (Exception) { }
            }
            try { return JsonNode.Parse(body.Length == 0 ? "{}" : body) as JsonObject; }
            catch (Exception) { return null; }
        }

        static string Str(JsonObject p, string key)
        {
            JsonNode n = p[key];
            if (n == null) return null;
            return n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();
        }

        static long Num(JsonObject p, string key, long fallback = 0)
        {
            double d;
            string s = Str(p, key);
            return s == "true" ? 1 : s == "false" ? 0 : double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? (long)d : fallback;
        }

        static bool Bool(JsonObject p, string key) => Num(p, key) != 0;

        /// <summary>GameServer [--port N] [--state FILE] [--enable-version V] [--new-version V] [--country "JP;JPN;Japan"] [--time 2024-06-02T14:45:00Z] [--coupon CODE=Type:id:value,...]...</summary>
        public static void Main(string[] args)
        {
            var settings = new Dictionary<string, List<string>>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (!settings.ContainsKey(args[i])) settings[args[i]] = new List<string>();
                settings[args[i]].Add(args[i + 1]);
            }
            Func<string, string, string> get = (key, env) => settings.ContainsKey(key) ? settings[key].Last() : Environment.GetEnvironmentVariable(env);
            int port = int.Parse(get("--port", "GAME_SERVER_PORT") ?? "8470");
            var server = new GameServer(port, get("--state", "GAME_SERVER_STATE"));
            ServerState state = server.State;
            if (get("--enable-version", "GAME_SERVER_ENABLE_VERSION") != null) state.AndroidEnableVersion = state.IosEnableVersion = get("--enable-version", "GAME_SERVER_ENABLE_VERSION");
            if (get("--new-version", "GAME_SERVER_NEW_VERSION") != null) state.AndroidNewVersion = state.IosNewVersion = get("--new-version", "GAME_SERVER_NEW_VERSION");
            if (get("--country", "GAME_SERVER_COUNTRY") != null) state.Country = get("--country", "GAME_SERVER_COUNTRY");
            if (get("--time", "GAME_SERVER_TIME") != null) state.ServerTime = DateTimeOffset.Parse(get("--time", "GAME_SERVER_TIME"), System.Globalization.CultureInfo.InvariantCulture).ToUnixTimeSeconds();
            foreach (string coupon in settings.ContainsKey("--coupon") ? settings["--coupon"] : new List<string>())
            {
                string[] parts = coupon.Split('=');
                state.Coupons[parts[0]] = parts[1].Split(',').Select(r => r.Split(':')).Select(r => new Reward { ItemType = r[0], ItemId = int.Parse(r[1]), ItemValue = int.Parse(r[2]) }).ToList();
            }
            server.Start();
            Console.WriteLine("[GameServer] stand-in game server listening on " + server.Url + " (game version gate " + state.AndroidEnableVersion + ", country " + state.Country + ")");
            var stop = new ManualResetEventSlim();
            Action<PosixSignalContext> quit = c => { c.Cancel = true; stop.Set(); };
            using (PosixSignalRegistration.Create(PosixSignal.SIGINT, quit))
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, quit))
                stop.Wait();
            server.Dispose();
        }
    }
}
