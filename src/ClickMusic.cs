/*
 * Only holds an AudioClip; SLua exposes the class to Lua.
 */
using UnityEngine;
using SLua;


[CustomLuaClass]
public class ClickMusic : MonoBehaviour
{
    public AudioClip m_clip;
}
