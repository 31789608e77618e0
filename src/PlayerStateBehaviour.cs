/*
 * Abstract base for components that react to a player's state changes, moves and audio beats.
 * Awake caches the PlayerBehavior on the same object and destroys this component if none is found.
 * OnEnable subscribes the three abstract handlers and OnDisable removes them, so subclasses that
 * override these methods need to call the base versions to keep that wiring.
 */
using UnityEngine;

[RequireComponent(typeof(PlayerBehavior))]
public abstract class PlayerStateBehaviour : MonoBehaviour
{
    protected PlayerBehavior player;

    protected abstract void AudioManager_OnBeat(AudioManager.TimelineInfo timelineInfo);

    protected abstract void Player_OnStateChange(PlayerBehavior.PlayerState prevState, PlayerBehavior.PlayerState targetState);

    protected abstract void PlayerBehavior_OnPlayerMove(PlayerBehavior playerRef, float beatPrecision, float normalizedBeatTiming);

    protected virtual void Awake()
    {
        player = GetComponent<PlayerBehavior>();
        if (player == null)
        {
            Debug.LogErrorFormat("Could not find required component {0}", typeof(PlayerBehavior));
            Destroy(this);
        }
    }

    protected virtual void OnEnable()
    {
        player.OnStateChange -= Player_OnStateChange;
        player.OnStateChange += Player_OnStateChange;

        PlayerBehavior.OnPlayerMove -= PlayerBehavior_OnPlayerMove;
        PlayerBehavior.OnPlayerMove += PlayerBehavior_OnPlayerMove;

        // Removing first prevents a duplicate listener when the component is re-enabled.
        AudioManager.OnBeat.RemoveListener(AudioManager_OnBeat);
        AudioManager.OnBeat.AddListener(AudioManager_OnBeat);
    }

    protected virtual void OnDisable()
    {
        player.OnStateChange -= Player_OnStateChange;

        PlayerBehavior.OnPlayerMove -= PlayerBehavior_OnPlayerMove;

        AudioManager.OnBeat.RemoveListener(AudioManager_OnBeat);

    }
}
