/*
 * Drives a player's Animator from its PlayerBehavior, adding movement, perfect-timing and state
 * triggers to the base class's beat-synced playback. Move events are filtered to the
 * PlayerBehavior found in the parents. State changes fire a trigger named after the new state.
 */
using UnityEngine;
using FMODUnity;

public class PlayerAnimationController : PlayAnimationOnBeat
{
    public float BPHighlightFactor = 0;

    private PlayerBehavior playerBehavior;

    protected override void Awake()
    {
        base.Awake();

        playerBehavior = GetComponentInParent<PlayerBehavior>();

        if (playerBehavior == null)
        {
            Debug.LogError($"No PlayerBehvaiour found in this object's hierarchy!");
            // With the component disabled, OnEnable does not run, so nothing subscribes through
            // the missing playerBehavior.
            enabled = false;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Removing before adding keeps a repeated enable from subscribing twice.
        PlayerBehavior.OnPlayerMove -= PlayerBehavior_OnPlayerMove;
        PlayerBehavior.OnPlayerMove += PlayerBehavior_OnPlayerMove;

        playerBehavior.OnStateChange -= HandlePlayerStateEvent;
        playerBehavior.OnStateChange += HandlePlayerStateEvent;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        PlayerBehavior.OnPlayerMove -= PlayerBehavior_OnPlayerMove;
        playerBehavior.OnStateChange -= HandlePlayerStateEvent;
    }

    private void UpdateAnimatorParameters()
    {
        animator.SetFloat("HorizontalDirection", playerBehavior.PositionDelta.x);
        animator.SetFloat("VerticalDirection", playerBehavior.PositionDelta.y);
        animator.SetFloat("LateralDirection", playerBehavior.PositionDelta.z);
        animator.SetFloat("IdleTimer", playerBehavior.IdleTimer);
    }

    private void PlayerBehavior_OnPlayerMove(PlayerBehavior playerRef, float beatPrecision, float normalizedBeatTiming)
    {
        if (playerRef != this.playerBehavior)
        {
            return;
        }

        animator.SetFloat("BeatTiming", normalizedBeatTiming);
        // Only a precision of exactly 1 counts as perfect here, while scoring accepts anything at
        // or above 1.
        if (beatPrecision == 1f)
        {
            animator.SetTrigger("PerfectBP");
        }
        UpdateAnimatorParameters();
    }

    private void HandlePlayerStateEvent(PlayerBehavior.PlayerState prevState, PlayerBehavior.PlayerState targetState)
    {
        // The trigger name is the enum member's name, so the Animator needs a trigger for each
        // state it should react to.
        animator.SetTrigger(targetState.ToString());
        UpdateAnimatorParameters();
    }

    protected override void HandleBeatDelegate(AudioManager.TimelineInfo timelineInfo)
    {
        base.HandleBeatDelegate(timelineInfo);

        // Runs even when the base returned early, replacing the audio-wide beat length with the
        // player's own TimePerBeat.
        animator.speed = 1f / playerBehavior.TimePerBeat;
        animator.SetFloat("IdleTimer", playerBehavior.IdleTimer);
    }
}
