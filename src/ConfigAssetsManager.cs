/*
 * Caches ScriptableObject assets by name in a static dictionary shared by all callers. GetConfig
 * hands a cached asset straight to the callback, or loads it through ResourcesMgr from "Assets/"
 * plus the name, stores it and then calls back.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 配置表管理
/// </summary>
public class ConfigAssetsManager
{
    static Dictionary<string, ScriptableObject> pools = new Dictionary<string, ScriptableObject>();

    public static void GetConfig(string name, System.Action<ScriptableObject> action)
    {
        // A key whose stored value is null is treated as not cached and loaded again. This covers
        // a destroyed asset and a load that yielded no ScriptableObject.
        if (!pools.ContainsKey(name) || pools[name] == null)
        {
            ResourcesMgr.Load("Assets/" + name, (Object configTable) =>
            {
                // The cast gives null for an object that is not a ScriptableObject, so the
                // callback then receives null and the next call tries the load again.
                pools[name] = configTable as ScriptableObject;
                action(pools[name]);
            }
            );
            return;
        }
        else
        {
            action(pools[name]);
            return;
        }
    }
}
