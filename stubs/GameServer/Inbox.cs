// Stand-in for the game's server (the SK backend): what the game reports to it, answered: support messages
// and reviews (printed), in-app purchases (checked), and analytics events (accepted).
using System.Linq;
using UnityEngine;

namespace GameServer
{
    public static class Inbox
    {
        internal static ServerResponse Support(ServerRequest r)
        {
            if (r["description"].Trim().Length == 0) return ServerResponse.Failure("Description Required");
            Debug.Log("GameServer: support message from " + r["username"] + " <" + r["email"] + ">: " + r["description"]);
            return ServerResponse.Success();
        }

        // The purchase checks out when it carries a receipt and names what was bought.
        internal static ServerResponse Purchase(ServerRequest r)
        {
            bool valid = new[] { "username", "receipt", "objectCode", "categoryCode" }.All(k => r[k].Length > 0);
            return valid ? ServerResponse.Success() : ServerResponse.Failure("Invalid Purchase");
        }

        internal static ServerResponse Analytics(ServerRequest r)
        {
            return ServerResponse.Success();
        }
    }
}
