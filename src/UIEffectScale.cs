using UnityEngine;
using UnityEngine.UI;

public class UIEffectScale : MonoBehaviour
{
    Vector2 ScreenSize = new Vector2(720, 1280);
    void Awake()
    {
        // Multiplies by the screen aspect over 0.5625. A 1080x2340 screen gives 0.4615/0.5625,
        // about 0.82.
        transform.localScale *= ((Screen.width * 1f / Screen.height * 1f)/ (ScreenSize.x / ScreenSize.y));
    }
    
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
