/*
 * Asks the Lua MusicManager to play _clip under tag on each enable. On disable, it stops the
 * effects AudioSource only if that source's clip is still this one.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour
{
    public string tag = "default";

    [SerializeField] private AudioClip _clip;

    private void Awake()
    {
    }

    private void OnEnable()
    {
        LuaManager.CallLuaFunction("MusicManager", "PlaySoundEffectAudio", _clip, tag);
    }

    private void OnDisable()
    {
        AudioSource effectsSource = (AudioSource) LuaManager.CallLuaFunction("MusicManager", "Get_EffectsAudioSource");
        if (effectsSource != null)
        {
            if (effectsSource.clip == _clip)
            {
                effectsSource.Stop();
            }
        }
    }
}
