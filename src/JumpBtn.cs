/*
 * A click on this object calls the Lua function JumpTo.GoTo with the inspector-set parms.
 */
using UnityEngine;

public class JumpBtn : MonoBehaviour
{
    public string[] parms;

    private void Awake()
    {
        GameUtils.SetOnClickListener(gameObject, () => { LuaManager.CallLuaFunction("JumpTo", "GoTo", parms); });
    }

    private void Update()
    {
    }
}
