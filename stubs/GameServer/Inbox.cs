// Stand-in for the game's server (the SK backend): what the game reports to it, kept in order and
// answered: support messages and reviews (printed), in-app purchases to check, and analytics events.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameServer
{
    public static class Inbox
    {
        static readonly List<Dictionary<string, string>> s_support = new List<Dictionary<string, string>>();
        static readonly List<Dictionary<string, string>> s_purchases = new List<Dictionary<string, string>>();
        static readonly List<Dictionary<string, string>> s_analytics = new List<Dictionary<string, string>>();

        public static IReadOnlyList<Dictionary<string, string>> SupportMessages { get { return s_support; } }
        public static IReadOnlyList<Dictionary<string, string>> Purchases { get { return s_purchases; } }
        public static IReadOnlyList<Dictionary<string, string>> AnalyticsEvents { get { return s_analytics; } }

        internal static void Reset()
        {
            s_support.Clear();
            s_purchases.Clear();
            s_analytics.Clear();
        }

        internal static ServerResponse Support(ServerRequest r)
        {
            if (r["description"].Trim().Length == 0) return ServerResponse.Failure("Description Required");
            s_support.Add(r.Parameters());
            Debug.Log("GameServer: support message from " + r["username"] + " <" + r["email"] + ">: " + r["description"]);
            return ServerResponse.Success();
        }

        // The purchase is recorded; it checks out when it carries a receipt and names what was bought.
        internal static ServerResponse Purchase(ServerRequest r)
        {
            Dictionary<string, string> purchase = r.Parameters();
            bool valid = new[] { "username", "receipt", "objectCode", "categoryCode" }.All(k => r[k].Length > 0);
            purchase["valid"] = valid ? "1" : "0";
            s_purchases.Add(purchase);
            return valid ? ServerResponse.Success() : ServerResponse.Failure("Invalid Purchase");
        }

        internal static ServerResponse Analytics(ServerRequest r)
        {
            Dictionary<string, string> e = r.Parameters();
            if (r.BodyText.Length > 0) e["body"] = r.BodyText;
            s_analytics.Add(e);
            return ServerResponse.Success();
        }
    }
}
