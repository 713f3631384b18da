/*
 * On each frame with a mouse press or any touch, deactivates this object unless the event system's
 * selected object is this object or one of its descendants.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 挂载此脚本的物体如果点击到任何地方都会关闭自身，当且仅当点击到自身或者子物体上才不会关闭自身
/// </summary>
public class ClickOtherCloseSelf : MonoBehaviour
{
    void Start()
    {

    }


    void Update()
    {
        if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
        {
            //输出当前选择的游戏物体对象
            GameObject obj = EventSystem.current.currentSelectedGameObject;
            //如果按到UI外面了
            if (obj == null)
            {
                this.gameObject.SetActive(false);
                return;
            }
            //按到的所有父节点如果都不能找到自身，那就是按到了自身外面
            Transform trans = obj.transform;
            // Walks up the parents; reaching the root without meeting this transform means the
            // selection lies outside this object.
            while(trans!=this.transform)
            {
                trans = trans.parent;
                if(trans==null)
                {
                    this.gameObject.SetActive(false);
                    return;
                }
            }
        }
    }
}
