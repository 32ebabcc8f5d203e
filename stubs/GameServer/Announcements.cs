// Stand-in for the game's server (the SK backend): the announcements and offers shown at launch. It starts
// with none; a test adds one with Add.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class Announcements
    {
        sealed class Announcement
        {
            public Dictionary<string, string> fields;
            public Dictionary<string, string> income;
        }

        static readonly List<Announcement> s_announcements = new List<Announcement>();

        internal static void Reset()
        {
            s_announcements.Clear();
        }

        /// <summary>Adds an announcement with the fields the game reads (offerId, offerSubType, alertType, title,
        /// description, ipadImageURL, isFreeReward, fromDate, toDate) and its income (command, research, power,
        /// badges).</summary>
        public static void Add(IDictionary<string, string> fields, IDictionary<string, string> income)
        {
            s_announcements.Add(new Announcement
            {
                fields = new Dictionary<string, string>(fields),
                income = new Dictionary<string, string>(income)
            });
        }

        /// <summary>{"status","announcements":[{"offers":[announcement...]}]}: the announcements kept, in the
        /// order they were added.</summary>
        internal static ServerResponse List()
        {
            var offers = new JsonArray();
            foreach (Announcement a in s_announcements)
            {
                var json = new JsonObject();
                foreach (var pair in a.fields) json[pair.Key] = pair.Value;
                var income = new JsonObject();
                foreach (var pair in a.income) income[pair.Key] = pair.Value;
                json["income"] = income;
                offers.Add(json);
            }
            var packs = new JsonArray();
            if (offers.Count > 0)
                packs.Add(new JsonObject { ["offers"] = offers });
            return ServerResponse.Success(ServerResponse.Member("announcements", packs));
        }
    }
}
