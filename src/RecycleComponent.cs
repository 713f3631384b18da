/*
 * Marks a pooled GameObject with a pool tag and in-pool flag, stores recycle and take-out
 * callbacks, and logs an error if it is destroyed while pooled.
 */
using System;
using UnityEngine;
using SLua;

[CustomLuaClass]
public class RecycleComponent : MonoBehaviour {
    public string tag;
    [HideInInspector]
    public bool IsInPool;

    public Action<GameObject> onRecycle;
    public Action<GameObject> onTakeOut;
    void OnDestroy() {
        if (IsInPool) {
            Debug.LogError("我都被回收了，你还想把我强制删除，肯定会出问题的！！！     " + this.gameObject.name + "    parent:" + this.transform.parent.name);
        }
    }
}
