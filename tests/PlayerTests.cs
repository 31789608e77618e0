using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays level-01 from a new game: moves on the beat, a fall, the exit.
/// </summary>
public class PlayerTests
{
    static void NewGame()
    {
        BootTests.Boot();
        Host.Execute("click MainMenu.OnNewGamePressed");
        Host.RunUntil(() => GameManager.Instance.IsPlaying() && GameManager.Instance.ActiveLevelObjectHandler.IsActive && !GameManager.Instance.IsLoadingLevel, 10);
        Host.Wait(3);
    }

    static Vector3 Position => PlayerManager.Instance.MainPlayer.transform.position;

    static void WaitForBeatTime(float from, float to)
    {
        Host.RunUntil(() => AudioManager.Instance.NormalizedBeatTime >= from && AudioManager.Instance.NormalizedBeatTime < to, 2);
    }

    /// <summary>A press just after a beat, then the rest of that beat.</summary>
    static void Step(string key)
    {
        WaitForBeatTime(0.05f, 0.3f);
        Host.Execute(key);
        Host.Wait(0.5f);
    }

    [Fact]
    public void AnEarlyPressMovesOneCellOnTheComingBeat()
    {
        NewGame();
        var moves = new List<float>();
        System.Action<PlayerBehavior, float, float> onMove = (player, precision, timing) => moves.Add(precision);
        PlayerBehavior.OnPlayerMove += onMove;

        WaitForBeatTime(0.9f, 1f);
        Host.Execute("RightArrow");
        Assert.Equal(new Vector3(0, 1, 0), Position);
        Host.RunUntil(() => AudioManager.Instance.NormalizedBeatTime < 0.5f, 1);
        Host.Wait(0.05f);
        PlayerBehavior.OnPlayerMove -= onMove;

        Assert.Equal(new Vector3(1, 1, 0), Position);
        Assert.Equal(new[] { 1f }, moves);
    }

    [Fact]
    public void WalkingOffTheEdgeDiesAndRespawnsAtTheStart()
    {
        NewGame();
        var deaths = new List<bool>();
        System.Action<Vector3, string, bool, PlayerBehavior> handler = (position, levelId, byObject, player) => deaths.Add(byObject);
        PlayerBehavior.OnPlayerDeath += handler;

        Step("RightArrow");
        Step("UpArrow");
        Assert.Equal(new Vector3(1, 1, 1), Position);
        Host.Wait(1.5f);
        PlayerBehavior.OnPlayerDeath -= handler;

        Assert.Equal(new[] { false }, deaths);
        Assert.Equal(new Vector3(0, 1, 0), Position);
    }

    [Fact]
    public void TheExitLeadsToTheNextLevelAndRecordsTheRun()
    {
        NewGame();
        for (int i = 0; i < 6; i++)
        {
            Step("RightArrow");
        }
        Host.RunUntil(() => GameManager.Instance.CurrentLevelId == "tzone" && GameManager.Instance.IsPlaying(), 10);

        Assert.Equal("tzone", GameManager.Instance.ActiveLevelObjectHandler.levelId);
        var record = SaveDataHandler.GetLevelSaveData("level-01");
        Assert.True(record.wasBeaten);
        Assert.Equal(0, record.totalNumberOfDeaths);
        Assert.InRange(record.completionTime, 3f, 20f);
        Assert.Equal("level-01", LevelStats.Instance.LastCompletedLevel);
    }
}
