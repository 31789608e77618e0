/*
 * Plays an FMOD one-shot at this object's position when it is enabled after level load. PlayAudio
 * has the OnBeat listener signature and is removed from OnBeat on destroy.
 */
using UnityEngine;

public class PlayAudioOnBeat : MonoBehaviour
{
    [FMODUnity.EventRef,SerializeField] string eventRef;

    // Awake is called when the script instance is being loaded.
    void Awake()
    {
        // The component removes itself when no event reference is set.
        if (string.IsNullOrEmpty(eventRef))
        {
            Destroy(this);
        }
    }

    private void OnEnable()
    {
        // Skips playback while timeSinceLevelLoad is still zero, as for objects enabled at load.
        if (Time.timeSinceLevelLoad > 0)
        {
            PlayAudio(new AudioManager.TimelineInfo());
        }
    }

    void OnDestroy()
    {
        AudioManager.OnBeat.RemoveListener(PlayAudio);
    }

    void PlayAudio(AudioManager.TimelineInfo timelineInfo)
    {
        if (gameObject.activeInHierarchy)
        {
            AudioManager.Instance.PlayOneShot(eventRef, transform.position);
        }
    }
}
