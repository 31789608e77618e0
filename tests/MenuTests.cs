/*
 * Plays the game through Host commands and checks the pause, options, controls and touch menus. It
 * also checks the state they change: game state, time scale, player count, PlayerPrefs, screen
 * size, Rewired controller assignment and player positions. Each test instance gets its own
 * persistent folder under the temp path; Play passes it to BootTests.Boot, and Dispose deletes it
 * after Engine.Reset. The settings test reads PlayerPrefs.json there and boots on the folder again
 * to check what a restart keeps. Play starts a new game and waits two more seconds, Move presses
 * and waits a beat, and Top is the first entry of Host.OpenMenus, read as the menu in front.
 */
using System;
using System.IO;
using System.Linq;
using Polyglot;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The pause, options and controls menus, played through the host as a player does.</summary>
public class MenuTests : IDisposable
{
    /// <summary>
    /// A unique folder per test instance, since xUnit creates a new instance for each test, so
    /// saved settings do not carry over between tests.
    /// </summary>
    readonly string persistent = Path.Combine(Path.GetTempPath(), "menu-tests-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        Engine.Reset();
        // Directory.Delete throws on a missing folder, and a test that saved nothing may not have
        // created one.
        if (Directory.Exists(persistent))
        {
            Directory.Delete(persistent, true);
        }
    }

    void Play()
    {
        BootTests.Boot(persistent);
        // Return dismisses the controller prompt over the main menu before New Game is clicked.
        Host.Execute("Return");
        Host.Execute("click MainMenu.OnNewGamePressed");
        Host.RunUntil(() => GameManager.Instance.IsPlaying(), 10);
        // Two extra seconds let the level finish appearing before any input.
        Host.Execute("wait 2");
    }

    /// <summary>
    /// The first open menu is taken as the one in front, the one the player is using.
    /// </summary>
    static Menu Top => Host.OpenMenus().First();

    static Vector3 Position(int player = 0) => PlayerManager.Instance.GetPlayerById(player).transform.position;

    /// <summary>A press, then a beat and more for the move it makes.</summary>
    static void Move(string command)
    {
        Host.Execute(command);
        // The one second wait covers the beat on which a queued move happens.
        Host.Execute("wait 1");
    }

    static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    [Fact]
    public void EscapePausesTheGameAndTheBeatUntilEscapeAgain()
    {
        Play();
        int beats = 0;
        // Counts beats, so the pause can be shown to stop the music clock as well as gameplay.
        AudioManager.OnBeat.AddListener(_ => beats++);

        Host.Execute("Escape");
        Host.Execute("wait 2");

        Assert.IsType<PauseMenu>(Top);
        Assert.Equal(GameManager.GameState.paused, GameManager.Instance.CurrentState);
        // Pausing sets Time.timeScale to 0, and no beat fires during the two second wait.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, beats);

        Host.Execute("Escape");
        Host.Execute("wait 2");

        Assert.Empty(Host.OpenMenus());
        Assert.True(GameManager.Instance.IsPlaying());
        // At least three beats in two seconds after resuming shows the clock runs again.
        Assert.True(beats >= 3);
    }

    [Fact]
    public void PauseMenuRestartsTogglesMultiplayerExitsToTheHubAndQuitsOnlyAfterYes()
    {
        Play();
        var start = Position();
        Move("RightArrow");
        // One RightArrow moves exactly one cell along +x.
        Assert.Equal(start + Vector3.right, Position());
        Host.Execute("Escape");
        // No hub visited yet: no way out of the level but the menus.
        Assert.Null(GameObject.Find("Exit Level"));
        Host.Execute("click Restart Level");
        Host.Execute("wait 2");
        // Restart puts the player back on the start cell.
        Assert.Equal(start, Position());

        // Through the transition zone and the hub into level-02.
        foreach (var levelId in new[] { "2018-08-17-00-03-41-936-designerb", "hub", "level-02" })
        {
            // Up to ten steps right for each level, ending early once the current level id is the
            // target; the three targets are reached in order.
            for (int step = 0; step < 10 && GameManager.Instance.CurrentLevelId != levelId; step++)
            {
                Move("RightArrow");
            }
            Host.RunUntil(() => GameManager.Instance.IsPlaying(), 10);
        }
        Host.Execute("Escape");

        Host.Execute("click Multiplayer");
        // The Multiplayer button switches between one and two players, and its label names the
        // mode it will switch to.
        Assert.Equal(2, PlayerManager.Instance.PlayerCount);
        Assert.Equal("SINGLEPLAYER", Find<Button>("Multiplayer").GetComponentInChildren<Text>().text);
        Host.Execute("click Multiplayer");
        Assert.Equal(1, PlayerManager.Instance.PlayerCount);

        Host.Execute("click Quit To Main Menu");
        // Answering No keeps the pause menu and the current level.
        Host.Execute("click No");
        Assert.IsType<PauseMenu>(Top);
        Assert.Equal("level-02", GameManager.Instance.CurrentLevelId);

        // Exit Level is present now that a hub has been visited, and it leads back there.
        Host.Execute("click Exit Level");
        Host.RunUntil(() => GameManager.Instance.IsPlaying(), 10);
        Assert.Equal("hub", GameManager.Instance.CurrentLevelId);
        Assert.Empty(Host.OpenMenus());

        Host.Execute("Escape");
        Host.Execute("click Quit To Main Menu");
        Host.Execute("click Yes");
        Host.RunUntil(() => GameManager.Instance.CurrentState == GameManager.GameState.titlescreen, 10);
        Assert.Equal("title", GameManager.Instance.CurrentLevelId);
        Assert.IsType<MainMenu>(Top);
    }

