/*
 * Caches the Animation component in Awake and plays the named clip every time the object is
 * enabled.
 */
using UnityEngine;

/// <summary>
/// 描述：该脚本挂载了的物体，则表示可以enable控制是否播放持有的animation物体上的某个动画剪辑
/// </summary>
public class EnablePlayAnimationClip : MonoBehaviour
{
    Animation m_aniTarget;  //该脚本使用的动画组件
    public string m_strClipName;    //需要播放的动画剪辑名

    void Awake()
    {
        m_aniTarget = GetComponent<Animation>();
    }

    void OnEnable()
    {
        m_aniTarget.Play(m_strClipName);
    }
}
