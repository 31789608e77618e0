/*
 * Mirrors game events into Discord Rich Presence. Handlers for level assembly, player count
 * changes and game state changes edit one shared Activity and push it through the SDK's activity
 * manager. OnEnable creates the Discord instance and subscribes the handlers. OnDisable
 * unsubscribes them, clears the activity and disposes the instance. Update calls RunCallbacks
 * every frame so the SDK can deliver the results of those calls.
 */
using System;
using Discord;

using UnityEngine;

public class DiscordSDKController : MonoBehaviour {

    const long CLIENT_ID = 0L;
    private Discord.Discord discord;
    private Activity activity;

    private void OnEnable() {
        // Removing before adding keeps each handler subscribed at most once, even if OnEnable runs
        // again.
        LevelObjectHandler.OnLevelAssembled -= LevelObjectHandler_OnLevelAssembled;
        LevelObjectHandler.OnLevelAssembled += LevelObjectHandler_OnLevelAssembled;

        PlayerManager.OnPlayerAdded -= OnPlayerCountChanged;
        PlayerManager.OnPlayerAdded += OnPlayerCountChanged;
        PlayerManager.OnPlayerRemoved -= OnPlayerRemoved;
        PlayerManager.OnPlayerRemoved += OnPlayerRemoved;

        GameManager.OnGameStateChange -= OnGameStateChange;
        GameManager.OnGameStateChange += OnGameStateChange;

        discord = new Discord.Discord(CLIENT_ID, 1);

        // The activity keeps State, Details and Timestamps between events, so each handler edits
        // only its own fields and then pushes the whole activity.
        activity = new Discord.Activity {
            State = "Playing",
            Assets = {
                LargeImage = "vectronom_icon",
                LargeText = "Vectronom"
            }
        };
    }

    private void OnDisable() {
        LevelObjectHandler.OnLevelAssembled -= LevelObjectHandler_OnLevelAssembled;
        PlayerManager.OnPlayerAdded -= OnPlayerCountChanged;
        PlayerManager.OnPlayerRemoved -= OnPlayerRemoved;
        GameManager.OnGameStateChange -= OnGameStateChange;

        if (discord == null) return;
        ClearActivity();
        discord.Dispose();
    }

    void Update() {
        if (discord == null) return;
        // The result callbacks passed in UpdateActivity and ClearActivity are dispatched from this
        // call.
        discord.RunCallbacks();
    }

    private void UpdateActivity() {
        if (discord == null) return;
        discord.GetActivityManager().UpdateActivity(activity, result => {
            if (result == Discord.Result.Ok) {
                Debug.Log("Discord Activity updated.");
            } else {
                Debug.Log(result);
            }
        });
    }

    private void ClearActivity() {
        discord.GetActivityManager().ClearActivity(result => {
            if (result == Discord.Result.Ok) {
                Debug.Log("Discord Activity cleared.");
            } else {
                Debug.Log(result);
            }
        });
    }

    /// <summary>
    /// An unknown level id leaves presence unchanged. Otherwise, while playing, Details shows the
    /// level name with a start time of now, and when not playing both are blanked.
    /// </summary>
    private void LevelObjectHandler_OnLevelAssembled(string levelId) {
        var data = LevelDataHandler.GetLevelData(levelId);
        if (data == null) return;
        if (Singleton<GameManager>.Instance.IsPlaying()) {
            activity.Details = "Level: " + data.name;
            activity.Timestamps = new ActivityTimestamps {
                Start = DateTime.UtcNow.GetEpochSeconds()
            };
        } else {
            activity.Details = "";
            activity.Timestamps = new ActivityTimestamps();
        }
        UpdateActivity();
    }


    private void OnPlayerCountChanged(PlayerBehavior obj) {
        // Two or more counted players give Multiplayer; one or none gives Singleplayer.
        activity.State = Singleton<PlayerManager>.Instance.PlayerCount > 1 ? "Multiplayer" : "Singleplayer";
        UpdateActivity();
    }

    private void OnPlayerRemoved(PlayerBehavior obj) {
        // The removed player is still counted while PlayerManager's listeners run.
        activity.State = Singleton<PlayerManager>.Instance.PlayerCount - 1 > 1 ? "Multiplayer" : "Singleplayer";
        UpdateActivity();
    }

    private void OnGameStateChange(GameManager.GameState prevState, GameManager.GameState currentState) {
        // Only entering the editing state changes State here; leaving it keeps Level Editor until
        // a player count change overwrites it.
        if(currentState == GameManager.GameState.editing) {
            activity.State = "Level Editor";
            UpdateActivity();
        }
    }


}