    [Fact]
    public void YesQuitsFromAConfirmThatLeavesThePauseMenuShownUnderIt()
    {
        Play();
        Host.Execute("Escape");
        // Keeps the pause menu active under the confirm, to check that Yes still quits from that
        // layout.
        YesNoMenu.Instance.disableMenusUnderneath = false;

        Host.Execute("click Quit To Main Menu");
        Host.Execute("click Yes");
        Host.RunUntil(() => GameManager.Instance.CurrentState == GameManager.GameState.titlescreen, 10);

        Assert.IsType<MainMenu>(Top);
    }

    [Fact]
    public void OptionsOpenOverAPauseMenuWhoseCanvasIsOnAChild()
    {
        Play();
        var pause = Menu<PauseMenu>.Instance.gameObject;
        // Moves the Canvas from the pause menu's root to its Canvas child, so options must open
        // over a menu whose canvas is not on the root.
        UnityEngine.Object.DestroyImmediate(pause.GetComponent<Canvas>());
        Prefabs.Child(pause, "Canvas").AddComponent<Canvas>();

        Host.Execute("Escape");
        Host.Execute("click Options");

        Assert.IsType<OptionsMenu>(Top);
        Host.Execute("Escape");
        Assert.IsType<PauseMenu>(Top);
    }

    [Fact]
    public void VideoSettingsAreSavedOnYesAndRevertedWhenTheConfirmTimesOut()
    {
        Play();
        Host.Execute("Escape");
        Host.Execute("click Options");

        // Toggles anti-aliasing and picks the next resolution, which drops the width from 1920 to
        // 1280.
        Host.Execute("click Anti Aliasing");
        Host.Execute("click Next Resolution");
        Host.Execute("click Apply");
        Assert.Equal(1280, Screen.width);
        // With no Yes, the six second wait lets the confirm time out, which restores the width of
        // 1920 and leaves the toggle off.
        Host.Execute("wait 6");
        Assert.IsType<OptionsMenu>(Top);
        Assert.Equal(1920, Screen.width);
        Assert.False(Find<Toggle>("Anti Aliasing").isOn);

        Host.Execute("click Anti Aliasing");
        Host.Execute("click Previous Resolution");
        Host.Execute("click Apply");
        // Previous from 1920 gives 1600; confirming writes antiAliasing 1 to PlayerPrefs.json in
        // the test folder and enables anti-aliasing on the camera's post-processing profile.
        Host.Execute("click Yes");
        var saved = File.ReadAllText(Path.Combine(persistent, "PlayerPrefs.json"));
        Assert.Contains("\"antiAliasing\":1", saved);
        Assert.True(Camera.main.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().profile.antialiasing.enabled);

        // A timed-out change goes back to the confirmed resolution, which a restart keeps.
        Host.Execute("click Previous Resolution");
        // Previous from the confirmed 1600 gives 1280, and the timeout restores 1600, not the 1920
        // the test began with.
        Host.Execute("click Apply");
        Assert.Equal(1280, Screen.width);
        Host.Execute("wait 6");
        Assert.Equal(1600, Screen.width);
        // Booting again on the same folder keeps 1600 by 900 full screen.
        BootTests.Boot(persistent);
        Assert.Equal((1600, 900, true), (Screen.width, Screen.height, Screen.fullScreen));
    }

