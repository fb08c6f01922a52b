// Stand-in for the game's server (the Obrarex services ObrarexService talks to): players, fields, leaderboards and one league in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;

class Refused : Exception
{
    public Refused(string message) : base(message) { }
}

class Player
{
    public string Id, Username, Password, Name, Email, IdentityId;
    public bool InLeague;
    public JsonObject Progress = new JsonObject
    {
        ["score"] = 0, ["BestScore"] = 0, ["AvatarIndex"] = 0, ["BadgeIndex"] = 0, ["coins"] = 0, ["gem"] = 0, ["level"] = 0
    };
}

static partial class Program
{
    const string LeagueId = "1";
    static readonly List<Player> Players = new List<Player>();
    static readonly Dictionary<string, Player> Tokens = new Dictionary<string, Player>();
    static readonly string[][] Boards = { new[] { "1", "best", "BestScore", "Best score" }, new[] { "2", "league", "score", "League score" } };
    static readonly string[] DivisionNames = { "Bronze", "Silver", "Gold", "Diamond" };
    static readonly int[] DivisionMinScore = { 0, 1000, 5000, 20000 };
    static string _version;

    static void Main(string[] args)
    {
        var port = args.Length > 0 ? args[0] : "5080";
        _version = args.Length > 1 ? args[1] : "10";
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("Game server listening on http://127.0.0.1:" + port + "/ (game version " + _version + ")");
        while (true)
        {
            var context = listener.GetContext();
            var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
            var auth = context.Request.Headers["Authorization"];
            Player me = null;
            if (auth != null && auth.StartsWith("Bearer "))
                Tokens.TryGetValue(auth.Substring(7), out me);
            JsonObject answer;
            Func<NameValueCollection, Player, JsonObject> route;
            if (!Routes.TryGetValue(context.Request.Url.AbsolutePath.Trim('/'), out route))
            {
                context.Response.StatusCode = 404;
                answer = new JsonObject { ["status"] = false, ["message"] = "no such route" };
            }
            else
            {
                try
                {
                    answer = route(form, me);
                    answer["status"] = true;
                }
                catch (Refused e)
                {
                    answer = new JsonObject { ["status"] = false, ["message"] = e.Message };
                }
            }
            var bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    static Player Me(Player me) => me ?? throw new Refused("unknown token");

    static Player InLeague(NameValueCollection f, Player me)
    {
        CheckLeague(f);
        if (!Me(me).InLeague)
            throw new Refused("not registered to the league");
        return me;
    }

    static void CheckLeague(NameValueCollection f)
    {
        if (f["league_id"] != LeagueId)
            throw new Refused("unknown league");
    }

    static int Int(string s) => int.TryParse(s, out var i) ? i : 0;

    static bool Number(JsonNode node, out double value) =>
        double.TryParse(node?.ToJsonString(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    static double Field(Player p, string field) => Number(p.Progress[field], out var v) ? v : 0;

    static int Position(Player p)
    {
        var position = 1;
        while (position < DivisionMinScore.Length && Field(p, "score") >= DivisionMinScore[position])
            position++;
        return position;
    }

    static JsonObject Info(Player p) => new JsonObject
    {
        ["id"] = p.Id, ["username"] = p.Username, ["name"] = p.Name ?? "", ["email"] = p.Email ?? "", ["identity_id"] = p.IdentityId ?? ""
    };

    static JsonObject Data(Player p) => new JsonObject
    {
        ["info"] = Info(p),
        ["progress"] = p.Progress.DeepClone(),
        ["division_progress"] = p.InLeague
            ? new JsonObject { ["score"] = Field(p, "score"), ["position"] = Position(p) }
            : new JsonObject()
    };

    static JsonArray List(IEnumerable<Player> players, string sortBy, int offset, int limit)
    {
        var sorted = players.OrderByDescending(p => Field(p, sortBy)).Skip(offset);
        if (limit > 0)
            sorted = sorted.Take(limit);
        return new JsonArray(sorted.Select(p => (JsonNode)Data(p)).ToArray());
    }

    static string[] Board(string id) => Boards.FirstOrDefault(b => b[0] == id) ?? throw new Refused("unknown leaderboard");

    static JsonObject BoardInfo(string[] b) => new JsonObject { ["id"] = b[0], ["name"] = b[1], ["sort_by"] = b[2], ["title"] = b[3] };

    static JsonObject Division(int position)
    {
        if (position < 1 || position > DivisionNames.Length)
            throw new Refused("unknown division");
        return new JsonObject
        {
            ["info"] = new JsonObject
            {
                ["id"] = position.ToString(), ["name"] = DivisionNames[position - 1], ["position"] = position, ["group"] = 1
            },
            ["config"] = new JsonObject
            {
                ["demotion"] = DivisionMinScore[position - 1],
                ["limit_d"] = 0,
                ["limit_p"] = 50,
                ["min_p"] = DivisionMinScore[position - 1],
                ["promotion"] = position < DivisionMinScore.Length ? DivisionMinScore[position] : 0
            }
        };
    }

    static JsonArray Divisions() =>
        new JsonArray(Enumerable.Range(1, DivisionNames.Length).Select(p => (JsonNode)Division(p)).ToArray());

    static JsonObject League() => new JsonObject
    {
        ["info"] = new JsonObject { ["id"] = LeagueId, ["name"] = "league", ["title"] = "League", ["remaining_time"] = 604800 },
        ["divisions"] = Divisions()
    };
}
