/*
 * Drives the title screen through Host commands the way a player would: clicks on named buttons,
 * key presses and timed waits. It then reads back texts, materials, menu status and GameManager
 * state. Each test boots through BootToMainMenu, which dismisses the controller prompt. Many tests
 * then play through FinishActiveLevel, which fires the active level's finish trigger and waits for
 * the next level to finish loading. State lives in singletons such as GameManager.Instance,
 * SaveDataHandler.saveData and the menu instances, so save edits that must be seen at boot go
 * through the beforeBoot callback.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Vectronom.API.Schema;
using Xunit;

/// <summary>The title screen's level selects, info menus, progress and speedrun, through the host's menu prefabs.</summary>
public class LevelSelectTests
{
    static void BootToMainMenu(Action beforeBoot = null)
    {
        // Passes beforeBoot on; the progress test uses it to write save data before the title
        // screen is built.
        BootTests.Boot(beforeBoot: beforeBoot);
        // Any key dismisses the controller prompt over the main menu.
        Host.Execute("LeftShift");
    }

    static void RunUntilState(GameManager.GameState state)
    {
        // Polls until GameManager reaches the given state, passing 20 as the limit to RunUntil.
        Host.RunUntil(() => GameManager.Instance.CurrentState == state, 20);
    }

    /// <summary>What the player does on reaching the active level's exit.</summary>
    static void FinishActiveLevel()
    {
        var level = GameManager.Instance.ActiveLevelObjectHandler;
        // Calls the exit trigger directly with the main player instead of walking there, so the
        // level's layout does not matter.
        level.GetComponentInChildren<LevelFinishTrigger>().Trigger(GameManager.Instance.MainPlayerRef.GetComponent<PlayerBehavior>());
        // Waiting on a new level handler alone could return mid-load, so the state check also
        // requires loading to have ended.
        Host.RunUntil(() => GameManager.Instance.ActiveLevelObjectHandler != level && GameManager.Instance.CurrentState != GameManager.GameState.loading, 20);
    }

    static string[] Texts(string name)
    {
        // Collects every Text under the named object in hierarchy order, so button labels come out
        // as they are laid out.
        return GameObject.Find(name).GetComponentsInChildren<Text>().Select(text => text.text).ToArray();
    }

    static string Material(string name)
    {
        // Badge lamps are told apart by their shared material's name, for example "Lit" or "Off".
        return GameObject.Find(name).GetComponent<Renderer>().sharedMaterial.name;
    }

    [Fact]
    public void LevelSelectByTagListsTheTaggedLevelsAndLoadsTheChosenOne()
    {
        BootToMainMenu();
        Host.Execute("click Levels");
        Host.Execute("click Campaign Levels");

        // The transition zone has another tag.
        Assert.Equal(new[] { "First Steps", "Second Steps", "Back" }, Texts("LevelSelectByTagMenu(Clone)"));

        // Clicking a listed level starts it, and Status ends with menu=none once play begins.
        Host.Execute("click Second Steps");
        RunUntilState(GameManager.GameState.playing);

        Assert.Equal("level-02", GameManager.Instance.ActiveLevelObjectHandler.levelId);
        Assert.EndsWith("menu=none", Host.Status());
    }

    [Fact]
    public void FreeLevelSelectListsTheSongsAndPlaysOne()
    {
        BootToMainMenu();
        Host.Execute("click Songs");
        Assert.Equal("First Steps", FreeLevelSelectMenu.Instance.levelname.text);

        // RightArrow moves the selection one song on, updating the name and bpm texts and marking
        // that level's module Selected.
        Host.Execute("RightArrow");
        Assert.Equal(("Second Steps", "120"), (FreeLevelSelectMenu.Instance.levelname.text, FreeLevelSelectMenu.Instance.bpm.text));
        Assert.True(GameObject.Find("Module level-02").GetComponent<ModuleBehaviour>().Selected);

        Host.Execute("Return");
        RunUntilState(GameManager.GameState.playing);

        Assert.Equal("level-02", GameManager.Instance.ActiveLevelObjectHandler.levelId);
        Assert.EndsWith("menu=none", Host.Status());

        // The song leads through the transition zone back to the songs, which show its best run.
        FinishActiveLevel();
        // Finishing the song leads into the transition zone first, and finishing that returns to
        // the songs menu.
        Assert.Equal("2018-08-17-00-03-41-936-designerb", GameManager.Instance.ActiveLevelObjectHandler.levelId);
        FinishActiveLevel();
        Assert.EndsWith("menu=FreeLevelSelectMenu", Host.Status());
        // "???" is the placeholder for a missing time, so any other text means the run was
        // recorded.
        Assert.NotEqual("???", FreeLevelSelectMenu.Instance.bestTime.text);
    }

    [Fact]
    public void AllMyLevelsPlaysTheSavedUserLevelsInARow()
    {
        BootToMainMenu();
        // As the level editor saves them.
        foreach (var fileName in new[] { "mine-a", "mine-b" })
        {
            // Writes two user levels as copies of level-01 into the UGC folder, under the .json
            // names the editor uses.
            new LevelDef(LevelDataHandler.GetLevelData("level-01")).Save(Path.Combine(LevelDataHandler.UgcLevelDataFolderPath, fileName + ".json"));
        }

        Host.Execute("click Levels");
        Host.Execute("click All My Levels");
        RunUntilState(GameManager.GameState.playing);
        string first = GameManager.Instance.ActiveLevelObjectHandler.levelId;
        FinishActiveLevel();

        // The two ids are sorted before comparing, so the test does not depend on which saved
        // level plays first.
        Assert.Equal(new[] { "mine-a", "mine-b" }, new[] { first, GameManager.Instance.ActiveLevelObjectHandler.levelId }.OrderBy(id => id));
        Assert.Equal(GameManager.GameState.playing, GameManager.Instance.CurrentState);
    }

    [Fact]
    public void SpeedrunTimerRunsWhilePlayingAndStopsAtTheSheetsEnd()
    {
        BootToMainMenu();
        Host.Execute("click Levels");
        Host.Execute("click Speedrun");
        Host.Execute("wait 3");
        var timer = SingletonNoWarn<SpeedrunTimer>.Instance.GetComponent<Text>();
        // The timer text is parsed in mm:ss.fff form; after a 3 second wait it must show at least
        // 3 seconds.
        Assert.True(TimeSpan.ParseExact(timer.text, @"mm\:ss\.fff", CultureInfo.InvariantCulture) >= TimeSpan.FromSeconds(3));

        // The options' toggle slides the overlay in; the clock stands while paused.
        Host.Execute("Escape");
        string paused = timer.text;
        Host.Execute("click Options");
        var overlay = Singleton<SpeedrunOverlay>.Instance.GetComponent<RectTransform>();
        // Gives the overlay a height of 40, so the end of its slide is known.
        overlay.sizeDelta = new Vector2(400, 40);
        Host.Execute("click Speedrunning Overlay");
        // It slides up over its height, a part of the way each frame.
        Assert.InRange(overlay.anchoredPosition.y, 1, 39);
        Host.Execute("wait 1");
        // After one more second the slide has settled at the full height of 40.
        Assert.Equal(40, overlay.anchoredPosition.y);
        Assert.True(Singleton<SpeedrunOverlay>.Instance.GetComponent<UISlideIn>().Visible);
        // Time spent in the menus did not advance the timer.
        Assert.Equal(paused, timer.text);
        Host.Execute("click OptionsMenu.OnBackPressed");
        Host.Execute("click PauseMenu.OnResumePressed");

        // At most six finishes; the loop stops as soon as the name-entry menu opens at the sheet's
        // end.
        for (int level = 0; level < 6 && !Menu<TextInputMenu>.IsOpen; level++)
        {
            FinishActiveLevel();
        }
        string final = timer.text;
        // The extra second shows the timer has stopped, so final must still match.
        Host.Execute("wait 1");

        Assert.True(Menu<TextInputMenu>.IsOpen);
        Assert.Equal(GameManager.GameState.titlescreen, GameManager.Instance.CurrentState);
        Assert.Equal(final, timer.text);
    }

    [Fact]
    public void SpeedrunTimerSwitchedOffLeavesTheSheetsEndToTheTitleScreen()
    {
        BootToMainMenu();
        Host.Execute("click Levels");
        Host.Execute("click Speedrun");
        Host.Execute("wait 1");
        // With the timer deactivated, the sheet's end is expected to go straight to the title
        // screen with no name entry.
        SingletonNoWarn<SpeedrunTimer>.Instance.gameObject.SetActive(false);

        for (int level = 0; level < 6 && GameManager.Instance.CurrentState != GameManager.GameState.titlescreen; level++)
        {
            FinishActiveLevel();
        }

        Assert.Equal(GameManager.GameState.titlescreen, GameManager.Instance.CurrentState);
        Assert.False(Menu<TextInputMenu>.IsOpen);
    }

    [Fact]
    public void TitleScreenShowsTheSavedCampaignProgressAndBadges()
    {
        BootToMainMenu(() =>
        {
            // Marks level-01 as beaten with two of its three badges, sets the matching flag and
            // saves before the title screen reads them.
            var level = SaveDataHandler.GetLevelSaveData("level-01");
            level.wasBeaten = true;
            level.badgeNoDeath = true;
            level.badgeAllPickups = true;
            SaveDataHandler.saveData.SetFlag("level-01_beaten");
            SaveDataHandler.saveData.Save();
        });

        // One of two levels beaten weighs 35%, two of six badges 10%.
        Assert.Equal("45%", GameObject.Find("Campaign Progress").GetComponent<TextMesh>().text);
        // level-01's PerfectBP badge stays Off because only NoDeath and AllPickups were set.
        Assert.Equal(("Lit", "Off", "Lit"), (Material("Module level-01/Badge NoDeath"), Material("Module level-01/Badge PerfectBP"), Material("Module level-01/Badge AllPickups")));
        Assert.Equal("Off", Material("Module level-02/Badge NoDeath"));
        Assert.NotNull(GameObject.Find("Module level-01/Beaten"));
        Assert.Null(GameObject.Find("Module level-02/Beaten"));
        // The credits wait for the game to be beaten.
        Assert.False(GameObject.Find("Credits").GetComponent<Button>().interactable);
    }

    [Fact]
    public void InfoMenuOpensFromItsButtonAndClosesWithBack()
    {
        BootToMainMenu();
        Host.Execute("click How To Play");
        Assert.EndsWith("menu=HowToPlayMenu", Host.Status());

        Host.Execute("Escape");
        // A short wait lets the menu close before Status is read.
        Host.Execute("wait 0.1");

        Assert.EndsWith("menu=MainMenu", Host.Status());
    }

    [Fact]
    public void WebsiteButtonOpensItsAddress()
    {
        BootToMainMenu();
        var output = new StringWriter();
        var console = Console.Out;
        // The opened address is written to the console, so stdout is redirected into a
        // StringWriter and restored in finally.
        Console.SetOut(output);
        try
        {
            Host.Execute("click Website");
        }
        finally
        {
            Console.SetOut(console);
        }

        Assert.Contains("OpenURL: https://example.com/", output.ToString());
    }

    [Fact]
    public void FreeTempoPromptFollowsTheCreditsOnceTheGameIsBeaten()
    {
        BootToMainMenu();
        // Sets the beaten flag directly and opens the credits instead of playing the campaign.
        SaveDataHandler.saveData.SetFlag("GameBeaten");
        GameManager.Instance.OpenCredits();
        Host.Execute("Escape");
        RunUntilState(GameManager.GameState.titlescreen);

        Assert.EndsWith("menu=FreeTempoModePrompt", Host.Status());
        // Reaching the prompt also turns on free tempo mode in PlayerPrefs.
        Assert.Equal(1, PlayerPrefs.GetInt("GameplayFreeTempoMode"));

        Host.Execute("click Back");
        // Leaving the prompt records it as shown, which the second run of the credits relies on.
        Assert.True(SaveDataHandler.saveData.GetFlag("FreeTempoPromptShown"));

        // Once seen, the credits end on the main menu.
        GameManager.Instance.OpenCredits();
        Host.Execute("Escape");
        RunUntilState(GameManager.GameState.titlescreen);
        Assert.EndsWith("menu=MainMenu", Host.Status());
    }
}
