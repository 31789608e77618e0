/*
 * Plays level-01 and the finale through Host, timing key presses against
 * AudioManager.NormalizedBeatTime. It checks player positions, deaths, pickups, run records and
 * stats labels. NewGame and WaitForLevel wait until a level is current, playing and fully loaded,
 * plus three seconds. Step waits for the early part of a beat before pressing, so each press lands
 * one move. FinishLevel01 walks eight steps right into the transition zone. Restart imitates a new
 * run of the program: it resets the engine, clears the save handler's cached data through
 * reflection and boots on the same persistent folder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays level-01 from a new game: moves on the beat, a fall, a pickup and a checkpoint, the exit,
/// and the save file across a restart.
/// </summary>
public class PlayerTests
{
    static void NewGame(string persistent = null)
    {
        BootTests.Boot(persistent);
        Host.Execute("click MainMenu.OnNewGamePressed");
        WaitForLevel("level-01");
    }

    /// <summary>Until the level has assembled and the player can move.</summary>
    static void WaitForLevel(string levelId)
    {
        Host.RunUntil(() => GameManager.Instance.CurrentLevelId == levelId && GameManager.Instance.IsPlaying() && !GameManager.Instance.IsLoadingLevel, 10);
        // Three more seconds let the level finish appearing before any input.
        Host.Wait(3);
    }

    /// <summary>A new run of the program on the same persistent folder: nothing of the save is read yet.</summary>
    static void Restart(string persistent)
    {
        Engine.Reset();
        // Clears the private static m_saveData, so the next access reads the save file instead of
        // the copy in memory.
        typeof(SaveDataHandler).GetField("m_saveData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // Assets come from the test output folder, and persistent data from the given folder.
        Engine.SetPaths(Path.Combine(AppContext.BaseDirectory, "Assets"), persistent);
        LevelDataHandler.RefreshAll();
        Host.Boot();
    }

    static void FinishLevel01()
    {
        // Eight steps right from the start cell reach the exit of level-01.
        for (int i = 0; i < 8; i++)
        {
            Step("RightArrow");
        }
        WaitForLevel("2018-08-17-00-03-41-936-designerb");
    }

    static Vector3 Position => PlayerManager.Instance.MainPlayer.transform.position;

    static void WaitForBeatTime(float from, float to)
    {
        // Polls until the beat phase lies in [from, to), passing 2 as the RunUntil limit.
        Host.RunUntil(() => AudioManager.Instance.NormalizedBeatTime >= from && AudioManager.Instance.NormalizedBeatTime < to, 2);
    }

    /// <summary>A press just after a beat, then the rest of that beat.</summary>
    static void Step(string key)
    {
        // Pressing between 0.05 and 0.3 of the beat keeps the press clear of the beat boundary on
        // both sides.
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

        // Presses at 0.9 or later in the beat, so the move is queued for the next beat.
        WaitForBeatTime(0.9f, 1f);
        Host.Execute("RightArrow");
        // At the moment of the press the player has not moved yet.
        Assert.Equal(new Vector3(0, 1, 0), Position);
        Host.RunUntil(() => AudioManager.Instance.NormalizedBeatTime < 0.5f, 1);
        Host.Wait(0.05f);
        PlayerBehavior.OnPlayerMove -= onMove;

        Assert.Equal(new Vector3(1, 1, 0), Position);
        // OnPlayerMove reported a single move, with precision 1.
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
        // Right then up leaves the player at (1, 1, 1), past the edge; within 1.5 seconds it has
        // died and respawned at (0, 1, 0).
        Assert.Equal(new Vector3(1, 1, 1), Position);
        Host.Wait(1.5f);
        PlayerBehavior.OnPlayerDeath -= handler;

        // The single death is reported with byObject false, a fall rather than a death by an
        // object.
        Assert.Equal(new[] { false }, deaths);
        Assert.Equal(new Vector3(0, 1, 0), Position);
    }

    [Fact]
    public void APickupComesBackAfterADeathUnlessACheckpointKeptIt()
    {
        NewGame();
        // The level's first pickup, searched including inactive children.
        var pickup = GameManager.Instance.ActiveLevelObjectHandler.gameObject.GetComponentsInChildren<CollectablePickup>(true)[0].GetComponent<LevelObject>();

        Step("RightArrow");
        Step("RightArrow");
        Step("RightArrow");
        // Three steps right collect the pickup, and the fall that follows restores it.
        Assert.False(pickup.ActiveSelf);
        Step("UpArrow");
        Host.Wait(1.5f);
        Assert.True(pickup.ActiveSelf);

        // After the respawn at the start, four steps right collect the pickup again and reach x =
        // 4; the next fall respawns there and leaves the pickup collected.
        for (int i = 0; i < 4; i++)
        {
            Step("RightArrow");
        }
        Step("UpArrow");
        Host.Wait(1.5f);

        Assert.Equal(new Vector3(4, 1, 0), Position);
        Assert.False(pickup.ActiveSelf);
    }

    [Fact]
    public void TheExitLeadsToTheNextLevelAndRecordsTheRun()
    {
        NewGame();
        FinishLevel01();

        Assert.Equal("2018-08-17-00-03-41-936-designerb", GameManager.Instance.ActiveLevelObjectHandler.levelId);
        var record = SaveDataHandler.GetLevelSaveData("level-01");
        Assert.True(record.wasBeaten);
        Assert.Equal(0, record.totalNumberOfDeaths);
        Assert.Equal(1, record.maxPickupsCollected);
        // A time between 4 and 20 seconds covers eight beat-timed steps plus the waits.
        Assert.InRange(record.completionTime, 4f, 20f);
        Assert.Equal("level-01", LevelStats.Instance.LastCompletedLevel);
    }

    [Fact]
    public void ALevelKeepingThePortalsPaletteLoadsBeforeAnyPortalWasCrossed()
    {
        BootTests.Boot(beforeBoot: () =>
        {
            // Gives level-01 a split palette and makes the next level keep its base palette,
            // before any portal has been crossed.
            LevelDataHandler.GetLevelData("level-01").splitPalettes.Add(new LevelData.SerializedParameter("Dusk", 0));
            LevelDataHandler.GetLevelData("2018-08-17-00-03-41-936-designerb").preserveBasePalette = true;
        });
        Host.Execute("click MainMenu.OnNewGamePressed");
        WaitForLevel("level-01");
        FinishLevel01();

        Assert.Equal("2018-08-17-00-03-41-936-designerb", GameManager.Instance.ActiveLevelObjectHandler.levelId);
    }

    [Fact]
    public void TheTransitionZoneLabelShowsTheFinishedLevelsTimeAndDeaths()
    {
        NewGame();
        // A fall in level-01 gives the label a death count of 1.
        Step("UpArrow");
        Host.Wait(1.5f);
        FinishLevel01();
        // Two steps into the transition zone reach its stats label.
        Step("RightArrow");
        Step("RightArrow");

        var label = UnityEngine.Object.FindObjectOfType<LevelStatsLabel>();
        Assert.Equal("First Steps", label.levelNameValue.text);
        // The time is shown as m:ss and stays under twenty seconds.
        Assert.Matches("^0:[01][0-9]$", label.completionTimeValue.text);
        Assert.Equal("1", label.deathsValue.text);

        // A level not beaten yet has no time or deaths to show.
        var unbeaten = LevelStatsLabel.Show("level-02", GameManager.Instance.transform, Vector3.zero);
        Assert.Equal(new[] { "???", "???", "???" }, new[] { unbeaten.completionTimeValue.text, unbeaten.bestTimeValue.text, unbeaten.deathsValue.text });
    }

    [Fact]
    public void TheCreditsAtTheEndOfTheCampaignReturnToTheTitle()
    {
        BootTests.Boot();
        GameManager.Instance.ContinueGame("finale");
        WaitForLevel("finale");
        // Five steps right through the finale open the credits.
        for (int i = 0; i < 5; i++)
        {
            Step("RightArrow");
        }
        Assert.True(Menu<CreditsMenu>.IsOpen);
        // On the way, the total of levels not beaten yet has no time to show.
        var total = UnityEngine.Object.FindObjectOfType<TotalLevelStatsLabel>();
        Assert.Equal(new[] { "???", "???", "???" }, total.GetComponentsInChildren<UnityEngine.UI.Text>().Where(text => text.name == "Completion Time").Select(text => text.text));

        // The credits run on their own until the title screen returns.
        Host.RunUntil(() => GameManager.Instance.CurrentState == GameManager.GameState.titlescreen, 20);
        Assert.Equal("title", GameManager.Instance.CurrentLevelId);
        Assert.True(Menu<MainMenu>.IsOpen);
        Assert.False(Menu<CreditsMenu>.IsOpen);
    }

    [Fact]
    public void ALabelsOffsetReadsTheSameWhereTheDecimalSeparatorIsAComma()
    {
        var culture = CultureInfo.CurrentCulture;
        // German culture uses a comma as its decimal separator, so a culture-dependent parse of
        // "1.5" would read it differently; the culture is restored in finally.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            // Replaces the data of the finale's object with type id 29 with a text and three
            // offset numbers separated by |, whose middle value 1.5 is the y offset expected
            // below.
            BootTests.Boot(beforeBoot: () => LevelDataHandler.GetLevelData("finale").serializedLevelObjects.Find(o => o.typeId == 29).data = "The end is near|0|1.5|0");
            GameManager.Instance.ContinueGame("finale");
            WaitForLevel("finale");
            Step("RightArrow");

            Assert.Equal(new Vector3(0, 1.5f, 0), UnityEngine.Object.FindObjectOfType<StatsLabelSingle>().positionOffset);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ProgressIsReadBackFromTheSaveFileAfterARestartAndContinued()
    {
        var persistent = Path.Combine(Path.GetTempPath(), "player-tests-" + Guid.NewGuid().ToString("N"));
        NewGame(persistent);
        FinishLevel01();
        // The recorded time must match exactly once the save file is read back.
        float time = SaveDataHandler.GetLevelSaveData("level-01").completionTime;

        Restart(persistent);
        Assert.True(SaveDataHandler.GetLevelSaveData("level-01").wasBeaten);
        Assert.Equal(time, SaveDataHandler.GetLevelSaveData("level-01").completionTime);
        Host.Execute("click MainMenu.OnContinuePressed");
        WaitForLevel("level-01");

        Assert.Equal("level-01", GameManager.Instance.ActiveLevelObjectHandler.levelId);
        Directory.Delete(persistent, true);
    }
}
