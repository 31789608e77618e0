/*
 * Plays a block's Animator in step with its trigger. State changes fire the Enable or Disable
 * trigger, and each beat sets the playback speed to the current tempo.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class MusicalFunBlockAnimationController : MonoBehaviour
{
    #region Variables
    [SerializeField]
    TriggerMusicalFunBlock trigger;

    [SerializeField]
    Animator controller;
    #endregion

    #region Methods

    #region Initialization
    /// <summary>
    /// References set in the inspector are kept; the lookups only fill ones left empty.
    /// </summary>
    void Awake() {
        if (trigger == null)
            trigger = GetComponentInParent<TriggerMusicalFunBlock>();

        if (controller == null)
            controller = GetComponentInChildren<Animator>();
    }
    #endregion

    #region Event Listeners
    void OnEnable() {
        if (trigger)
            trigger.OnStateChanged += HandleOnStateChange;

        AudioManager.OnBeat.AddListener(AudioManager_OnBeat);
    }

    void OnDisable() {
        if (trigger)
            trigger.OnStateChanged -= HandleOnStateChange;

        AudioManager.OnBeat.RemoveListener(AudioManager_OnBeat);
    }

    void HandleOnStateChange(bool targetState) {
        controller.SetTrigger(targetState ? "Enable" : "Disable");
    }

    void AudioManager_OnBeat(AudioManager.TimelineInfo timelineInfo) {
        // Speed is beats per second: with a TimePerBeat of 0.5 s it is 2, so a one-second clip
        // spans one beat.
        controller.speed = 1 / AudioManager.Instance.TimePerBeat;
    }
    #endregion
    #endregion
}
