/*
 * Builds lookup indexes over a JSON array of bundle entries, where each entry has a name, tag and
 * md5 plus an assetsPath list of assets that carry a path and an optional dependence list. The
 * constructor fills two dictionaries keyed by full asset path: one holds the bundle index and the
 * other the position inside that bundle's list. A third maps each path without its extension to
 * the first full path seen with that stem. Lookups try the exact path first, then fall back to the
 * suffix-free form, and read bundle fields straight from the parsed JSON. GetAllABName walks
 * dependencies recursively and maps every visited asset to its bundle name.
 */
using System.Collections.Generic;

public class ABInfo 
{
    private LitJson.JsonData data;
    //一层索引，path与ab的index，  assets/tables_all/setting.txt->0，tables_client/cardinfo.txt->0
    private Dictionary<string, int> pathAtAB;
    //二层索引，path与ab下assetsPath的index,      assets/tables_all/setting.txt->0，  tables_client/cardinfo.txt->1
    private Dictionary<string, int> pathAtAssets;
    
    // 检测AB包所有文件夹内是否重名
    private Dictionary<string, string> pathAtABnoSuffix;
    /// <summary>
    /// Shared result handed back by the indexer and TryGetValue when a path cannot be resolved.
    /// </summary>
    private AssetsInBundle NULL = new AssetsInBundle("", "", "", "");

    public ABInfo(string text)
    {
        pathAtAB = new Dictionary<string, int>();
        pathAtAssets = new Dictionary<string, int>();
        pathAtABnoSuffix = new Dictionary<string, string>();
        data = LitJson.JsonMapper.ToObject(text);
        for (int i = 0; i < data.Count; i++)
        {
            LitJson.JsonData assetsPath = data[i]["assetsPath"];
            for (int j = 0; j < assetsPath.Count; j++)
            {
                // Dictionary.Add throws ArgumentException on a repeated key, so every path must be
                // unique across all bundles; an asset listed third in bundle 5 is stored as 5 here
                // and 2 below.
                pathAtAB.Add((string)assetsPath[j]["path"], i);
                pathAtAssets.Add((string)assetsPath[j]["path"], j);

            }
        }
        foreach (KeyValuePair<string, int> kv in pathAtAB)
        {
            //检测重名
            string key = kv.Key;
            // Only a dot after position 0 is treated as an extension, e.g. "a/b/card.txt" gives
            // "a/b/card"; LastIndexOf also finds a dot inside a folder name when the file has
            // none.
            int idx = kv.Key.LastIndexOf(".");
            //assets/resources/tables_client/cardinfo.txt  
            //第二个参数储存assets/resources/tables_client/cardinfo
            if (idx > 0)
            {
                key = kv.Key.Substring(0, idx);
            }

            // When two paths differ only by extension, the first one enumerated keeps the stem;
            // the other is reachable only by its full path.
            if (!pathAtABnoSuffix.ContainsKey(key))
            {
                pathAtABnoSuffix[key] = kv.Key;
            }
        }
    }
    private string ToNoSuffix(string name)
    {
        int idx = name.LastIndexOf(".");
        if (idx > 0)
        {
            return name.Substring(0, idx);
        }
        else
        {
            return name;
        }
    }

    public bool ContainsKey(string path)
    {
        return pathAtAB.ContainsKey(path) || pathAtABnoSuffix.ContainsKey(ToNoSuffix(path));
    }
    /// <summary>
    /// Resolves to a full indexed path: exact match, then the input taken as a stem ("t/card" to
    /// "t/card.txt"), then the input with its extension stripped ("t/card.bytes" to "t/card.txt");
    /// returns "" on a miss, which callers test for.
    /// </summary>
    public string NormPath(string path)
    {
        if (pathAtAB.ContainsKey(path))
            return path;
        if (pathAtABnoSuffix.ContainsKey(path))
            return pathAtABnoSuffix[path];
        path = ToNoSuffix(path);
        if (pathAtABnoSuffix.ContainsKey(path))
            return pathAtABnoSuffix[path];
        return "";
    }

    public string GetABName(string path)
    {
        // Throws KeyNotFoundException for a path that is not an exact key, so callers pass
        // resolved paths.
        return (string)data[pathAtAB[path]]["name"];
    }

    /// <summary>
    /// 获取文件依赖的AB包名
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public string[] GetAllABName(string path)
    {
        path = NormPath(path);
        if (path == "")
            return new string[] { };
        List<string> names = new List<string>();
        // names gets the requested path first, then dependencies depth-first; bundle names in the
        // result can repeat when assets share a bundle.
        GetAllDependence(path, names);
        var abNames = new string[names.Count];
        for (int i = 0; i < names.Count; i++)
        {
            abNames[i] = GetABName(names[i]);
        }
        return abNames;
    }

    public void GetAllDependence(string path, List<string> assets)
    {
        // Dependence entries are used unchanged, so each must be a full path present in the index
        // or this lookup throws.
        var info = data[pathAtAB[path]]["assetsPath"][pathAtAssets[path]];
        assets.Add(path);

        if (info.ContainsKey("dependence"))
        {
            for (int i = 0; i < info["dependence"].Count; i++)
            {
                string p = (string)info["dependence"][i];
                // The visited check stops cycles and repeat visits; it scans the list linearly on
                // each call.
                if (!assets.Contains(p))
                {
                    GetAllDependence(p, assets);
                }
            }
        }
    }

    public bool TryGetValue(string path, out AssetsInBundle assets)
    {
        // Same resolution as NormPath, applied after GameUtils.NormPath; on a miss the out value
        // is NULL and the result false.
        path = GameUtils.NormPath(path);
        if (!pathAtAB.ContainsKey(path))
        {
            string p = ToNoSuffix(path);
            if (pathAtABnoSuffix.ContainsKey(p))
            {
                path = pathAtABnoSuffix[p];
            }
            else
            {
                assets = NULL;
                return false;
            }
        }

        var bundle = data[pathAtAB[path]];
        // The bundle's tag goes into the packge field of the result.
        assets = new AssetsInBundle((string)bundle["tag"], (string)bundle["name"], path, (string)bundle["md5"]);
        return true;
    }

    /// <summary>
    /// 输入key,查依赖
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public AssetsInBundle this[string path]
    {
        get
        {
            // Resolves as TryGetValue does, but signals a miss by returning NULL.
            path = GameUtils.NormPath(path);
            if (!pathAtAB.ContainsKey(path))
            {
                string p = ToNoSuffix(path);
                if (pathAtABnoSuffix.ContainsKey(p))
                {
                    path = pathAtABnoSuffix[p];
                }
                else
                {
                    return NULL;
                }
            }

            var bundle = data[pathAtAB[path]];
            return new AssetsInBundle((string)bundle["tag"], (string)bundle["name"], path, (string)bundle["md5"]);
        }
    }
}
