/*
 * Plays the AudioSource's clip as a one-shot when a player triggers this object through
 * ITriggerable. Awake removes the component when there is no AudioSource or no clip.
 */
using UnityEngine;

public class PlayAudioOnTrigger : MonoBehaviour, ITriggerable
{

    AudioSource m_audioSource;
    public AudioSource audioSource
    {
        get
        {
            if (m_audioSource == null)
            {
                m_audioSource = GetComponent<AudioSource>();
            }

            return m_audioSource;
        }
    }
    // Awake is called when the script instance is being loaded.
    void Awake()
    {
        // The early return keeps the clip check from reading a missing AudioSource.
        if(audioSource == null)
        {
            Destroy(this);
            return;
        }

        if (audioSource.clip == null)
        {
            Destroy(this);
        }
    }
    public void Trigger(PlayerBehavior playerBehavior)
    {
        audioSource.PlayOneShot(audioSource.clip);
    }
}