    [Fact]
    public void VolumeSliderKeepsItsValueAndSetsTheMusicParameter()
    {
        Play();
        Host.Execute("Escape");
        Host.Execute("click Options");
        Host.Execute("click Audio");

        // Each LeftArrow lowers the music volume by 0.1, so two presses take it from 1.0 to 0.8.
        Host.Execute("LeftArrow");
        Host.Execute("LeftArrow");

        Assert.Equal(0.8f, PlayerPrefs.GetFloat("AudioMusicVolume"), 3);
        ((FMOD.Studio.EventInstance)AudioManager.Instance.Get("music")).getParameterValue("music_volume", out float value, out _);
        Assert.Equal(0.8f, value, 3);

        // Submitted, the slider still takes left and right, and down leaves it.
        Host.Execute("Return");
        // A third LeftArrow after Return gives 0.7, and DownArrow then selects the Sfx Volume
        // control.
        Host.Execute("LeftArrow");
        Host.Execute("DownArrow");
        Assert.Equal(0.7f, PlayerPrefs.GetFloat("AudioMusicVolume"), 3);
        Assert.Equal("Sfx Volume", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
    }

    [Fact]
    public void ColourFilterOverridesThePalette()
    {
        Play();
        Host.Execute("Escape");
        Host.Execute("click Options");

        Host.Execute("click Colour Filter");
        // The grayscale item is the fourth in the dropdown, and its index 4 is what gets stored.
        Host.Execute("click Item 4: MENU_A11Y_PALETTE_GRAYSCALE");

        Assert.Equal(4, PlayerPrefs.GetInt("a11y_overridepalette"));
        Assert.Equal("a11y_Grayscale", PaletteBehaviour.Instance.A11yOverridePalette.name);
    }

    [Fact]
    public void ChosenLanguageShowsTheMenusInItAfterARestart()
    {
        Play();
        Host.Execute("Escape");
        Host.Execute("click Options");
        Host.Execute("click Language");
        Host.Execute("click Item 3: LANGUAGE_GERMAN");
        // Saved explicitly so that the second Play, which boots again, reads the chosen language.
        PlayerPrefs.Save();

        Play();
        Host.Execute("Escape");

        Assert.Equal(Language.German, Localization.Instance.SelectedLanguage);
        // The Resume button shows the German text once the language is loaded at boot.
        Assert.Equal("Fortsetzen", Find<Button>("Resume").GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void RemappedJoystickButtonsReplaceTheOldOnes()
    {
        Play();
        // Connects one virtual pad, index 0, which the controls menu lists for the first player.
        Host.Execute("joystick connect");
        Host.Execute("Escape");
        Host.Execute("click Controls");
        // Player 2 has no joystick: nothing to remap.
        Host.Execute("click ControlsMenu.OpenReassignInputPrompt 1");
        // The prompt did not open, so the controls menu is still on top.
        Assert.IsType<ControlsMenu>(Top);
        Host.Execute("click Remap 1");
        // Left, right, down, up: the two horizontal buttons swap, and so do the vertical ones.
        foreach (var button in new[] { "DPadRight", "DPadLeft", "DPadUp", "DPadDown" })
        {
            // Each half-second wait lets the prompt for the next direction open.
            Host.Execute("wait 0.5");
            Assert.IsType<ReassignInputMenu>(Top);
            Host.Execute("joystick 0 " + button);
        }
        Host.Execute("wait 0.5");
        Assert.IsType<ControlsMenu>(Top);
        Host.Execute("Escape");
        Host.Execute("Escape");
        Move("RightArrow");
        // start is taken after one keyboard move, and the pad moves below are measured from it.
        var start = Position();

        Move("joystick 0 DPadRight");
        // DPadRight, now bound to left, moves one cell to -x; the two DPadLeft presses then end
        // one cell right of start.
        Assert.Equal(start + Vector3.left, Position());
        Move("joystick 0 DPadLeft");
        Move("joystick 0 DPadLeft");
        Assert.Equal(start + Vector3.right, Position());
    }

    [Fact]
    public void SecondJoystickJoinsAsASecondPlayerMovesItAndLeavesWhenUnplugged()
    {
        Play();
        Host.Execute("joystick connect");
        Host.Execute("joystick connect");

        // Pressing on the second pad adds a second player.
        Move("joystick 1 DPadUp");
        Assert.Equal(2, PlayerManager.Instance.PlayerCount);
        var start = Position(1);
        Move("joystick 1 DPadRight");
        Assert.Equal(start + Vector3.right, Position(1));
        // Only player 1 moves, and player 0 stays put.
        Assert.Equal(start, Position(0));

        Host.Execute("joystick disconnect 1");
        // Unplugging that pad removes its player.
        Assert.Equal(1, PlayerManager.Instance.PlayerCount);

        // Pads 1 and 2 go to players 1 and 2; only player 2 joins, and the pause menu's toggle leaves player 0.
        Host.Execute("joystick connect");
        Host.Execute("joystick connect");
        Move("joystick 2 DPadUp");
        Host.Execute("Escape");
        Host.Execute("click Multiplayer");
        Assert.Equal(new[] { PlayerManager.Instance.GetPlayerById(0) }, PlayerManager.Instance.GetAllPlayers());

        // Player 1 comes back with the toggle, player 0 drops out with a held Back, and the toggle adds player 0 again.
        Host.Execute("click Multiplayer");
        Host.Execute("Escape");
        // Holds Back on pad 0 for half a second and then releases it, which drops player 0.
        JoystickDevices.SetHeldButtons(0, new[] { "Back" });
        Host.Execute("wait 0.5");
        JoystickDevices.SetHeldButtons(0, new string[0]);
        Assert.Equal(new[] { PlayerManager.Instance.GetPlayerById(1) }, PlayerManager.Instance.GetAllPlayers());
        // Player 1's Start pauses; a key of player 0's would let player 0 join again.
        Host.Execute("joystick 1 Start");
        Host.Execute("click Multiplayer");
        // Toggling from player 1's pause menu brings the count back to two.
        Assert.Equal(2, PlayerManager.Instance.PlayerCount);
    }

    [Fact]
    public void ControlsMenuAssignsAJoystickToTheChosenPlayer()
    {
        Play();
        Host.Execute("joystick connect");
        Host.Execute("Escape");
        Host.Execute("click Controls");
        Assert.Equal("Gamepad 1", Find<Text>("Controller 1").text);
        // Remap 2 is disabled while player 2 has no controller.
        Assert.False(Find<Button>("Remap 2").interactable);

        Host.Execute("click Assign Controller 2");
        Assert.IsType<ControllerAssignmentPrompt>(Top);
        // Pressing A on pad 0 during the prompt moves that pad from player 0 to player 1, and the
        // controller label and the enabled remap button move with it.
        Host.Execute("joystick 0 A");

        Assert.IsType<ControlsMenu>(Top);
        Assert.True(ReInput.controllers.IsControllerAssignedToPlayer(ControllerType.Joystick, 0, 1));
        Assert.False(ReInput.controllers.IsControllerAssignedToPlayer(ControllerType.Joystick, 0, 0));
        Assert.True(Find<Text>("Controller 2").enabled);
        Assert.False(Find<Text>("Controller 1").enabled);
        Assert.True(Find<Button>("Remap 2").interactable);
        Assert.False(Find<Button>("Remap 1").interactable);
    }

    [Fact]
    public void SwipeMovesThePlayerOneCell()
    {
        Play();
        var start = Position();

        // Right on the screen, turned by the isometric angle, stays right.
        Move("swipe 100 100 300 100");
        Assert.Equal(start + Vector3.right, Position());
        // The reverse swipe brings the player back to the start cell.
        Move("swipe 300 100 100 100");
        Assert.Equal(start, Position());
    }

    [Fact]
    public void MobileMenuButtonPausesAndFollowsTheOrientation()
    {
        Play();
        var button = Find<MobileMenuButton>("Mobile Menu Button");
        // At the default landscape resolution, the button sits under the landscape holder.
        Assert.Equal("Menu Button Landscape", button.transform.parent.name);

        Host.Execute("click Mobile Menu Button");
        Assert.IsType<PauseMenu>(Top);
        // While the game is paused, the button shows the Play sprite.
        Assert.Equal("Play", button.GetComponent<Image>().sprite.name);

        Screen.SetResolution(1080, 1920, true);
        // One engine step after switching to a 1080 by 1920 portrait screen, the button has moved
        // to the portrait holder; GameObject.Find skips inactive objects, so Landscape is no
        // longer active.
        Engine.Step();
        Assert.Equal("Menu Button Portrait", button.transform.parent.name);
        Assert.Null(GameObject.Find("Landscape"));
        Assert.NotNull(GameObject.Find("Portrait"));
    }

    [Fact]
    public void NotificationShowsItsLocalizedTextThenGoes()
    {
        Play();
        var notifications = UserNotificationHandler.Instance;

        // Shows the localized text for the "loading level" key for 0.5 seconds.
        notifications.Display("loading level", 0.5f);
        Host.Execute("wait 0.1");
        Assert.Equal("Loading level...", notifications.text.GetComponent<Text>().text);
        Assert.False(notifications.IsEmpty);

        Host.Execute("wait 2");
        // Two seconds later the notification is gone.
        Assert.True(notifications.IsEmpty);
    }
}
