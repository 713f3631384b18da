using System.IO;
using System.IO.Compression;

/// <summary>
/// Zip helpers. Decompress runs synchronously, so the files are there when it returns.
/// </summary>
public class GameCompress
{
    public static void Decompress(string zipPath, string destDir, bool overwrite)
    {
        if (!Directory.Exists(destDir))
        {
            Directory.CreateDirectory(destDir);
        }
        ZipFile.ExtractToDirectory(zipPath, destDir, overwrite);
    }
}
