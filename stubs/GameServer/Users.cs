// Stand-in for the game's server (the SK backend): the players it knows (added by the game), their scores,
// the trophies leader board, and the players waiting for an online match.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class Users
    {
        sealed class User
        {
            public string username;
            public readonly Dictionary<string, string> fields = new Dictionary<string, string>();
            public readonly Dictionary<string, string> scores = new Dictionary<string, string>();
        }

        sealed class Waiting
        {
            public string username;
            public string ipaddress;
            public int rankpoints;
        }

        static readonly Dictionary<string, User> s_users = new Dictionary<string, User>();
        static readonly List<Waiting> s_waiting = new List<Waiting>();
        static readonly string[] s_notFields = { "username", "p" };

        internal static void Reset()
        {
            s_users.Clear();
            s_waiting.Clear();
        }

        internal static Dictionary<string, string> ScoresOf(string username)
        {
            return s_users.TryGetValue(username, out User u) ? u.scores : new Dictionary<string, string>();
        }

        internal static ServerResponse Add(ServerRequest r)
        {
            string name = r["username"];
            if (name.Length == 0) return ServerResponse.Failure("Username Required");
            if (!s_users.TryGetValue(name, out User u)) s_users[name] = u = new User { username = name };
            foreach (var pair in r.Parameters().Where(p => !s_notFields.Contains(p.Key))) u.fields[pair.Key] = pair.Value;
            return ServerResponse.Success(ServerResponse.Member("user", ToJson(u)));
        }

        internal static ServerResponse Get(ServerRequest r)
        {
            User u = null;
            if (r["username"].Length > 0) s_users.TryGetValue(r["username"], out u);
            foreach (string key in new[] { "fbId", "udid" })
                if (u == null && r[key].Length > 0)
                    u = s_users.Values.FirstOrDefault(x => x.fields.TryGetValue(key, out string v) && v == r[key]);
            if (u == null) return ServerResponse.Failure("User Not Found");
            return ServerResponse.Success(ServerResponse.Member("user", ToJson(u)));
        }

        internal static ServerResponse UpdateScores(ServerRequest r)
        {
            if (!s_users.TryGetValue(r["username"], out User u)) return ServerResponse.Failure("User Not Found");
            foreach (var pair in r.Parameters().Where(p => !s_notFields.Contains(p.Key))) u.scores[pair.Key] = pair.Value;
            return ServerResponse.Success(ServerResponse.Member("user", ToJson(u)));
        }

        /// <summary>The players with scores, most rank points first: a page of them, and those around the asking player.</summary>
        internal static ServerResponse LeaderBoard(ServerRequest r)
        {
            List<User> ranked = s_users.Values.Where(u => u.scores.Count > 0)
                .OrderByDescending(u => Number(u.scores, "guildrankpoints"))
                .ThenByDescending(u => Number(u.scores, "level"))
                .ThenBy(u => u.username, StringComparer.Ordinal).ToList();
            int limit = r["limit"].Length > 0 ? int.Parse(r["limit"], CultureInfo.InvariantCulture) : 10;
            int page = r["page"].Length > 0 ? int.Parse(r["page"], CultureInfo.InvariantCulture) : 0;
            var top = new JsonArray();
            foreach (User u in ranked.Skip(page * limit).Take(limit)) top.Add(Ranked(u, ranked.IndexOf(u) + 1));
            var near = new JsonArray();
            int mine = ranked.FindIndex(u => u.username == r["username"]);
            if (mine >= 0)
                for (int i = Math.Max(0, mine - limit / 2); i < Math.Min(ranked.Count, mine + limit / 2 + 1); i++)
                    near.Add(Ranked(ranked[i], i + 1));
            return ServerResponse.Success(ServerResponse.Member("leaderBoard", top), ServerResponse.Member("nearBy", near));
        }

        /// <summary>Pairs the asking player with another who waits for a match within the rank range; else
        /// the player waits. With one player on this server, nobody else ever waits unless a test adds one.</summary>
        internal static ServerResponse OnlineMatch(ServerRequest r)
        {
            string name = r["username"];
            int rank = r["rankpoints"].Length > 0 ? (int)double.Parse(r["rankpoints"], CultureInfo.InvariantCulture) : 0;
            int range = r["minrankpoints"].Length > 0 ? (int)double.Parse(r["minrankpoints"], CultureInfo.InvariantCulture) : int.MaxValue;
            Waiting other = s_waiting.FirstOrDefault(w => w.username != name && Math.Abs((long)w.rankpoints - rank) <= range);
            if (other != null)
            {
                s_waiting.Remove(other);
                return ServerResponse.Success(ServerResponse.Member("list", new JsonObject
                {
                    ["userfound"] = "1", ["username"] = other.username, ["ipaddress"] = other.ipaddress,
                    ["rankpoints"] = other.rankpoints.ToString(CultureInfo.InvariantCulture)
                }));
            }
            s_waiting.RemoveAll(w => w.username == name);
            s_waiting.Add(new Waiting { username = name, ipaddress = r["ipaddress"], rankpoints = rank });
            return ServerResponse.Success(ServerResponse.Member("list", new JsonObject { ["userfound"] = "0" }));
        }

        internal static ServerResponse LeaveOnlineMatch(ServerRequest r)
        {
            s_waiting.RemoveAll(w => w.username == r["username"]);
            return ServerResponse.Success();
        }

        /// <summary>A player with these scores, as another device sends them (for tests).</summary>
        public static void AddPlayer(string username, IDictionary<string, string> scores)
        {
            if (!s_users.TryGetValue(username, out User u)) s_users[username] = u = new User { username = username };
            foreach (var pair in scores) u.scores[pair.Key] = pair.Value;
        }

        /// <summary>Puts a player in the online-match queue, as another device would (for tests).</summary>
        public static void AddWaitingPlayer(string username, string ipaddress, int rankpoints)
        {
            s_waiting.Add(new Waiting { username = username, ipaddress = ipaddress, rankpoints = rankpoints });
        }

        static JsonObject ToJson(User u)
        {
            var json = new JsonObject { ["username"] = u.username };
            foreach (var pair in u.fields) json[pair.Key] = pair.Value;
            var scores = new JsonObject();
            foreach (var pair in u.scores) scores[pair.Key] = pair.Value;
            json["scores"] = scores;
            return json;
        }

        static JsonObject Ranked(User u, int rank)
        {
            var scores = new JsonObject();
            foreach (var pair in u.scores) scores[pair.Key] = pair.Value;
            return new JsonObject
            {
                ["username"] = u.username,
                ["name"] = u.fields.TryGetValue("name", out string n) ? n : u.username,
                ["rank"] = rank.ToString(CultureInfo.InvariantCulture),
                ["scores"] = scores
            };
        }

        static double Number(Dictionary<string, string> values, string key)
        {
            return values.TryGetValue(key, out string v) && double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
        }
    }
}
