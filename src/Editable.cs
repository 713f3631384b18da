/*
 * Base for components with an overridable Refresh, which does nothing here.
 */
using UnityEngine;



/// <summary>
/// 声明此脚本的物体可由ArtTool工具组件化
/// </summary>
public class Editable : MonoBehaviour
{
    protected virtual void Refresh()
    {

    }
}
