// Stand-in for the game's server (the SK backend): the players' saved sessions, uploaded as a zip and kept
// in the save folder (GameServer/sessions/<username>/), the last one and the one before it as a backup.
using System.IO;
using System.Linq;
using UnityEngine;

namespace GameServer
{
    public static class Sessions
    {
        const string Current = "session.zip";
        const string Backup = "backup.zip";

        static string FolderOf(string username)
        {
            string safe = new string(username.Select(c => Path.GetInvalidFileNameChars().Contains(c) || c == '.' ? '_' : c).ToArray());
            return Path.Combine(Backend.DataFolder, "sessions", safe);
        }

        internal static ServerResponse Upload(ServerRequest r)
        {
            string name = r["username"];
            if (name.Length == 0) return ServerResponse.Failure("Username Required");
            byte[] data = r.Files.TryGetValue("staticFile", out byte[] f) ? f : r.Files.Values.FirstOrDefault();
            if (data == null || data.Length == 0) return ServerResponse.Failure("No Session File");
            string folder = FolderOf(name);
            Directory.CreateDirectory(folder);
            string current = Path.Combine(folder, Current);
            if (File.Exists(current)) File.Copy(current, Path.Combine(folder, Backup), true);
            File.WriteAllBytes(current, data);
            Debug.Log("GameServer: session of " + name + " stored (" + data.Length + " bytes)");
            return ServerResponse.Success();
        }

        internal static ServerResponse Download(ServerRequest r, bool backup)
        {
            string file = Path.Combine(FolderOf(r["username"]), backup ? Backup : Current);
            if (r["username"].Length == 0 || !File.Exists(file)) return ServerResponse.NotFound("No Session Found");
            return ServerResponse.File(File.ReadAllBytes(file), "application/zip");
        }
    }
}
