// Stand-in for the game's server (the SK backend): the content it hands out, the asset bundles and their
// list from the game's data folder (EngineLoop.DataRoot/Bundles), and the PvP game info and image versions, zipped.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;

namespace GameServer
{
    public static class Content
    {
        // The bundles the server holds for the game, as its bundle loader asks for them by type; a bundle
        // folder shipped in the data folder is listed too.
        static readonly string[] s_catalogue =
        {
            "GameInfo", "DefaultSession", "sound_commonExploration", "sound_Challenge_SpaceCombact", "sound_commonUI",
            "planetSectorImages", "animationPng", "stories", "sound_narration", "sound_Challenge_CharacterCombact",
            "sound_Challenge_Diplomacy", "sound_Challenge_Engineering", "sound_Challenge_Medical", "sound_Challenge_Science",
            "sound_minigame", "avatars_new", "challenge_1000", "challenge_1000_1400", "challenge_1400_2000",
            "challenge_2000_2500", "challenge_2500_3000", "Packs", "vip_rooms", "PvPCardsInfo", "PvPCardsFX",
            "PvPShipsInfo", "PvPShipsCombat", "PvPOfficers", "PvPGuilds", "PvPSounds", "BotNames", "PVPChallengeData",
            "tutorialBundle", "PvPSandbox"
        };

        /// <summary>The version every bundle of the list carries.</summary>
        public const int BundleVersion = 1;

        static string BundlesFolder { get { return Path.Combine(EngineLoop.DataRoot, "Bundles"); } }

        /// <summary>The names of the bundles the server holds.</summary>
        public static IEnumerable<string> BundleNames()
        {
            IEnumerable<string> shipped = Directory.Exists(BundlesFolder)
                ? Directory.GetDirectories(BundlesFolder).Select(Path.GetFileName)
                : Enumerable.Empty<string>();
            return s_catalogue.Concat(shipped).Distinct();
        }

        internal static ServerResponse BundleList(ServerRequest r)
        {
            string root = "https://" + r.Host + "/api/v1/" + r.GameCode + "/unityAssets/bundles/";
            var list = new JsonArray();
            foreach (string name in BundleNames())
                list.Add(new JsonObject { ["type"] = name, ["file_path"] = root + Uri.EscapeDataString(name) + ".unity3d", ["ts"] = BundleVersion.ToString() });
            return ServerResponse.Success(ServerResponse.Member("list", list));
        }

        internal static ServerResponse Bundle(ServerRequest r)
        {
            string name = Path.GetFileNameWithoutExtension(r.Path);
            if (!r.Path.EndsWith(".unity3d", StringComparison.OrdinalIgnoreCase) || !BundleNames().Contains(name))
                return ServerResponse.NotFound("No such bundle: " + name);
            return ServerResponse.File(Encoding.UTF8.GetBytes("UnityWeb " + name), "application/vnd.unity");
        }

        // The PvP game info (Data/GameServer/GameInfo: master values, image versions, the PvP tutorial), zipped,
        // as the PvP part downloads it.
        internal static ServerResponse GameInfo()
        {
            string folder = Path.Combine(EngineLoop.DataRoot, "GameServer", "GameInfo");
            if (!Directory.Exists(folder)) return ServerResponse.NotFound("No game info");
            return ServerResponse.File(Zip(folder), "application/zip");
        }

        // An image version's art (Data/GameServer/Images/<version>/, none shipped: the art is blank), zipped.
        internal static ServerResponse Images(ServerRequest r)
        {
            string version = Path.GetFileNameWithoutExtension(r.Path);
            if (!r.Path.EndsWith(".zip", StringComparison.OrdinalIgnoreCase)) return ServerResponse.NotFound("No such image version: " + version);
            return ServerResponse.File(Zip(Path.Combine(EngineLoop.DataRoot, "GameServer", "Images", version)), "application/zip");
        }

        static byte[] Zip(string folder)
        {
            var stream = new MemoryStream();
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                if (Directory.Exists(folder))
                    foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                    {
                        ZipArchiveEntry entry = zip.CreateEntry(Path.GetRelativePath(folder, file).Replace('\\', '/'));
                        using (Stream s = entry.Open()) s.Write(File.ReadAllBytes(file));
                    }
            }
            return stream.ToArray();
        }
    }
}
