// Stand-in for the game's server (the SK backend): the tournaments (PvP events and the power hour), the
// players who joined each and their scores. It starts with none; a test adds one with Add.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class Tournaments
    {
        sealed class Tournament
        {
            public string tid;
            public Dictionary<string, string> fields;
            public List<string> images;
            public readonly Dictionary<string, Entry> entries = new Dictionary<string, Entry>();
        }

        sealed class Entry
        {
            public string username;
            public string userType;
            public string dataKey;
            public double score;
            public string credits = "0";
            public string rewards = "0";
        }

        static readonly List<Tournament> s_tournaments = new List<Tournament>();
        static int s_nextId = 1;

        internal static void Reset()
        {
            s_tournaments.Clear();
            s_nextId = 1;
        }

        /// <summary>Adds a tournament with the fields the game reads (code, tournamentName, eventType, startDate,
        /// endDate, eventDuration, rewards, associatedChallenge, interval, duration ...) and its image paths;
        /// gives its id (tid).</summary>
        public static string Add(IDictionary<string, string> fields, params string[] imagePaths)
        {
            var t = new Tournament
            {
                tid = (s_nextId++).ToString(CultureInfo.InvariantCulture),
                fields = new Dictionary<string, string>(fields),
                images = imagePaths.ToList()
            };
            t.fields["tid"] = t.tid;
            s_tournaments.Add(t);
            return t.tid;
        }

        internal static ServerResponse List()
        {
            var single = new JsonArray();
            foreach (Tournament t in s_tournaments)
            {
                var json = new JsonObject();
                foreach (var pair in t.fields) json[pair.Key] = pair.Value;
                var images = new JsonArray();
                foreach (string path in t.images) images.Add(new JsonObject { ["path"] = path });
                json["images"] = images;
                single.Add(json);
            }
            return ServerResponse.Success(ServerResponse.Member("list", new JsonObject { ["single"] = single }));
        }

        internal static ServerResponse Join(ServerRequest r)
        {
            Tournament t = Find(r["tournamentId"]);
            if (t == null) return ServerResponse.Failure("Tournament Not Found");
            string user = r["username"];
            if (user.Length == 0) return ServerResponse.Failure("Username Required");
            if (t.entries.ContainsKey(user)) return ServerResponse.Failure("Duplicate User Entry");
            t.entries[user] = new Entry { username = user, userType = r["userType"], dataKey = r["dataKey"] };
            return ServerResponse.Success();
        }

        internal static ServerResponse UpdateScore(ServerRequest r)
        {
            Tournament t = Find(r["tournamentId"]);
            if (t == null) return ServerResponse.Failure("Tournament Not Found");
            if (!t.entries.TryGetValue(r["username"], out Entry e)) return ServerResponse.Failure("User Not In Tournament");
            e.score = double.Parse(r["scoreOne"], CultureInfo.InvariantCulture);
            if (r["credits"].Length > 0) e.credits = r["credits"];
            if (r["rewards"].Length > 0) e.rewards = r["rewards"];
            return ServerResponse.Success();
        }

        /// <summary>The best scores (lowest first with filterby=ASC), and the asking player's own in playerInfo.</summary>
        internal static ServerResponse LeaderBoard(ServerRequest r)
        {
            Tournament t = Find(r["tournamentId"]);
            if (t == null) return ServerResponse.Failure("Tournament Not Found");
            bool ascending = !r["filterby"].Equals("DESC", StringComparison.OrdinalIgnoreCase);
            List<Entry> ranked = (ascending ? t.entries.Values.OrderBy(e => e.score) : t.entries.Values.OrderByDescending(e => e.score))
                .ThenBy(e => e.username, StringComparer.Ordinal).ToList();
            int limit = r["limit"].Length > 0 ? int.Parse(r["limit"], CultureInfo.InvariantCulture) : 10;
            var users = new JsonArray();
            foreach (Entry e in ranked.Take(limit)) users.Add(ToJson(t, e, ranked.IndexOf(e) + 1));
            var me = new JsonArray();
            Entry mine = ranked.FirstOrDefault(e => e.username == r["username"]);
            if (mine != null) me.Add(ToJson(t, mine, ranked.IndexOf(mine) + 1));
            return ServerResponse.Success(ServerResponse.Member("playerInfo", me), ServerResponse.Member("users", users));
        }

        static JsonObject ToJson(Tournament t, Entry e, int rank)
        {
            Dictionary<string, string> scores = Users.ScoresOf(e.username);
            string Score(string key) { return scores.TryGetValue(key, out string v) ? v : ""; }
            return new JsonObject
            {
                ["tid"] = t.tid,
                ["username"] = e.username,
                ["score"] = e.score.ToString(CultureInfo.InvariantCulture),
                ["credits"] = e.credits,
                ["rewards"] = e.rewards,
                ["rank"] = rank.ToString(CultureInfo.InvariantCulture),
                ["level"] = Score("level"),
                ["userScores"] = new JsonObject { ["imageindex"] = Score("imageindex"), ["shipname"] = Score("shipname") }
            };
        }

        static Tournament Find(string tid) { return s_tournaments.FirstOrDefault(t => t.tid == tid); }
    }
}
