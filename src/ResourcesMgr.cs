/*
 * Single entry point for loading assets by path. Load routes to AssetsBundleMgr when
 * GameInit.UseAssetBundle is set and otherwise calls Resources synchronously. LoadSprite resolves
 * an "Atlas/" path by loading the atlas and picking the sprite by file name. The Sync helpers
 * return whatever the callback stored before Load returned, which is null when loading completes
 * later.
 */
using SLua;
using UnityEngine;
using UnityEngine.U2D;

[CustomLuaClassAttribute]
public class ResourcesMgr
{
    public delegate void OnLoadSucceed(UnityEngine.Object obj);
    /// <summary>
    /// 加载资源
    /// </summary>
    /// <param name="path">资源路径</param>
    /// <param name="onSucceed">成功回调</param>
    /// <param name="onFail">失败回调</param>
    public static void Load(string path,OnLoadSucceed onSucceed,System.Action onFail = null,System.Type eType=null)
    {
        // Exceptions thrown here are logged and swallowed; onFail is not called for them.
        try
        {
            if (GameInit.UseAssetBundle)
            {
                AssetsBundleMgr.Load(path, onSucceed, onFail,eType);
            }
            else
            {
                Resources.UnloadUnusedAssets();
                UnityEngine.Object obj;
                if (eType == null)
                {
                    obj = Resources.Load(path);
                }
                else
                {
                    obj = Resources.Load(path, eType);
                }
                // Callbacks run before Load returns on this branch.
                if (obj != null)
                {
                    if (onSucceed != null)
                        onSucceed(obj);
                }
                else
                {
                    if (onFail != null)
                        onFail();
                }
                    
            }
        }
        catch (System.Exception e)
        {
            GameDebug.LogError("e:" + e);
        }
    }


    public static void Load(string path, OnLoadSucceed onSucceed, System.Action onFail = null)
    {
        Load(path, onSucceed, onFail, null);
    }

    /// <summary>
    /// 同步加载Sprite
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static Sprite LoadSpriteSync(string path) {
        // Holds a sprite only if the load finished before LoadSprite returned; a downloaded bundle
        // completes later and spr stays null.
        Sprite spr = null;
        ResourcesMgr.LoadSprite(path, (UnityEngine.Object o) =>
        {
            spr = o as Sprite;
        });
        return spr;
    }

    public static void Load(string path, OnLoadSucceed onSucceed)
    {
        Load(path, onSucceed, null);
    }
    public static void LoadSprite(string path, OnLoadSucceed onSucceed, System.Action onFail = null)
    {
        path = GameUtils.NormPath(path);
        try
        {  
            // "Atlas/ui/icon_a" loads atlas "Atlas/ui" and takes sprite "icon_a"; the directory is
            // normalised again because GetDirectoryName can change separators.
            if (path.StartsWith("Atlas/"))
            {
                //图集中的sprite
                string dir = GameUtils.NormPath(System.IO.Path.GetDirectoryName(path));
                string spriteName = System.IO.Path.GetFileName(path);
                ResourcesMgr.Load(dir, (UnityEngine.Object obj) =>
                 {
                     // The type check also rejects null, so a missing or wrong-typed asset reports
                     // failure; onFail is also passed to Load for load errors.
                     if (obj == null || !(obj is SpriteAtlas))
                     {
                         if (onFail != null)
                             onFail();
                     }
                     else
                     {
                         SpriteAtlas spriteAtlas = obj as SpriteAtlas;
                         if (onSucceed != null)
                         {                           
                             // GetSprite returns null when the atlas lacks that name, and
                             // onSucceed then receives null.
                             onSucceed(spriteAtlas.GetSprite(spriteName));
                         }
                     }
                 }, onFail);
            }else
            {
                // Requesting typeof(Sprite) returns the sprite rather than the texture asset at
                // that path.
                ResourcesMgr.Load(path, onSucceed, onFail, typeof(Sprite));
            }
        }
        catch (System.Exception e)
        {
            GameDebug.LogError("e:" + e);
            return;
        }
    }

    public static void LoadSprite(string path, OnLoadSucceed onSucceed)
    {
        LoadSprite(path, onSucceed, null);
    }
    public static UnityEngine.Object LoadSync(string path)
    {
        // Same timing rule as LoadSpriteSync: null unless the callback ran before Load returned.
        UnityEngine.Object obj = null;
        ResourcesMgr.Load(path, (UnityEngine.Object loaded) =>
        {
            obj = loaded;
        });
        return obj;
    }
}
