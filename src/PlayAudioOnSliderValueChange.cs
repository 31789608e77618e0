using FMODUnity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Plays an event whenever the sibling slider value changes.
/// </summary>
[RequireComponent(typeof(Slider))]
public class PlayAudioOnSliderValueChange : MonoBehaviour
{
    [EventRef, SerializeField] string eventRef;

    Slider slider;

    void Awake()
    {
        slider = GetComponent<Slider>();
    }

    // OnEnable is called when the object becomes enabled and active
    void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled slider silent
        // and avoids duplicate listeners after re-enabling.
        slider.onValueChanged.AddListener(HandleOnValueChanged);
    }

    // OnDisable is called when the behaviour becomes disabled or inactive
    void OnDisable()
    {
        slider.onValueChanged.RemoveListener(HandleOnValueChanged);
    }


    void HandleOnValueChanged(float _value)
    {
        // The sound is played at the origin rather than at the slider.
        AudioManager.Instance.PlayOneShot(eventRef, Vector3.zero);
    }
}
