/*
 * Start hides the object and uses Invoke to schedule DelayFunc, which shows it again after
 * delayTime seconds.
 */
using UnityEngine;


/// <summary>
/// 此脚本使挂载了该脚本的物体在延迟时间之后显示
/// </summary>
public class Delay : MonoBehaviour
{
    public float delayTime = 1f;

    void Start()
    {
        this.gameObject.SetActive(false);
        Invoke("DelayFunc", delayTime);
    }

    private void DelayFunc()
    {
        this.gameObject.SetActive(true);
    }
}
