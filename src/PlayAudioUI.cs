/*
 * Plays FMOD one-shots tied to this object when the UI element is selected or submitted, through
 * the EventSystems handler interfaces.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayAudioUI : MonoBehaviour, ISelectHandler, ISubmitHandler
{
    [EventRef]
    public string selectEventRef, submitEventRef;

    public void OnSelect(BaseEventData eventData)
    {
        AudioManager.Instance.PlayOneShot(selectEventRef, gameObject);
    }

    public void OnSubmit(BaseEventData eventData)
    {
        AudioManager.Instance.PlayOneShot(submitEventRef, gameObject);
    }
}
