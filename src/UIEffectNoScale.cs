using UnityEngine;
using UnityEngine.UI;
public class UIEffectNoScale : MonoBehaviour {
    Vector2 ScreenSize = new Vector2(720, 1280);
    void Awake()
    {
        // Divides by the screen aspect relative to 720x1280. A 1080x1920 screen leaves the scale
        // unchanged, and 1440x1920 gives 0.75/0.5625 = 1.33, shrinking the scale to 0.75.
        transform.localScale /=( (Screen.width * 1f / Screen.height * 1f) / (ScreenSize.x / ScreenSize.y));
    }
    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
