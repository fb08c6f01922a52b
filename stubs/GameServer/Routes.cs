// Stand-in for the game's server: its routes, one handler each (paths as in src/Assets/Resources/ObrarexServices.json).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

static partial class Program
{
    static readonly Dictionary<string, Func<NameValueCollection, Player, JsonObject>> Routes =
        new Dictionary<string, Func<NameValueCollection, Player, JsonObject>>
    {
        [""] = (f, me) => new JsonObject { ["message"] = "ok" },
        ["game_version"] = (f, me) => new JsonObject { ["version"] = _version },
        ["login"] = (f, me) => Login(Players.FirstOrDefault(p =>
            p.Password != null && p.Username == f["username"] && p.Password == f["password"])),
        ["login_guest"] = (f, me) => Login(Players.FirstOrDefault(p => p.IdentityId != null && p.IdentityId == f["identity_id"])),
        ["register"] = (f, me) => Register(new Player
        {
            Username = f["username"], Password = f["password"], Name = f["name"], Email = f["email"]
        }),
        ["register_guest"] = (f, me) => Register(new Player
        {
            Username = f["identity_id"], IdentityId = f["identity_id"], Name = "Guest"
        }),
        ["player_exist"] = (f, me) => new JsonObject
        {
            ["user"] = f["identity_id"] != null
                ? Players.Any(p => p.IdentityId == f["identity_id"])
                : Players.Any(p => p.Username == f["username"])
        },
        ["signup"] = (f, me) =>
        {
            Me(me);
            if (string.IsNullOrEmpty(f["username"]) || Players.Any(p => p != me && p.Username == f["username"]))
                return new JsonObject { ["registered"] = false };
            me.Username = f["username"];
            me.Name = f["name"];
            me.Email = f["email"];
            me.Password = f["password"];
            return new JsonObject { ["registered"] = true };
        },
        ["fetch_user_info"] = (f, me) => new JsonObject { ["progress"] = Me(me).Progress.DeepClone() },
        ["update_fields"] = (f, me) => Update(Me(me), f["key"], f["op"], f["value"]),
        ["player_edit"] = (f, me) =>
        {
            Me(me);
            if (f["field"] == "name")
                me.Name = f["value"];
            else if (f["field"] == "email")
                me.Email = f["value"];
            else
                throw new Refused("unknown field");
            return new JsonObject { ["info"] = Info(me) };
        },
        ["leaderboard_users"] = (f, me) => new JsonObject
        {
            ["leaderboard_players"] = List(Players, Board(f["lead_id"])[2], Int(f["offset"]), Int(f["limit"]))
        },
        ["leaderboard_info"] = (f, me) => new JsonObject { ["leaderboard_info"] = BoardInfo(Board(f["lead_id"])) },
        ["leaderboard_info_all"] = (f, me) => new JsonObject
        {
            ["leaderboards"] = new JsonArray(Boards.Select(b => (JsonNode)BoardInfo(b)).ToArray())
        },
        ["league_register_player"] = (f, me) =>
        {
            CheckLeague(f);
            Me(me).InLeague = true;
            return new JsonObject { ["registered"] = true };
        },
        ["league_info"] = (f, me) =>
        {
            CheckLeague(f);
            return new JsonObject { ["league"] = League() };
        },
        ["league_info_all"] = (f, me) => new JsonObject { ["leagues"] = new JsonArray(League()) },
        ["division_info"] = (f, me) =>
        {
            CheckLeague(f);
            return new JsonObject { ["division"] = Division(Int(f["div_id"])) };
        },
        ["division_info_all"] = (f, me) =>
        {
            CheckLeague(f);
            return new JsonObject { ["divisions"] = Divisions() };
        },
        ["league_top_players"] = (f, me) =>
        {
            CheckLeague(f);
            return new JsonObject { ["players"] = List(Players.Where(p => p.InLeague), "score", 0, Int(f["limit"])) };
        },
        ["my_division_players"] = (f, me) =>
        {
            var position = Position(InLeague(f, me));
            return new JsonObject
            {
                ["users"] = List(Players.Where(p => p.InLeague && Position(p) == position), "score", 0, Int(f["limit"]))
            };
        },
        ["my_division_info"] = (f, me) => new JsonObject { ["division"] = Division(Position(InLeague(f, me))) },
    };

    static JsonObject Login(Player p)
    {
        if (p == null)
            throw new Refused("wrong username or password");
        var token = Guid.NewGuid().ToString("N");
        Tokens[token] = p;
        var answer = Data(p);
        answer["auth_token"] = token;
        return answer;
    }

    static JsonObject Register(Player p)
    {
        if (string.IsNullOrEmpty(p.Username) || Players.Any(o => o.Username == p.Username))
            return new JsonObject { ["registered"] = false };
        p.Id = (Players.Count + 1).ToString();
        Players.Add(p);
        return new JsonObject { ["registered"] = true };
    }

    static JsonObject Update(Player me, string key, string op, string value)
    {
        if (key == null || !me.Progress.ContainsKey(key))
            throw new Refused("unknown field");
        double number, old;
        var isNumber = double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        if (op == "set")
            me.Progress[key] = isNumber ? JsonValue.Create(number) : JsonValue.Create(value);
        else if ((op == "inc" || op == "dec") && isNumber && Number(me.Progress[key], out old))
            me.Progress[key] = op == "inc" ? old + number : old - number;
        else
            throw new Refused("field not numeric or unknown op");
        return new JsonObject { ["progress"] = me.Progress.DeepClone() };
    }
}
