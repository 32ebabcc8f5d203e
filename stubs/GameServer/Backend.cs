// Stand-in for the game's server (the SK backend and its asset, analytics and session hosts), answered
// in-process for WWW: it starts empty, keeps what it is sent (in memory, and uploads in the save folder
// under GameServer/) and answers from that; its clock is the engine's, EngineLoop.Now.
//
// Hosts: st.backend.example, alpha.backend.example (the game's API and its bundle server),
// analytics.backend.example, st.gameserver.example, sessions.example. Paths, below /api/v1/<game code>:
//   /ts.json                                  server time: {"status","cts"}
//   /unityAssets/unityAssetsList.json         the bundle list: {"status","list":[{"type","file_path","ts"}]}
//   /unityAssets/bundles/<name>.unity3d       a bundle of the list
//   /game-info/download.plist                 the PvP game info (GameInfo.plist), zipped
//   /game-info/images/<version>.zip           an image version's art, zipped
//   /tournaments/list.json                    {"status","list":{"single":[tournament...]}}
//   /tournaments/joinRoom.json                username, tournamentId, userType, dataKey
//   /tournaments/updateTournamentScore.json   username, tournamentId, scoreOne, credits, rewards
//   /tournaments/tournamentLeaderBoard.json   tournamentId, limit, filterby (ASC|DESC), username
//   /users/add.json                           username (fbId, udid, name, ...): adds or updates a user
//   /users/get.json                           username, fbId or udid: {"status","user"}
//   /users/updateScores.json                  username and scores (level, shipname, guild, guildrankpoints, imageindex, ...)
//   /users/leader-board-tropies.json          username, page, limit: {"status","leaderBoard","nearBy"}
//   /users/onlineMatchUser.json               username, ipaddress, rankpoints, minrankpoints: {"status","list":{"userfound",...}}
//   /users/deleteOnlineMatchUser.json         username
//   /users/add-static-session.json            username, file staticFile (the zipped session)
//   /users/get-static-session.json            username: the last session uploaded
//   /users/getSTBackupStaticSession.json      username: the one before it
//   /support/send.json                        username, email, description, ...
//   /iap/androidAdd.json                      the purchase to check (username, receipt, objectCode, categoryCode, ...)
//   /bulk/add.json (analytics host)           analytics events, any fields
//   /announcements/list.json                  {"status","announcements":[{"offers":[announcement...]}]}
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace GameServer
{
    public static class Backend
    {
        static readonly string[] s_hosts =
        {
            "st.backend.example", "alpha.backend.example", "analytics.backend.example", "st.gameserver.example", "sessions.example"
        };

        /// <summary>The server's folder for uploads, under the save folder.</summary>
        public static string DataFolder
        {
            get
            {
                string dir = Path.Combine(EngineLoop.SaveDir, "GameServer");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>The server's clock: the engine's wall clock, as Unix seconds.</summary>
        public static long Now { get { return new DateTimeOffset(EngineLoop.Now).ToUnixTimeSeconds(); } }

        /// <summary>The game's hosts answer as offline (every request fails): the setting GAME_OFFLINE (1 or true) at
        /// each start; a test may change it while the game runs.</summary>
        public static bool Offline;

        public static bool Serves(string host)
        {
            return s_hosts.Contains((host ?? "").ToLowerInvariant());
        }

        /// <summary>Forgets everything kept in memory (the uploads in the save folder stay) and reads its schedule anew.</summary>
        public static void Reset()
        {
            Tournaments.Reset();
            Users.Reset();
            Announcements.Reset();
            Schedule.Load();
            string offline = Environment.GetEnvironmentVariable("GAME_OFFLINE");
            Offline = offline == "1" || string.Equals(offline, "true", StringComparison.OrdinalIgnoreCase);
        }

        public static ServerResponse Handle(string method, Uri uri, byte[] body, IDictionary<string, string> headers)
        {
            var request = new ServerRequest(method, uri, body, headers, EngineLoop.Now);
            try
            {
                return Route(request);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is IOException)
            {
                Debug.LogWarning("GameServer: " + request.Path + " failed: " + e.Message);
                return ServerResponse.Failure("Invalid request: " + e.Message);
            }
        }

        static ServerResponse Route(ServerRequest r)
        {
            string path = r.Path.ToLowerInvariant();
            if (path.StartsWith("/unityassets/bundles/", StringComparison.Ordinal)) return Content.Bundle(r);
            if (path.StartsWith("/game-info/images/", StringComparison.Ordinal)) return Content.Images(r);
            switch (path)
            {
                case "/ts.json": return ServerResponse.Success(ServerResponse.Member("cts", Now.ToString()));
                case "/unityassets/unityassetslist.json": return Content.BundleList(r);
                case "/game-info/download.plist": return Content.GameInfo();
                case "/tournaments/list.json": return Tournaments.List();
                case "/tournaments/joinroom.json": return Tournaments.Join(r);
                case "/tournaments/updatetournamentscore.json": return Tournaments.UpdateScore(r);
                case "/tournaments/tournamentleaderboard.json": return Tournaments.LeaderBoard(r);
                case "/users/add.json": return Users.Add(r);
                case "/users/get.json": return Users.Get(r);
                case "/users/updatescores.json": return Users.UpdateScores(r);
                case "/users/leader-board-tropies.json": return Users.LeaderBoard(r);
                case "/users/onlinematchuser.json": return Users.OnlineMatch(r);
                case "/users/deleteonlinematchuser.json": return Users.LeaveOnlineMatch(r);
                case "/users/add-static-session.json": return Sessions.Upload(r);
                case "/users/get-static-session.json": return Sessions.Download(r, false);
                case "/users/getstbackupstaticsession.json": return Sessions.Download(r, true);
                case "/support/send.json": return Inbox.Support(r);
                case "/iap/androidadd.json": return Inbox.Purchase(r);
                case "/bulk/add.json": return Inbox.Analytics(r);
                case "/announcements/list.json": return Announcements.List();
            }
            return ServerResponse.NotFound("No such path: " + r.Path);
        }
    }
}
