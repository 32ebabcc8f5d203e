// Stand-in for the game's server (the SK backend): its schedule, what its operators set up for the players
// (launch announcements, tournaments: PvP events and power hours), read from a data file that a user can edit:
// Data/GameServer/Schedule.json beside the program, or the file named by the setting GAME_SERVER_SCHEDULE.
// {"announcements": [{"fields": {...}, "income": {...}}], "tournaments": [{"fields": {...}, "images": [...]}]},
// with the fields that Announcements.Add and Tournaments.Add take.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;

namespace GameServer
{
    public static class Schedule
    {
        public static string File
        {
            get { return Environment.GetEnvironmentVariable("GAME_SERVER_SCHEDULE") ?? Path.Combine(EngineLoop.DataRoot, "GameServer", "Schedule.json"); }
        }

        /// <summary>Adds what the schedule file holds to the server's announcements and tournaments.</summary>
        internal static void Load()
        {
            if (!System.IO.File.Exists(File)) return;
            JsonObject schedule = JsonNode.Parse(System.IO.File.ReadAllText(File)) as JsonObject;
            foreach (JsonNode a in Items(schedule, "announcements"))
                Announcements.Add(Strings(a["fields"]), Strings(a["income"]));
            foreach (JsonNode t in Items(schedule, "tournaments"))
                Tournaments.Add(Strings(t["fields"]), (t["images"] as JsonArray ?? new JsonArray()).Select(i => (string)i).ToArray());
        }

        static IEnumerable<JsonNode> Items(JsonObject schedule, string name)
        {
            return schedule?[name] as JsonArray ?? new JsonArray();
        }

        static Dictionary<string, string> Strings(JsonNode node)
        {
            var strings = new Dictionary<string, string>();
            if (node is JsonObject o)
                foreach (var pair in o) strings[pair.Key] = pair.Value is JsonValue v && v.TryGetValue(out string s) ? s : pair.Value?.ToJsonString();
            return strings;
        }
    }
}
