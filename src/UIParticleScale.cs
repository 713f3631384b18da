/*
 * Sets a uniform local scale once at Start from the screen size relative to design dimensions. The
 * mode selects width, height or aspect ratio, and an optional clamp bounds the result.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 设计分辨率为1920*1080
/// </summary>
public class UIParticleScale : MonoBehaviour
{
    public ZoomType zoomType;
    public enum ZoomType {
        horizontal=0, //以宽度计算
        vertical, //以高度计算
        proportion //以长宽比例计算
    }
    public float designWidth = 1080;
    public float designHeight = 1920;
    public float Maxlimit = 1;
    public float Minlimit = 1;
    public bool isUpdate;
    public bool isNegation;//反向计算
    public bool islimit;//开启上下限
    
    // Use this for initialization
    void Start()
    {
        float Scale = 1f;
        if (zoomType == ZoomType.horizontal)
        {
            if (isNegation)
            {
                Scale = (float)Screen.width / designWidth;
            }
            else
            {
                // The default ratio is design over screen. For example, a 540-wide screen gives
                // 1080/540 = 2, and the negated form gives 0.5.
                Scale = designWidth / Screen.width;
            }
        }
        else if (zoomType == ZoomType.vertical)
        {             
            if (isNegation)
            {
                Scale = (float)Screen.height / designHeight;             
            }
            else
            {
                Scale = designHeight / Screen.height;
            }
        }
        else if(zoomType ==ZoomType.proportion)
        {
            // For example, a 1080×2160 screen gives 0.5 against a design ratio of 0.5625, so the
            // default ratio is 0.5/0.5625 ≈ 0.889.
            var designAspect = designWidth/ designHeight;//1080/1920
            var screenAspect = (float)Screen.width/(float)Screen.height;
            if (isNegation)
            {
                Scale = designAspect / screenAspect;
            }
            else
            {
                Scale = screenAspect/designAspect ;
            }
        }      
        if (islimit)
        {
            // The result is clamped to [Minlimit, Maxlimit]. Both default to 1, so enabling the
            // limit with the defaults always gives scale 1.
            Scale = Scale > Maxlimit ? Maxlimit : (Scale < Minlimit ? Minlimit : Scale);
            transform.localScale = Vector3.one * Scale;
        }
        else
        {
            transform.localScale = Vector3.one * Scale;
        }
    }
}
