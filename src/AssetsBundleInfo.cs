/*
 * Pool record for one bundle: a use count and last-use time that drive unloading, the load state,
 * the loaded bundle, and callbacks queued while the state is Loading.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssetsBundleInfo
{
    public int refTimes;
    public long lastUseTime;
    public string abName;
    public LoaderState state;
    public AssetBundle ab;
    public List<System.Action<bool>> loadAction;

    public AssetsBundleInfo(int _refTimes, long _lastUseTime, string _abName)
    {
        refTimes = _refTimes;
        lastUseTime = _lastUseTime;
        abName = _abName;

        state = LoaderState.None;
        ab = null;
        loadAction = new List<System.Action<bool>>();
    }
}
