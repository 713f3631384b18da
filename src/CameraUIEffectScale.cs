/*
 * Divides the camera's field of view by the ratio of the screen's aspect to ScreenSize's aspect,
 * so a matching aspect gives Scale 1 and no change.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraUIEffectScale : MonoBehaviour
{
    private Vector2 ScreenSize = new Vector2(1334f, 750f);
    void Awake()
    {
        float Scale = Screen.width * 1f / Screen.height * 1f / (ScreenSize.x / ScreenSize.y);
        transform.GetComponent<Camera>().fieldOfView /= Scale;
    }


    void Update()
    {

    }
}
