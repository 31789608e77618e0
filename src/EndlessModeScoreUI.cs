/*
 * Shows endless-mode scores in a Text, optionally preceded by the game seed. It keeps each
 * player's latest score in a dictionary fed by EndlessModeScoring.OnScoreChanged and clears that
 * dictionary on enable. After each level load, it shows the text only if the target level is an
 * endless level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EndlessModeScoreUI : MonoBehaviour {
    private Text text;
    private Dictionary<PlayerBehavior, int> scoreDict;
    [SerializeField] private bool showSeed;

    private void Awake() {
        text = GetComponent<Text>();
        scoreDict = new Dictionary<PlayerBehavior, int>();
    }
    private void OnEnable() {
        GameManager.OnAfterLevelInitialized += GameManager_OnAfterLevelInitialized;
        EndlessModeScoring.OnScoreChanged += EndlessModeScoring_OnScoreChanged;
        ResetScores();
        UpdateUI();
    }
    private void OnDisable() {
        GameManager.OnAfterLevelInitialized -= GameManager_OnAfterLevelInitialized;
        EndlessModeScoring.OnScoreChanged -= EndlessModeScoring_OnScoreChanged;
    }
    private void GameManager_OnAfterLevelInitialized(string prevLevelId, string targetLevelId, Vector3 anchorPoint) {
        var levelData = LevelDataHandler.GetLevelData(targetLevelId);
        // An unknown level id leaves visibility as it was.
        if (levelData != null)
            SetActive(levelData.type == LevelData.LevelType.endless);
    }
    private void EndlessModeScoring_OnScoreChanged(PlayerBehavior playerRef, int score) {
        if (scoreDict.ContainsKey(playerRef))
            this.scoreDict[playerRef] = score;
        else
            this.scoreDict.Add(playerRef, score);
        UpdateUI();
    }
    private void SetActive(bool active) {
        text.enabled = active;
    }
    private void ResetScores() {
        scoreDict.Clear();
    }
    private void UpdateUI() {
        text.text = "";
        if(showSeed)
            text.text += $"(Seed: {Singleton<GameManager>.Instance.Seed}) Score: ";
        // With no scores yet, 0 is shown. Otherwise each score is followed by a space, so scores 3
        // and 5 give "3 5 ", in the dictionary's enumeration order.
        if(scoreDict.Count < 1) {
            text.text += "0";
            return;
        } else
            foreach(var score in scoreDict)
                text.text += $"{score.Value} ";
    }
}
