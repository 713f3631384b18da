/*
 * Static file and directory helpers, exposed to Lua, that wrap System.IO so that most failures are
 * logged through GameDebug.LogWarning and turned into a return value (false, "", null, 0 or an
 * empty array) instead of an exception. Writers, copies and moves first create the destination's
 * parent folder through CreateDirectory. Copy and Move choose the directory or the file variant by
 * checking whether the source is an existing directory. The directory variants rebuild each
 * entry's relative path from slash-normalised roots made by NormalizeDirectory. GetFiles and
 * GetDirectories list every entry and then filter the names by regex in SelectEntries.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;

[SLua.CustomLuaClass]
public class GameFile {
    /// <summary>
    /// Returns 0 both for a missing file and when opening fails, and only the failure is logged, so
    /// a 0 cannot tell an empty file from an absent one.
    /// </summary>
    public static long GetFileSize(string name)
    {
        long size = 0;
        try
        {
            if (File.Exists(name))
            {
                using (FileStream fs = File.OpenRead(name))
                {
                    size = fs.Length;
                }
            }
        }
        catch (Exception e)
        {
            GameDebug.LogWarning("Get file size failed : " + name + "\n" + e);
        }
        return size;
    }

    public static string GetFileExtension(string name)
    {
        string ext = "";
        // The last dot anywhere in the string is used, including one in a directory name, not only
        // in the file name. "a/b.txt" gives ".txt" with the dot kept, and a name with no dot gives
        // "".
        int idx = name.LastIndexOf(".");
        if (idx != -1)
        {
            ext = name.Substring(idx);
        }
        return ext;
    }

    /// <summary>
    /// Hashes the file's contents and returns the 16-byte MD5 as 32 uppercase hex digits, with
    /// BitConverter's dashes removed. Any failure, including a missing file, returns "" without
    /// logging.
    /// </summary>
    public static string GetFileMD5(string name)
    {
        try
        {
            using (Stream fs = File.OpenRead(name))
            {
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] bytes = md5.ComputeHash(fs);
                return BitConverter.ToString(bytes).Replace("-", "").ToUpper();
            }
        }
        catch
        {
            return "";
        }
    }

    public static string ReadText(string name)
    {
        try
        {
            return File.ReadAllText(name);
        }
        catch (Exception e)
        {
            // Failure returns "", which looks the same as reading an empty file.
            GameDebug.LogWarning("Read text failed : " + name + "\n" + e);
            return "";
        }
    }

    public static bool WriteText(string name, string text)
    {
        try
        {
            // Path.GetDirectoryName gives "" for a bare file name, which CreateDirectory accepts
            // as nothing to create. Its false result is not checked, so a folder that cannot be
            // made shows up as the write's exception instead.
            GameFile.CreateDirectory(Path.GetDirectoryName(name));
            File.WriteAllText(name, text);
            return true;
        }
        catch (Exception e)
        {
            GameDebug.LogWarning("Write text failed : " + name + "\n" + e);
            return false;
        }
    }

    public static byte[] ReadBytes(string name)
    {
        try
        {
            return File.ReadAllBytes(name);
        }
        catch (Exception e)
        {
            GameDebug.LogWarning("Read bytes failed : " + name + "\n" + e);
            // Null, not an empty array, marks failure, and ReadTexture relies on this check.
            return null;
        }
    }

    public static bool WriteBytes(string name, byte[] bytes)
    {
        try
        {
            GameFile.CreateDirectory(Path.GetDirectoryName(name));
            File.WriteAllBytes(name, bytes);
            return true;
        }
        catch (Exception e)
        {
            GameDebug.LogWarning("Write bytes failed : " + name + "\n" + e);
            return false;
        }
    }

    public static void ReadBytesAsync(string name, Action<byte[]> callback)
    {
        try
        {
            // The stream is closed only in the callback; if BeginRead throws, it stays open.
            // A read error is logged and, as when the open fails, the callback is not called.
            FileStream fileStream = new FileStream(name, FileMode.Open, FileAccess.Read);
            // The buffer is sized from the file length when the file is opened, so the single
            // BeginRead asks for the whole file at once.
            byte[] bytes = new byte[fileStream.Length];

            fileStream.BeginRead(bytes, 0, bytes.Length, delegate (IAsyncResult ar) {
                try
                {
                    fileStream.EndRead(ar);
                }
                catch (Exception e)
                {
                    GameDebug.LogWarning("Read bytes async failed : " + name + "\n" + e);
                    return;
                }
                finally
                {
                    fileStream.Close();
                }
                // The callback may be null, in which case the bytes are read and then dropped.
                if (callback != null)
                {
                    callback(bytes);
                }
            }, null);
        }
        catch (Exception e)
        {
            GameDebug.LogWarning("Read bytes async failed : " + name + "\n" + e);
        }
    }

    public static void WriteBytesAsync(string name, byte[] bytes, Action callback = null)
    {
        try
        {
            GameFile.CreateDirectory(Path.GetDirectoryName(name));
            // FileMode.Create truncates an existing file. As with reading, a write error is logged
            // without calling the callback, and the callback runs off the main thread.
            FileStream stream = new FileStream(name, FileMode.Create);
            stream.BeginWrite(bytes, 0, bytes.Length, delegate (IAsyncResult ar) {
                try
                {
                    stream.EndWrite(ar);
                    stream.Close();
                }
                catch (Exception e)
                {
                    stream.Close();
                    GameDebug.LogWarning("Write bytes async failed : " + name + "\n" + e);
                    return;
                }
                if (callback != null)
                {
                    callback();
                }
            }, null);
        }
        catch (Exception e)
        {
            GameDebug.LogWarning("Write bytes async failed : " + name + "\n" + e);
        }
    }

    public static Texture2D ReadTexture(string name, TextureFormat format = TextureFormat.ARGB32)
    {
        Texture2D texture = null;
        byte[] bytes = ReadBytes(name);
        if (bytes != null)
        {
            // The 0x0 size is a placeholder that LoadImage replaces with the decoded image's own
            // width and height. Null is returned only when ReadBytes fails.
            texture = new Texture2D (0, 0, format, false);
            texture.LoadImage (bytes);
        }
        return texture;
    }


    public static bool CopyFile(string srcPath, string destPath)
    {
        try
        {
            GameFile.CreateDirectory(Path.GetDirectoryName(destPath));
            // Overwrite is true, so an existing destination file is replaced.
            File.Copy(srcPath, destPath, true);
            return true;
        }
        catch (Exception e)
        {
            GameDebug.LogWarning("Copy file failed : " + srcPath + " --> " + destPath + "\n" + e);
            return false;
        }
    }

    public static bool MoveFile(string srcPath, string destPath)
    {
        // Moving a file onto itself would otherwise delete it through DeleteFile below; "\\" and
        // "/" count as the same separator.
        if (GameFile.NormalizePath(srcPath ?? "") == GameFile.NormalizePath(destPath ?? ""))
        {
            return true;
        }

        try
        {
            GameFile.CreateDirectory(Path.GetDirectoryName(destPath));
            // A missing source is not an error: nothing is moved, the destination is left as it
            // is, and true is returned.
            if (GameFile.ExistsFile(srcPath))
            {
                // File.Move throws when the destination already exists, so any old destination
                // file is removed first.
                GameFile.DeleteFile(destPath);
                File.Move(srcPath, destPath);
            }
            return true;
        }
        catch (Exception e)
        {
            GameDebug.LogWarning("Move file failed : " + srcPath + " --> " + destPath + "\n" + e);
            return false;
        }
    }

    public static bool DeleteFile(string path)
    {
        try
        {
            // An absent file counts as deleted and returns true.
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            return true;
        }
        catch (Exception e)
        {
            GameDebug.LogWarning("Delete file failed : " + path + "\n" + e);
            return false;
        }
    }

    public static bool ExistsFile(string path)
    {
        try
        {
            return File.Exists(path);
        }
        catch (Exception e)
        {
            GameDebug.LogWarning("Check file exists failed : " + path + "\n" + e);
            return false;
        }
    }

    public static bool CreateDirectory(string path)
    {
        // Null or empty means the path has no parent folder, as from Path.GetDirectoryName of a
        // bare name, so there is nothing to create.
        if (string.IsNullOrEmpty(path))
        {
            return true;
        }
        try
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return true;
        }
        catch (Exception e)
        {
            GameDebug.LogWarning("Create directory failed : " + path + "\n" + e);
            return false;
        }
    }

    public static bool CopyDirectory(string srcPath, string destPath)
    {
        try
        {
            // After this both roots end in "/", so Substring(srcPath.Length) on a listed entry
            // yields its path relative to the source. An entry "a/b/c.txt" under the root "a/b/"
            // gives "c.txt", which is then joined as destPath + "c.txt". This relies on each entry
            // starting with srcPath as passed.
            srcPath = GameFile.NormalizeDirectory(srcPath);
            destPath = GameFile.NormalizeDirectory(destPath);

            Directory.CreateDirectory(destPath);

            string[] directories = Directory.GetDirectories(srcPath, "*", SearchOption.AllDirectories);
            string[] files = Directory.GetFiles(srcPath, "*", SearchOption.AllDirectories);
            // Folders are made before files so every file's parent exists, and empty folders are
            // reproduced too. Files already in the destination are overwritten, and a failure
            // partway leaves a partial copy.
            for (int i = 0; i < directories.Length; i++)
            {
                string subPath = directories[i].Substring(srcPath.Length);
                Directory.CreateDirectory(destPath + subPath);
            }
            for (int i = 0; i < files.Length; i++)
            {
                string subPath = files[i].Substring(srcPath.Length);
                File.Copy(files[i], destPath + subPath, true);
            }
            return true;
        }
        catch (Exception e)
        {
            GameDebug.LogWarning("Copy directory failed : " + srcPath + " --> " + destPath + "\n" + e);
            return false;
        }
    }

    public static bool MoveDirectory(string srcPath, string destPath)
    {
        // Compared again after normalising, so "a\\b" and "a/b" are also treated as equal.
        if (srcPath == destPath)
        {
            return true;
        }

        try
        {
            srcPath = GameFile.NormalizeDirectory(srcPath);
            destPath = GameFile.NormalizeDirectory(destPath);
            if (srcPath == destPath)
            {
                return true;
            }

            Directory.CreateDirectory(destPath);

            // This uses the same relative-path scheme as CopyDirectory. A missing source makes the
            // listing throw, which is logged and returns false.
            string[] directories = Directory.GetDirectories(srcPath, "*", SearchOption.AllDirectories);
            string[] files = Directory.GetFiles(srcPath, "*", SearchOption.AllDirectories);
            for (int i = 0; i < directories.Length; i++)
            {
                string subPath = directories[i].Substring(srcPath.Length);
                Directory.CreateDirectory(destPath + subPath);
            }
            for (int i = 0; i < files.Length; i++)
            {
                string subPath = files[i].Substring(srcPath.Length);
                // MoveFile logs and returns false instead of throwing; a failed file move stops
                // here, so the recursive delete below never removes a file that was not moved.
                if (!GameFile.MoveFile(files[i], destPath + subPath))
                {
                    return false;
                }
            }
            // Removes the source root together with its emptied subfolders, whose counterparts
            // were recreated at the destination.
            Directory.Delete(srcPath, true);
            return true;
        }
        catch (Exception e)
        {
            GameDebug.LogWarning("Move directory failed : " + srcPath + " --> " + destPath + "\n" + e);
            return false;
        }
    }

    public static bool DeleteDirectory(string path, bool recursive = false)
    {
        try
        {
            if (Directory.Exists(path))
            {
                // With recursive false, a non-empty folder makes Delete throw, which is logged and
                // returns false.
                Directory.Delete(path, recursive);
                // Blocks the calling thread for 200 ms after each actual delete. A missing folder
                // returns true at once, without the pause.
                Thread.Sleep(200);
            }
            return true;
        }
        catch (Exception e)
        {
            GameDebug.LogWarning("Delete directory failed : " + path + "\n" + e);
            return false;
        }
    }

	public static bool ExistsDirectory(string path)
	{
		try 
		{
			return Directory.Exists(path);
		}
		catch(Exception e)
		{
			GameDebug.LogWarning("Check directory exists failed : " + path + "\n" + e);
			return false;
		}
	}

    public static bool Copy(string srcPath, string destPath)
    {
        // srcPath: use / or \ to separate directories
        // destPath: use / or \ to separate directories
        if (GameFile.ExistsDirectory(srcPath))
        {
            return GameFile.CopyDirectory(srcPath, destPath);
        }
        else
        {
            return GameFile.CopyFile(srcPath, destPath);
        }
    }

    public static bool Move(string srcPath, string destPath)
    {
        // srcPath: use / or \ to separate directories
        // destPath: use / or \ to separate directories
        if (GameFile.ExistsDirectory(srcPath))
        {
            return GameFile.MoveDirectory(srcPath, destPath);
        }
        else
        {
            return GameFile.MoveFile(srcPath, destPath);
        }
    }

    public static string NormalizeDirectory(string path)
    {
        path = GameFile.NormalizePath(path);
        // An empty path stays empty instead of becoming "/", which would name the root. "C:\\data"
        // becomes "C:/data/", and an existing trailing "/" is not doubled.
        if (path != "" && !path.EndsWith("/"))
        {
            path += "/";
        }
        return path;
    }
    public static string NormalizePath(string path)
    {
        return path.Replace('\\', '/');
    }
    public static string PlatformPath(string path)
    {
        // Both separators are mapped to the running platform's own, so on Windows "a/b\\c" becomes
        // "a\\b\\c".
        return path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
    }

    public static string[] SelectEntries(string[] entries, string selectPattern)
    {
        List<string> list = new List<string>();
        foreach (string entry in entries)
        {
            string subEntry = GameFile.NormalizePath(entry);
            // The trailing "/" is trimmed so that a folder entry such as "x/y/" still yields its
            // name "y". Only that last name is tested, never the folders above it.
            string name = Path.GetFileName(subEntry.TrimEnd("/".ToCharArray()));
            // IsMatch finds the pattern anywhere in the name unless the pattern is anchored, so
            // "txt" matches both "notes.TXT" and "txtdir". An invalid pattern throws, which
            // GetFiles and GetDirectories turn into an empty array.
            if (Regex.IsMatch(name, selectPattern, RegexOptions.IgnoreCase))
            {
                // The kept entry is the full path with "/" separators, not just the matched name.
                list.Add(subEntry);
            }
        }
        return list.ToArray();
    }

    public static string[] GetFiles(string path, string regexPattern, 
		SearchOption searchOption = SearchOption.TopDirectoryOnly)
    {
        try
        {
            // "*" lists every entry, and filtering happens only through the regex.
            return GameFile.SelectEntries(Directory.GetFiles(path, "*", searchOption), regexPattern);
        }
        catch (Exception e)
        {
            GameDebug.LogWarning("Get files failed from : " + path + "\n" + e);
            return new string[0];
        }
    }

	public static string[] GetDirectories(string path, string regexPattern, 
		SearchOption searchOption = SearchOption.TopDirectoryOnly)
    {
        try
        {
            return GameFile.SelectEntries(Directory.GetDirectories(path, "*", searchOption), regexPattern);
        }
        catch (Exception e)
        {
            GameDebug.LogWarning("Get directories failed from : " + path + "\n" + e);
            return new string[0];
        }
    }
         
    public static string GetCurrentDirectory()
    {
        try
        {
            // The result ends in "/", so callers can append names directly.
            return GameFile.NormalizeDirectory(Directory.GetCurrentDirectory());
        }
        catch (Exception e)
        {
            GameDebug.LogWarning("Get current directory failed\n" + e);
            return "";
        }
    }
}
