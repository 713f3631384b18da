/*
 * Exposes GameFile's static file, directory and path helpers, plus a parameterless constructor, to
 * Lua through SLua. Each wrapper reads its arguments from the Lua stack by position, calls the
 * matching GameFile method, then pushes true followed by any result and returns how many values it
 * pushed. If an argument check or the GameFile call throws, the exception goes to error instead.
 * reg opens the "GameFile" type table, adds every wrapper as a member, and closes with
 * createTypeMetatable, which binds the constructor and the C# type. The two async wrappers push
 * only the true flag, because their results reach Lua through callback delegates.
 */
using System;
using SLua;
using UnityEngine;

/// <summary>
/// Preserve is Unity's marker that keeps this class and its members from being removed by managed
/// code stripping.
/// </summary>
[UnityEngine.Scripting.Preserve]
public class Lua_GameFile : LuaObject
{
    /// <summary>
    /// MonoPInvokeCallback lets an ahead-of-time compiled build hand this static method to native
    /// Lua as a callback; every wrapper below carries it for the same reason.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int constructor(IntPtr l)
    {
        try
        {
            // Takes no Lua arguments, so anything passed to the constructor call is ignored.
            GameFile o = new GameFile();
            // Every wrapper pushes true before its results, so the returned count includes that
            // flag: 2 here means the flag plus the new GameFile object.
            pushValue(l, true);
            pushValue(l, o);
            return 2;
        }
        catch (Exception e)
        {
            // error turns the exception into a Lua-side error, and its return value is passed back
            // unchanged as this function's result count.
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int GetFileSize_s(IntPtr l)
    {
        try
        {
            string fullName;
            // These wrappers call GameFile statically with no instance, so stack index 1 is the
            // first argument the Lua script passed.
            checkType(l, 1, out fullName);
            long ret = GameFile.GetFileSize(fullName);
            pushValue(l, true);
            // The size comes back as a long, the value GameFile.GetFileSize returned, pushed after
            // the success flag.
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int GetFileExtension_s(IntPtr l)
    {
        try
        {
            string fullName;
            checkType(l, 1, out fullName);
            // The argument is passed to GameFile untouched; any trimming or lookup of the
            // extension happens inside GameFile.
            string ret = GameFile.GetFileExtension(fullName);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int GetFileMD5_s(IntPtr l)
    {
        try
        {
            string file;
            checkType(l, 1, out file);
            // The hash string is pushed exactly as GameFile.GetFileMD5 returns it; this wrapper
            // applies no formatting of its own.
            string ret = GameFile.GetFileMD5(file);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int ReadText_s(IntPtr l)
    {
        try
        {
            string file;
            checkType(l, 1, out file);
            // The file content is returned as one Lua string, so the whole file is held in memory
            // at once.
            string ret = GameFile.ReadText(file);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int WriteText_s(IntPtr l)
    {
        try
        {
            string path;
            checkType(l, 1, out path);
            string text;
            // Arguments are read in order: path at index 1, then text at index 2.
            checkType(l, 2, out text);
            // The bool is GameFile's own success result, which is separate from the leading true;
            // the leading true only means nothing threw, so a failed write returns true, false.
            bool ret = GameFile.WriteText(path, text);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int ReadBytes_s(IntPtr l)
    {
        try
        {
            string file;
            checkType(l, 1, out file);
            byte[] ret = GameFile.ReadBytes(file);
            pushValue(l, true);
            // The byte array is pushed as a single value after the flag, so the script receives
            // the flag first and the bytes second.
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int WriteBytes_s(IntPtr l)
    {
        try
        {
            string file;
            checkType(l, 1, out file);
            byte[] bytes;
            // checkArray converts the Lua value at index 2 into a byte array before the write.
            checkArray<byte>(l, 2, out bytes);
            bool ret = GameFile.WriteBytes(file, bytes);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int ReadBytesAsync_s(IntPtr l)
    {
        try
        {
            string file;
            checkType(l, 1, out file);
            Action<byte[]> action;
            // checkDelegate turns the Lua function at index 2 into an Action that receives the
            // bytes, so the data reaches Lua through this callback and not through the return
            // values.
            checkDelegate<Action<byte[]>>(l, 2, out action);
            GameFile.ReadBytesAsync(file, action);
            pushValue(l, true);
            // Only the flag is pushed, so a Lua caller gets one value back immediately and must
            // wait for the callback to see the bytes.
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int WriteBytesAsync_s(IntPtr l)
    {
        try
        {
            string file;
            checkType(l, 1, out file);
            byte[] bytes;
            // The bytes are converted before the callback is read, so a bad index 2 fails before
            // index 3 is looked at.
            checkArray<byte>(l, 2, out bytes);
            Action action;
            // The callback takes no arguments, so it signals completion only and carries no
            // result.
            checkDelegate<Action>(l, 3, out action);
            GameFile.WriteBytesAsync(file, bytes, action);
            pushValue(l, true);
            // Only the flag is pushed here, as in ReadBytesAsync_s.
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int ReadTexture_s(IntPtr l)
    {
        try
        {
            string file;
            checkType(l, 1, out file);
            // Lua passes the TextureFormat's numeric value, which is cast to the enum as is.
            TextureFormat format = (TextureFormat)LuaDLL.luaL_checkinteger(l, 2);
            // The resulting Texture2D is pushed to Lua as an object reference after the flag.
            Texture2D ret = GameFile.ReadTexture(file, format);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int CopyFile_s(IntPtr l)
    {
        try
        {
            string srcFile;
            checkType(l, 1, out srcFile);
            string destFile;
            checkType(l, 2, out destFile);
            // Source at index 1, destination at index 2; the bool is GameFile's result, not the
            // wrapper's success flag.
            bool ret = GameFile.CopyFile(srcFile, destFile);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int MoveFile_s(IntPtr l)
    {
        try
        {
            string srcFile;
            checkType(l, 1, out srcFile);
            string destFile;
            checkType(l, 2, out destFile);
            // Same argument order as CopyFile_s: source first, destination second.
            bool ret = GameFile.MoveFile(srcFile, destFile);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int DeleteFile_s(IntPtr l)
    {
        try
        {
            string path;
            checkType(l, 1, out path);
            // As with the other bool-returning wrappers, a false here still comes after a leading
            // true.
            bool ret = GameFile.DeleteFile(path);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int ExistsFile_s(IntPtr l)
    {
        try
        {
            string path;
            checkType(l, 1, out path);
            // A missing file gives true, false: the call itself succeeded and the answer is false.
            bool ret = GameFile.ExistsFile(path);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int CreateDirectory_s(IntPtr l)
    {
        try
        {
            string path;
            checkType(l, 1, out path);
            // One path argument; GameFile reports the outcome through the returned bool.
            bool ret = GameFile.CreateDirectory(path);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int CopyDirectory_s(IntPtr l)
    {
        try
        {
            string srcDir;
            checkType(l, 1, out srcDir);
            string destDir;
            checkType(l, 2, out destDir);
            // Source directory at index 1, destination at index 2, matching the file variants.
            bool ret = GameFile.CopyDirectory(srcDir, destDir);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int MoveDirectory_s(IntPtr l)
    {
        try
        {
            string srcDir;
            checkType(l, 1, out srcDir);
            string destDir;
            checkType(l, 2, out destDir);
            // Same two-directory shape as CopyDirectory_s, but calls GameFile.MoveDirectory.
            bool ret = GameFile.MoveDirectory(srcDir, destDir);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int DeleteDirectory_s(IntPtr l)
    {
        try
        {
            string path;
            checkType(l, 1, out path);
            bool recursive;
            // recursive is read with checkType like the path, so the script must supply it and
            // cannot leave it out.
            checkType(l, 2, out recursive);
            bool ret = GameFile.DeleteDirectory(path, recursive);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int ExistsDirectory_s(IntPtr l)
    {
        try
        {
            string path;
            checkType(l, 1, out path);
            // Mirrors ExistsFile_s for directories: a missing directory gives true, false.
            bool ret = GameFile.ExistsDirectory(path);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int Copy_s(IntPtr l)
    {
        try
        {
            string srcPath;
            checkType(l, 1, out srcPath);
            string destPath;
            checkType(l, 2, out destPath);
            // Same two-path argument order as CopyFile_s and CopyDirectory_s, but calls
            // GameFile.Copy.
            bool ret = GameFile.Copy(srcPath, destPath);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int Move_s(IntPtr l)
    {
        try
        {
            string srcPath;
            checkType(l, 1, out srcPath);
            string destPath;
            checkType(l, 2, out destPath);
            // Same two-path argument order as MoveFile_s and MoveDirectory_s, but calls
            // GameFile.Move.
            bool ret = GameFile.Move(srcPath, destPath);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int NormalizeDirectory_s(IntPtr l)
    {
        try
        {
            string path;
            checkType(l, 1, out path);
            // The returned string is whatever GameFile.NormalizeDirectory produces; this wrapper
            // only reads the argument and passes it through.
            string ret = GameFile.NormalizeDirectory(path);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int NormalizePath_s(IntPtr l)
    {
        try
        {
            string path;
            checkType(l, 1, out path);
            // The result of GameFile.NormalizePath is pushed unchanged after the flag.
            string ret = GameFile.NormalizePath(path);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int PlatformPath_s(IntPtr l)
    {
        try
        {
            string path;
            checkType(l, 1, out path);
            // The result of GameFile.PlatformPath is pushed unchanged after the flag.
            string ret = GameFile.PlatformPath(path);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int SelectEntries_s(IntPtr l)
    {
        try
        {
            string[] entries;
            // The entries come from a Lua array at index 1 and the pattern string from index 2;
            // the filtered array is returned.
            checkArray<string>(l, 1, out entries);
            string pattern;
            checkType(l, 2, out pattern);
            string[] ret = GameFile.SelectEntries(entries, pattern);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int GetFiles_s(IntPtr l)
    {
        try
        {
            string root;
            checkType(l, 1, out root);
            string pattern;
            checkType(l, 2, out pattern);
            // The integer is cast to System.IO.SearchOption, where 0 is TopDirectoryOnly and 1 is
            // AllDirectories, so GetFiles(root, "*.txt", 1) also searches subfolders.
            System.IO.SearchOption option = (System.IO.SearchOption)LuaDLL.luaL_checkinteger(l, 3);
            string[] ret = GameFile.GetFiles(root, pattern, option);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int GetDirectories_s(IntPtr l)
    {
        try
        {
            string root;
            checkType(l, 1, out root);
            string pattern;
            checkType(l, 2, out pattern);
            System.IO.SearchOption option = (System.IO.SearchOption)LuaDLL.luaL_checkinteger(l, 3);
            // Takes the same three arguments as GetFiles_s, but the search returns directory
            // paths.
            string[] ret = GameFile.GetDirectories(root, pattern, option);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int GetCurrentDirectory_s(IntPtr l)
    {
        try
        {
            // No arguments are read, so anything the script passes is ignored.
            string ret = GameFile.GetCurrentDirectory();
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [UnityEngine.Scripting.Preserve]
    public static void reg(IntPtr l)
    {
        // Opens the table named "GameFile" that the following addMember calls fill; they must come
        // after this call and before createTypeMetatable. A wrapper that is not listed here cannot
        // be reached from Lua.
        getTypeTable(l, "GameFile");
        addMember(l, GetFileSize_s);
        addMember(l, GetFileExtension_s);
        addMember(l, GetFileMD5_s);
        addMember(l, ReadText_s);
        addMember(l, WriteText_s);
        addMember(l, ReadBytes_s);
        addMember(l, WriteBytes_s);
        addMember(l, ReadBytesAsync_s);
        addMember(l, WriteBytesAsync_s);
        addMember(l, ReadTexture_s);
        addMember(l, CopyFile_s);
        addMember(l, MoveFile_s);
        addMember(l, DeleteFile_s);
        addMember(l, ExistsFile_s);
        addMember(l, CreateDirectory_s);
        addMember(l, CopyDirectory_s);
        addMember(l, MoveDirectory_s);
        addMember(l, DeleteDirectory_s);
        addMember(l, ExistsDirectory_s);
        addMember(l, Copy_s);
        addMember(l, Move_s);
        addMember(l, NormalizeDirectory_s);
        addMember(l, NormalizePath_s);
        addMember(l, PlatformPath_s);
        addMember(l, SelectEntries_s);
        addMember(l, GetFiles_s);
        addMember(l, GetDirectories_s);
        addMember(l, GetCurrentDirectory_s);
        // Closes registration by binding constructor as the way Lua creates a GameFile and linking
        // the table to typeof(GameFile); it runs last, after every member is added.
        createTypeMetatable(l, constructor, typeof(GameFile));
    }
}
