/*
 * Runs the SLua interpreter as a lazily created GameObject singleton and maps Lua require names to
 * script files. Start installs LuaLoder as the loader and initializes LuaSvr. When that completes,
 * it runs the Global module, requires every script in the PreLoad group and calls InitLua.main.
 * Script names are grouped by tag in LuaScriptPaths, which is built either from a JSON index
 * (LuaJit) or by scanning the LuaScript folder. LoadLuaScript marks a tag as loaded so that
 * GetInitModle and bInit can report it.
 */
using SLua;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

[CustomLuaClass]
public class LuaManager : MonoBehaviour
{
    LuaSvr l;
    /// <summary>
    /// Holds the tags whose scripts LoadLuaScript has run. It stays null until the first load,
    /// which is why GetInitModle checks for null before the lookup.
    /// </summary>
    static Dictionary<string, bool> bModelInit;
    public static bool bInit { get { return GetInitModle("PreLoad"); } }
    public static bool GetInitModle(string tag)
    {
        if (bModelInit!=null && bModelInit.ContainsKey(tag) && bModelInit[tag])
        {
            return true;
        }
        return false;
    }
    #region static

    private static LuaManager instant;
    public static LuaManager Instant
    {
        get
        {
            // Creates a GameObject carrying LuaManager on first access. Awake does not assign
            // instant, so only this getter sets it.
            if (instant == null)
                instant = new GameObject("LuaManager", typeof(LuaManager)).GetComponent<LuaManager>();
            return instant;
        }
    }
    static string LUA_SCRIPT_PATH;
    private void Awake()
    {
        // LUA_SCRIPT_PATH is static but set in Awake. Without LuaJit, both LuaScriptPaths and
        // LuaLoder need Awake to have run first.
        LUA_SCRIPT_PATH = Application.dataPath + "/LuaScript";
    }
    #endregion

    #region start
    /// <summary>
    /// Holds the tag where the last script was found. LuaLoder tries this group first and switches
    /// curTag when another group holds the requested name.
    /// </summary>
    private string curTag = "game_common";
    void Start()
    {
        l = new LuaSvr();
        LuaSvr.mainState.loaderDelegate = LuaLoder;
        //初始化
        l.init(tick, complete, LuaSvrFlag.LSF_BASIC);
    }

    private void OnDestroy()
    {


    }


    private byte[] LuaLoder(string fn, ref string absoluteFn)
    {
        Dictionary<string, Dictionary<string, string>> luaPaths = Instant.LuaScriptPaths;

        // With the common case of consecutive requires from one group, this check needs no search;
        // otherwise groups are scanned in dictionary order and the first match wins.
        bool find = luaPaths.ContainsKey(curTag) && luaPaths[curTag].ContainsKey(fn);
        if (!find)
        {
            foreach (var item in luaPaths)
            {
                if (item.Value.ContainsKey(fn))
                {
                    curTag = item.Key;
                    find = true;
                    break;
                }
            }
        }
        if (!find)
        {
            Debug.LogError("dont have the Lua Script:" + fn);
            // An unknown name returns null after logging. A known name whose file is missing
            // returns an empty array instead, further down.
            return null;
        }
        var tempPath = "";
        if (GameInit.useLuaJit)
        {
            tempPath = GamePath.assetsPath + "LuaScript";
        }
        else
        {
            tempPath = LUA_SCRIPT_PATH;
        }

        // The mapped value is a path relative to the script root. From a folder scan, the name
        // "a.b" maps to "a/b.lua".
        string path = tempPath + "/" + luaPaths[curTag][fn];
        if (GameFile.ExistsFile(path))
        {
            return LuaState.CleanUTF8Bom(File.ReadAllBytes(path));
        }
        GameDebug.LogError("Dont have the script at file:" + path);
        return new byte[0];
    }

