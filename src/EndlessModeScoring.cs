/*
 * Keeps an endless-mode score from static pickup, beat, move and death events. A pickup adds
 * points and banks bonus beats, and each beat spends one. While any bonus beats remain, a move
 * with beat precision of at least 1 adds extra points. With a PlayerBehavior on the same object it
 * counts only that player's events; otherwise it counts every player's. Score changes go out
 * through a static event.
 */
using UnityEngine;
using FMODUnity;
using System;

public class EndlessModeScoring : MonoBehaviour
{
    [Header("Scoring Options")]
    [SerializeField]
    private int pointsPerPickup = 10;
    [SerializeField]
    private int bonusBeatsAfterPickup = 8;
    [SerializeField]
    private int pointsPerOnBeatMovementAfterPickup = 5;

    private PlayerBehavior playerRef;
    private int currentScore;
    private int remainingBonusBeats;
    /// <summary>
    /// True when no PlayerBehavior sat on this object at enable time; the player filters below then
    /// let every player's events through.
    /// </summary>
    public bool IsGlobal => (playerRef == null);
    public int Score
    {
        get { return currentScore; }
        // Only a real change raises OnScoreChanged, which passes playerRef, null for a global
        // scorer.
        private set
        {
            if (value != currentScore)
            {
                currentScore = value;
                OnScoreChanged?.Invoke(playerRef, currentScore);
            }
        }
    }

    [Header("Audio Feedback")]
    [SerializeField, EventRef]
    private string bonusBeatPositive;
    [SerializeField, EventRef]
    private string bonusBeatNegative;

    public static event Action<PlayerBehavior, int> OnScoreChanged;

    private void OnEnable()
    {
        playerRef = GetComponent<PlayerBehavior>();

        CollectablePickup.OnCollect += CollectablePickup_OnCollect;
        AudioManager.OnBeat.AddListener(AudioManager_OnBeat);
        PlayerBehavior.OnPlayerMove += PlayerBehavior_OnPlayerMove;
        PlayerBehavior.OnPlayerDeath += PlayerBehavior_OnPlayerDeath;

        // Written to the field directly, so this reset raises no OnScoreChanged, and
        // remainingBonusBeats keeps its value.
        currentScore = 0;
    }

    private void OnDisable()
    {
        CollectablePickup.OnCollect -= CollectablePickup_OnCollect;
        AudioManager.OnBeat.RemoveListener(AudioManager_OnBeat);
        PlayerBehavior.OnPlayerMove -= PlayerBehavior_OnPlayerMove;
        PlayerBehavior.OnPlayerDeath -= PlayerBehavior_OnPlayerDeath;
    }

    private void CollectablePickup_OnCollect(PlayerBehavior playerRef, int pickupId)
    {
        if (!IsGlobal && playerRef != this.playerRef)
        {
            return;
        }

        Score += pointsPerPickup;
        // Bonus beats stack: with the defaults, two pickups before any beat give 20 points and 16
        // bonus beats.
        remainingBonusBeats += bonusBeatsAfterPickup;
    }

    private void AudioManager_OnBeat(AudioManager.TimelineInfo arg0)
    {
        if (remainingBonusBeats > 0)
        {
            remainingBonusBeats--;
        }
    }

    private void PlayerBehavior_OnPlayerMove(PlayerBehavior playerRef, float beatPrecision, float normalizedBeatTiming)
    {
        if (!IsGlobal && playerRef != this.playerRef)
        {
            return;
        }

        if (remainingBonusBeats > 0 && beatPrecision >= 1f)
        {
            Score += pointsPerOnBeatMovementAfterPickup;
        }
    }

    private void PlayerBehavior_OnPlayerDeath(Vector3 position, string levelId, bool killedByObject, PlayerBehavior playerRef)
    {
        if (playerRef == this.playerRef)
        {
            remainingBonusBeats = 0;
        }
    }
}
