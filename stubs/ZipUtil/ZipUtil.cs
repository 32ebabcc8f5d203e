// Stand-in for the ZipUtil plugin (native zip and unzip): handed on to System.IO.Compression.
using System.IO;
using System.IO.Compression;

public class ZipUtil
{
    /// <summary>Extracts every entry of the zip file into that folder, replacing files already there.</summary>
    public static void Unzip(string zipFilePath, string location)
    {
        Directory.CreateDirectory(location);
        ZipFile.ExtractToDirectory(zipFilePath, location, true);
    }

    /// <summary>Writes a new zip file holding those files, each under its own file name.</summary>
    public static void Zip(string zipFileName, params string[] files)
    {
        string folder = Path.GetDirectoryName(Path.GetFullPath(zipFileName));
        if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
        if (File.Exists(zipFileName)) File.Delete(zipFileName);
        using (ZipArchive archive = ZipFile.Open(zipFileName, ZipArchiveMode.Create))
        {
            foreach (string file in files)
                archive.CreateEntryFromFile(file, Path.GetFileName(file));
        }
    }
}