    void tick(int a)
    {

    }
    void complete()
    {
        LuaSvr.mainState.doString("require('Global')");
        LoadLuaScript("PreLoad");
        LuaTable table = (LuaTable)CallLuaFunction("InitLua", "main", "1", 1, 2);
        Debug.Log("Lua PreLoad Complete!!!");
    }
    public static void LoadLuaScript(string tag)
    {
        // Builds one chunk that prints and requires each name in the group, in dictionary order.
        // For example, names "a.b" and "c" give
        // "print('a.b')\nrequire('a.b')\nprint('c')\nrequire('c')\n", which runs in a single
        // doString.
        string chunk = "";
        Dictionary<string, Dictionary<string, string>> luaPaths = Instant.LuaScriptPaths;

        if (!luaPaths.ContainsKey(tag))
        {
            Debug.LogWarning("this Lua Model dont has Script: " + tag);
            return;
        }
        foreach (KeyValuePair<string, string> item in luaPaths[tag])
        {
            chunk += "print('" + item.Key + "')\n";
            chunk += "require('" + item.Key + "')\n";
        }
        Debug.Log("Load FileList:" + chunk);
        LuaSvr.mainState.doString(chunk);
        if (bModelInit==null)
        {
            bModelInit = new Dictionary<string, bool>();
        }
        // The tag is marked only after doString returns.
        bModelInit[tag] = true;
    }

    #endregion
    Dictionary<string, Dictionary<string, string>> luaScriptPaths;

    public Dictionary<string, Dictionary<string, string>> LuaScriptPaths
    {
        get
        {
            // Built lazily. Without LuaJit it indexes every script under the LuaScript folder, and
            // the PreLoad group answers with the same entries.
            if (luaScriptPaths == null)
            {
                luaScriptPaths = new Dictionary<string, Dictionary<string, string>>();
                if (GameInit.useLuaJit)
                {
                    // Under LuaJit, names and relative paths come from this JSON index instead of
                    // a folder scan.
                    var text = GameFile.ReadText(GamePath.assetsPath + "LuaScript" + "/LuaInfo.txt");
                    GetInitLuaPath(text, ref luaScriptPaths);
                }
                else
                { 
                    GetInitLuaPath(LUA_SCRIPT_PATH, "game_common", ref luaScriptPaths);
                }
            }
            return luaScriptPaths;
        }
    }
    public void ResetLuaPath(string text)
    {
        // Discards the cached map and rebuilds it from index text in the same JSON format used
        // under LuaJit. curTag is left unchanged; if it no longer matches, LuaLoder falls back to
        // a search.
        luaScriptPaths = new Dictionary<string, Dictionary<string, string>>();
        GetInitLuaPath(text, ref luaScriptPaths);
    }
    private void GetInitLuaPath(string path, string tag, ref Dictionary<string, Dictionary<string, string>> lsp)
    {
        lsp[tag] = new Dictionary<string, string>();
        foreach (var name in GetFilesNames(path, "*.lua"))
        {
            // Dots in the name become slashes: "ui.main" maps to "ui/main.lua".
            lsp[tag][name] = name.Replace(".", "/") + ".lua";
        }
        // Both tags point to the same inner dictionary object.
        lsp["PreLoad"] = lsp[tag];
    }
    public void GetInitLuaPath(string text, ref Dictionary<string, Dictionary<string, string>> lsp)
    {
        GameDebug.Log("text:" + text);
        // Expects a JSON array of objects that each have tag, name and path. A tag's group is
        // created the first time it appears.
        LitJson.JsonData mm = LitJson.JsonMapper.ToObject(text);
        for (int i = 0; i < mm.Count; i++)
        {
            if (!lsp.ContainsKey((string)mm[i]["tag"]))
            {
                lsp[(string)mm[i]["tag"]] = new Dictionary<string, string>();
            }
            // Dictionary.Add throws if the same name appears twice under one tag.
            lsp[(string)mm[i]["tag"]].Add((string)mm[i]["name"], (string)mm[i]["path"]);
        }
    }

    string[] GetFilesNames(string path, string pattern)
    {
        // Backslashes become slashes in both the root and each file path, so prefix trimming and
        // the later slash-to-dot step also work on Windows paths.
        path = path.Replace("\\", "/");

        var files = Directory.GetFiles(path, pattern, SearchOption.AllDirectories);
        var names = new string[files.Length];

        for (int i = 0; i < files.Length; i++)
        {
            string name = files[i].Replace("\\", "/");
            name = GameUtils.TrimEnd(name, ".lua");
            name = GameUtils.TrimStart(name, path + "/").Replace("/", ".");

            names[i] = name;
        }

        return names;
    }
    // Update is called once per frame
    void Update()
    {
    }
    #region Call
    public static object CallLuaFunction(string module, string funName, params object[] arg)
    {
        if (LuaSvr.mainState != null)
        {
            // Returns null when no Lua state exists yet. Otherwise the looked-up value is cast
            // straight to LuaFunction and called with arg.
            return ((LuaFunction)LuaSvr.mainState.getTable(module)[funName]).call(arg);
        }
        return null;
    }
    #endregion


}
