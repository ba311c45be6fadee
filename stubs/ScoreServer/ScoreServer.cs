// Stand-in for the game's PHP high-score server: the six scripts HighScoreHandler posts its forms
// to, answering plain text, with players, saves and scores in memory. Listens on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;

public class ScoreServer
{
    private class Player
    {
        public int m_id;
        public string m_name;
        public string m_pw;
        public string m_steamID;
    }

    private class Save
    {
        public int m_olsid;
        public string m_name;
    }

    private class Score
    {
        public int m_score;
        public string m_plat;
    }

    private readonly HttpListener m_listener = new HttpListener();
    private readonly string m_secret;
    private readonly string m_localKey;
    private readonly List<Player> m_players = new List<Player>();
    private readonly Dictionary<string, Save> m_saves = new Dictionary<string, Save>();
    private readonly Dictionary<(int mode, int level, int pid), Score> m_scores = new Dictionary<(int, int, int), Score>();

    /// <summary>The keys default to the values the game's client holds.</summary>
    public ScoreServer(int port, string secret = "SECRET_KEY_PLACEHOLDER", string localKey = "LOCAL_KEY_PLACEHOLDER")
    {
        m_secret = secret;
        m_localKey = localKey;
        m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    public void Start()
    {
        m_listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        m_listener.Close();
    }

    private void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = m_listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            string answer;
            lock (m_players)
            {
                answer = Answer(Path.GetFileName(context.Request.Url.AbsolutePath), HttpUtility.ParseQueryString(body));
            }
            context.Response.StatusCode = answer == null ? 404 : 200;
            byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "not found");
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    private static string Md5(string text)
    {
        return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
    }

    private static int Int(NameValueCollection form, string field)
    {
        int value;
        return int.TryParse(form[field], out value) ? value : -1;
    }

    private Player Named(string name)
    {
        return m_players.FirstOrDefault(p => p.m_name == name);
    }

    private string Answer(string script, NameValueCollection form)
    {
        string name = form["name"] ?? string.Empty;
        string pw = form["pw"] ?? string.Empty;
        string sid = form["sid"] ?? string.Empty;
        Player player = Named(name);
        Save save;
        m_saves.TryGetValue(sid, out save);
        switch (script)
        {
            case "hello4_.php":
                return "hello " + form["vers"];

            case "checkandadduser3.php":
                if (player != null && player.m_pw != pw) return "-1";
                if (save != null && save.m_name != name) return "-2";
                if (player == null)
                {
                    player = new Player { m_id = m_players.Count + 1, m_name = name, m_pw = pw, m_steamID = form["steamid"] ?? string.Empty };
                    m_players.Add(player);
                }
                if (save == null)
                {
                    save = new Save { m_olsid = m_saves.Count + 1, m_name = name };
                    m_saves[sid] = save;
                }
                return player.m_id + ":" + save.m_olsid + ":" + player.m_steamID;

            case "checkuser.php":
                if (player == null) return "-3";
                if (player.m_pw != pw) return "-1";
                if (save != null && save.m_name != name) return "-2";
                return player.m_id + ":" + player.m_steamID;

            case "addHighScore.php":
                var board = (Int(form, "gamemode"), Int(form, "level"), Int(form, "pid"));
                Score best;
                if (!m_scores.TryGetValue(board, out best) || Int(form, "score") > best.m_score)
                {
                    m_scores[board] = new Score { m_score = Int(form, "score"), m_plat = form["plat"] };
                }
                return "Succeeded";

            case "getLevelScores.php":
                int mode = Int(form, "gamemode"), level = Int(form, "level");
                return string.Join("\n", m_scores.Where(s => s.Key.mode == mode && s.Key.level == level)
                    .OrderByDescending(s => s.Value.m_score).Take(Math.Max(0, Int(form, "limit")))
                    .Select(s => m_players[s.Key.pid - 1].m_name + ":" + s.Value.m_score + ":" + s.Key.pid + ":" + s.Value.m_plat));

            case "getPlayerStats.php":
                int pid = Int(form, "pid");
                if (pid < 1 || pid > m_players.Count) return string.Empty;
                player = m_players[pid - 1];
                Score overall;
                int total = m_scores.TryGetValue((100, 1, pid), out overall) ? overall.m_score : 0;
                StringBuilder stats = new StringBuilder();
                stats.Append(player.m_name + "\n");
                stats.Append(Md5(total + player.m_name + Md5(player.m_pw + player.m_name + m_localKey) + m_secret) + "\n");
                stats.Append(pid + ":" + Int(form, "olsid") + ":" + total + "\n");
                foreach (var s in m_scores.Where(s => s.Key.pid == pid))
                {
                    stats.Append(s.Key.mode + ":" + s.Key.level + ":" + s.Value.m_score + "\n");
                }
                return stats.ToString();
        }
        return null;
    }

    /// <summary>Options: --port N (default 8080), --secret KEY, --localkey KEY.</summary>
    public static void Main(string[] args)
    {
        Func<string, string, string> option = (flag, fallback) =>
        {
            int at = Array.IndexOf(args, flag);
            return at >= 0 && at + 1 < args.Length ? args[at + 1] : fallback;
        };
        int port = int.Parse(option("--port", "8080"));
        ScoreServer server = new ScoreServer(port, option("--secret", "SECRET_KEY_PLACEHOLDER"), option("--localkey", "LOCAL_KEY_PLACEHOLDER"));
        server.Start();
        Console.WriteLine("Score server stand-in on http://127.0.0.1:" + port + "/vwars/");
        Thread.Sleep(Timeout.Infinite);
    }
}
