/*
 * While the menu is enabled, runs a background FMOD event and plays open and close sounds. On
 * disable it stops the event with a fade-out and releases it. Each frame it feeds the saved SFX
 * volume into the event.
 */
using FMODUnity;
using UnityEngine;

public class PlayAudioUIMenu : MonoBehaviour
{
    [EventRef]
    public string bgmEventRef;
    FMOD.Studio.EventInstance bgmEventInstance;

    [EventRef]
    public string sfxOpenEventRef;
    [EventRef]
    public string sfxCloseEventRef;

    private void OnEnable()
    {
        // Without a background event the open sound is skipped as well.
        if(string.IsNullOrEmpty(bgmEventRef))
        {
            return;
        }
        bgmEventInstance = RuntimeManager.CreateInstance(bgmEventRef);
        bgmEventInstance.start();
        AudioManager.Instance.PlayOneShot(sfxOpenEventRef, gameObject);
    }

    private void OnDisable()
    {
        bgmEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        bgmEventInstance.release();
        AudioManager.Instance.PlayOneShot(sfxCloseEventRef, gameObject);
    }

    private void Update()
    {
        // PlayerPrefs.GetFloat returns 0 when the key is absent, so the parameter stays 0 until a
        // volume has been saved.
        bgmEventInstance.setParameterValue("sfx_volume", PlayerPrefs.GetFloat("AudioSfxVolume"));
    }
}
