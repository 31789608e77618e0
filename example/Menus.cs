// The menu prefabs MenuManager instantiates: a Canvas, the menu component and the UI it reads.
using System.Collections.Generic;
using System.Linq;
using Polyglot;
using UnityEngine;
using UnityEngine.UI;

/// <summary>A button's persistent onClick call in the prefab: a method of its parent menu.</summary>
public class PersistentCall : MonoBehaviour
{
    public string method;

    /// <summary>A toggle's onValueChanged passes its new value to the method.</summary>
    void Awake()
    {
        var toggle = GetComponent<Toggle>();
        if (toggle != null)
        {
            var menu = GetComponentInParent<Menu>();
            toggle.onValueChanged.AddListener(value => menu.GetType().GetMethod(method).Invoke(menu, new object[] { value }));
        }
    }
}

public static class Menus
{
    public static Menu[] BuildAll()
    {
        return new Menu[]
        {
            MainMenu(), PauseMenu(), OptionsMenu(), ControlsMenu(), ReassignInputMenu(), YesNoMenu(),
            TextInputMenu(), FreeLevelSelectMenu(), Simple<LevelSelectMenu>("LevelSelectMenu"),
            LevelSelectByTagMenu(), Simple<ComplexMenu>("ComplexMenu"),
            Simple<HowToPlayMenu>("HowToPlayMenu"), Simple<AudioMenu>("AudioMenu"), FestivalResetMenu(),
            FreeTempoModePrompt(), CreditsMenu(), Simple<CreditsMenuSimple>("CreditsMenuSimple"),
            ControllerDetectionPrompt(), Simple<ControllerAssignmentPrompt>("ControllerAssignmentPrompt"),
            Simple<SpinnerMenu>("SpinnerMenu"), GifRecorderUI(), CommunityMenu(), FeaturedLevelsMenu(),
            LevelEditorUI(), Simple<LevelEditorMenu>("LevelEditorMenu"),
            Simple<LevelEditorToolbarMenu>("LevelEditorToolbarMenu"), ColorSchemeSelectorMenu(),
            TimelineLengthMenu(), MusicSelectionMenu(), LevelEditorLevelSelectMenu(),
        };
    }

    static T Create<T>(string name) where T : Menu
    {
        var root = Engine.NewPrefab(name);
        root.AddComponent<RectTransform>();
        root.AddComponent<Canvas>();
        return root.AddComponent<T>();
    }

    static T Simple<T>(string name) where T : Menu
    {
        var menu = Create<T>(name);
        menu.firstSelected = Back(menu.gameObject).gameObject;
        return menu;
    }

    static GameObject Ui(GameObject parent, string name)
    {
        var child = Prefabs.Child(parent, name);
        child.AddComponent<RectTransform>();
        return child;
    }

    static Text Label(GameObject parent, string name, string text = "")
    {
        var label = Ui(parent, name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>A button with a label; method is the parent menu's method its onClick calls.</summary>
    static Button Button(GameObject parent, string name, string method = null)
    {
        var button = Ui(parent, name).AddComponent<Button>();
        Label(button.gameObject, "Text", name);
        if (method != null)
        {
            button.gameObject.AddComponent<PersistentCall>().method = method;
        }
        return button;
    }

    static Button Back(GameObject parent)
    {
        var button = Button(parent, "Back");
        button.gameObject.AddComponent<CloseParentMenuButton>();
        return button;
    }

    static Toggle Toggle(GameObject parent, string name)
    {
        var toggle = Ui(parent, name).AddComponent<Toggle>();
        Label(toggle.gameObject, "Label", name);
        return toggle;
    }

    static Image Image(GameObject parent, string name)
    {
        return Ui(parent, name).AddComponent<Image>();
    }

    static Menu MainMenu()
    {
        var menu = Create<MainMenu>("MainMenu");
        menu.gameObject.AddComponent<CanvasGroup>();
        var buttons = Ui(menu.gameObject, "Buttons");
        menu.firstSelected = Button(buttons, "Continue", "OnContinuePressed").gameObject;
        Button(buttons, "New Game", "OnNewGamePressed");
        return menu;
    }

    static Menu PauseMenu()
    {
        var menu = Create<PauseMenu>("PauseMenu");
        var buttons = Ui(menu.gameObject, "Buttons");
        menu.buttonGroupParent = buttons;
        menu.firstSelected = Button(buttons, "Resume", "OnResumePressed").gameObject;
        menu.btnRestartLevel = Button(buttons, "Restart Level", "OnRestartLevelPressed");
        menu.btnExitLevel = Button(buttons, "Exit Level", "OnExitLevelPressed");
        menu.toggleMultiplayerLabel = Button(buttons, "Multiplayer", "OnToggleMultiplayerPressed").GetComponentInChildren<Text>();
        Button(buttons, "Options", "OnOptionsPressed");
        Button(buttons, "Controls", "OnControlsPressed");
        menu.btnBackToLevelSelect = Button(buttons, "Back To Level Select", "OnBackToLevelSelect");
        menu.btnBackToMainMenu = Button(buttons, "Quit To Main Menu", "OnQuitToMainMenuPressed");
        menu.watermarkText = Label(menu.gameObject, "Watermark");
        return menu;
    }

    static Menu OptionsMenu()
    {
        var menu = Create<OptionsMenu>("OptionsMenu");
        menu.resolutionText = Label(menu.gameObject, "Resolution");
        menu.prevResolutionButton = Button(menu.gameObject, "Previous Resolution");
        menu.nextResolutionButton = Button(menu.gameObject, "Next Resolution");
        menu.fullscreenToggle = Toggle(menu.gameObject, "Fullscreen");
        menu.antiAliasingToggle = Toggle(menu.gameObject, "Anti Aliasing");
        menu.clickmodeToggle = Toggle(menu.gameObject, "Click Mode");
        menu.enableGifBufferToggle = Toggle(menu.gameObject, "Gif Buffer");
        menu.firstSelected = menu.fullscreenToggle.gameObject;
        Button(menu.gameObject, "Apply", "OnApplyChangesPressed");
        Back(menu.gameObject);
        return menu;
    }

    static Menu ControlsMenu()
    {
        var menu = Create<ControlsMenu>("ControlsMenu");
        menu.firstSelected = Back(menu.gameObject).gameObject;
        return menu;
    }

    static Menu ReassignInputMenu()
    {
        var menu = Create<ReassignInputMenu>("ReassignInputMenu");
        menu.Set("textComponent", Label(menu.gameObject, "Prompt"));
        return menu;
    }

    static Menu YesNoMenu()
    {
        var menu = Create<YesNoMenu>("YesNoMenu");
        var question = Label(menu.gameObject, "Question");
        menu.localizedText = question.gameObject.AddComponent<LocalizedText>();
        menu.confirmButton = Button(menu.gameObject, "Yes", "OnYesPressed").gameObject;
        menu.cancelButton = Button(menu.gameObject, "No", "OnNoPressed").gameObject;
        menu.firstSelected = menu.confirmButton;
        return menu;
    }

    static Menu TextInputMenu()
    {
        var menu = Create<TextInputMenu>("TextInputMenu");
        menu.labelText = Label(menu.gameObject, "Title");
        menu.inputField = Ui(menu.gameObject, "Input").AddComponent<InputField>();
        menu.confirmText = Button(menu.gameObject, "Confirm", "OnConfirmPressed").GetComponentInChildren<Text>();
        menu.cancelText = Button(menu.gameObject, "Cancel", "OnCancelPressed").GetComponentInChildren<Text>();
        menu.firstSelected = menu.inputField.gameObject;
        return menu;
    }

    static Menu FreeLevelSelectMenu()
    {
        var menu = Create<FreeLevelSelectMenu>("FreeLevelSelectMenu");
        menu.gameObject.AddComponent<PlayAudioUI>();
        menu.tzones = true;
        menu.levelname = Label(menu.gameObject, "Level Name");
        menu.artistname = Label(menu.gameObject, "Artist Name");
        menu.bpm = Label(menu.gameObject, "BPM");
        menu.bestTime = Label(menu.gameObject, "Best Time");
        menu.bestPrecision = Label(menu.gameObject, "Best Precision");
        menu.leftTri = Image(menu.gameObject, "Left");
        menu.rightTri = Image(menu.gameObject, "Right");
        menu.coverArt = Image(menu.gameObject, "Cover");
        menu.firstSelected = menu.gameObject;
        return menu;
    }

    static Menu LevelSelectByTagMenu()
    {
        var menu = Create<LevelSelectByTagMenu>("LevelSelectByTagMenu");
        // Bit 0: the "campaign" tag of Data/LevelDataTags.
        menu.Set("tags", 1);
        menu.Set("contentRect", Ui(menu.gameObject, "Content").GetComponent<RectTransform>());
        var entry = ListButton("LevelEntry");
        Label(entry, "Text");
        menu.Set("buttonPrefab", entry.GetComponent<Button>());
        menu.firstSelected = Back(menu.gameObject).gameObject;
        return menu;
    }

    /// <summary>The buttons that lead from the title, pause and options menus to the level selects,
    /// the info menus, a web page and the speedrun; they reference the other menu prefabs.</summary>
    public static void AddLevelSelectButtons(Menu[] prefabs)
    {
        var main = prefabs.OfType<MainMenu>().First().transform.Find("Buttons").gameObject;
        Button(main, "Songs").gameObject.AddComponent<OpenMenuButton>().Set("menu", prefabs.OfType<FreeLevelSelectMenu>().First());
        var levels = prefabs.OfType<LevelSelectMenu>().First();
        Button(main, "Levels").gameObject.AddComponent<OpenMenuButton>().Set("menu", levels);
        Button(levels.gameObject, "Campaign Levels").gameObject.AddComponent<OpenLevelSelectByTagMenuButton>();
        var speedrun = Button(levels.gameObject, "Speedrun").gameObject.AddComponent<PlayLevelConnectionSheetButton>();
        speedrun.Set("connectionSheet", Resources.Load<LevelConnectionSheet>("Data/LevelConnectionSheets/Campaign"));
        speedrun.StartSpeedrunTimer = true;
        Button(levels.gameObject, "All My Levels").gameObject.AddComponent<PlayLevelConnectionSheetButton>().Set("generateSheetFromUserLevels", true);
        Button(main, "How To Play").gameObject.AddComponent<OpenMenuButton>().Set("menu", prefabs.OfType<HowToPlayMenu>().First());
        Button(main, "Info").gameObject.AddComponent<OpenMenuButton>().Set("menu", prefabs.OfType<ComplexMenu>().First());
        var credits = Button(main, "Credits").gameObject;
        credits.AddComponent<OpenMenuButton>().Set("menu", prefabs.OfType<CreditsMenuSimple>().First());
        credits.AddComponent<SetInteractableWithFlag>().Set("flag", "GameBeaten");
        Button(main, "Website").gameObject.AddComponent<OpenURLButton>().Set("url", "https://example.com/");

        Button(prefabs.OfType<PauseMenu>().First().buttonGroupParent, "Level Select", "OnLevelSelectPressed");

        var options = prefabs.OfType<OptionsMenu>().First().gameObject;
        Button(options, "Audio").gameObject.AddComponent<OpenMenuButton>().Set("menu", prefabs.OfType<AudioMenu>().First());
        Toggle(options, "Speedrunning Overlay").gameObject.AddComponent<PersistentCall>().method = "SetSpeedrunningOverlay";
    }

    static Menu FestivalResetMenu()
    {
        var menu = Create<FestivalResetMenu>("FestivalResetMenu");
        menu.countdownTimerText = Label(menu.gameObject, "Countdown");
        return menu;
    }

    static Menu FreeTempoModePrompt()
    {
        var menu = Simple<FreeTempoModePrompt>("FreeTempoModePrompt");
        menu.Set("promptShownFlag", "FreeTempoPromptShown");
        return menu;
    }

    static Menu CreditsMenu()
    {
        var menu = Create<CreditsMenu>("CreditsMenu");
        Label(Ui(menu.gameObject, "Plate 1"), "Text", "Thanks for playing");
        Label(Ui(menu.gameObject, "Plate 2"), "Text", "The end");
        menu.Set("gameBeatenFlag", "GameBeaten");
        menu.Set("promptWasShownFlag", "FreeTempoPromptShown");
        return menu;
    }

    static Menu ControllerDetectionPrompt()
    {
        var menu = Create<ControllerDetectionPrompt>("ControllerDetectionPrompt");
        Label(menu.gameObject, "Prompt", "Press any button");
        menu.alphaMenuUnderneath = 0.5f;
        return menu;
    }

    static Menu GifRecorderUI()
    {
        var menu = Create<GifRecorderUI>("GifRecorderUI");
        menu.slider = Ui(menu.gameObject, "Progress").AddComponent<Slider>();
        menu.text = Label(menu.gameObject, "Status");
        return menu;
    }

    static Menu CommunityMenu()
    {
        var menu = Create<CommunityLevelsMenu>("CommunityLevelsMenu");
        menu.gameObject.AddComponent<CanvasGroup>();
        menu.Spinner = Spinner(menu.gameObject);
        foreach (CommunityLevelsMenu.CommunityView view in System.Enum.GetValues(typeof(CommunityLevelsMenu.CommunityView)))
        {
            var page = Ui(menu.gameObject, view.ToString());
            if (view == CommunityLevelsMenu.CommunityView.PlaylistView)
            {
                PlaylistViewer(page);
            }
            menu.SubMenus.Add(new CommunityLevelsMenu.ViewE { View = view, Menu = page });
        }
        menu.Playlists = Ui(menu.gameObject, "Playlists").transform;
        var create = Button(menu.Playlists.gameObject, "Create Playlist");
        menu.PlaylistStaticButtons = new List<Transform> { create.transform };
        menu.PlaylistButtonPrefab = PlaylistButtonPrefab();
        menu.firstSelected = create.gameObject;
        return menu;
    }

    /// <summary>Hidden until a load shows it.</summary>
    static SpinnerComponent Spinner(GameObject parent)
    {
        var spinner = Ui(parent, "Spinner");
        spinner.SetActive(false);
        return spinner.AddComponent<SpinnerComponent>();
    }

    static PlaylistButton PlaylistButtonPrefab()
    {
        var root = Engine.NewPrefab("PlaylistButton");
        root.AddComponent<RectTransform>();
        root.AddComponent<Button>();
        var button = root.AddComponent<PlaylistButton>();
        button.Name = Label(root, "Name");
        button.Creator = Label(root, "Creator");
        button.Icon = Image(root, "Icon");
        return button;
    }

    static PlaylistViewerMenu PlaylistViewer(GameObject page)
    {
        var viewer = page.AddComponent<PlaylistViewerMenu>();
        viewer.PlaylistName = Label(page, "Playlist Name");
        viewer.CreatorNick = Label(page, "Creator");
        viewer.Entries = Ui(page, "Entries").AddComponent<ScrollRect>();
        viewer.Entries.content = Ui(viewer.Entries.gameObject, "Content").GetComponent<RectTransform>();
        viewer.Spinner = Spinner(page);
        var entry = Engine.NewPrefab("PlaylistViewerEntry");
        entry.AddComponent<RectTransform>();
        entry.AddComponent<Button>();
        var entryComponent = entry.AddComponent<PlaylistViewerEntry>();
        entryComponent.LevelName = Label(entry, "Level Name");
        entryComponent.CreatorName = Label(entry, "Creator");
        viewer.EntryPrefab = entryComponent;
        return viewer;
    }

    static Menu FeaturedLevelsMenu()
    {
        var menu = Create<FeaturedLevelsMenu>("FeaturedLevelsMenu");
        menu.leftTri = Button(menu.gameObject, "Previous", "Previous");
        menu.rightTri = Button(menu.gameObject, "Next", "Next");
        menu.gameObject.AddComponent<CanvasGroup>();
        menu.viewer = PlaylistViewer(Ui(menu.gameObject, "Viewer"));
        menu.firstSelected = menu.leftTri.gameObject;
        return menu;
    }

    static Menu LevelEditorUI()
    {
        var menu = Create<LevelEditorUI>("LevelEditorUI");
        menu.gameObject.AddComponent<CanvasGroup>();
        Label(menu.gameObject, "Level Name").gameObject.AddComponent<LevelEditorUICurrentLevelName>();
        Label(menu.gameObject, "Block Type").gameObject.AddComponent<LevelEditorUICurrentBlockType>();
        Label(menu.gameObject, "Timeline").gameObject.AddComponent<LevelEditorUICurrentTimeline>();
        Label(menu.gameObject, "Music Track").gameObject.AddComponent<LevelEditorUICurrentMusicTrack>();
        Label(menu.gameObject, "Base Palette").gameObject.AddComponent<LevelEditorUICurrentBasePalette>();
        var frames = Ui(menu.gameObject, "Frames");
        for (int i = 0; i < 9; i++)
        {
            Toggle(frames, "Frame " + i).gameObject.AddComponent<LevelEditorUICurrentFrameToggle>();
        }
        return menu;
    }

    /// <summary>The scrolling list the level editor's pickers share.</summary>
    static T List<T>(string name) where T : Menu
    {
        var menu = Create<T>(name);
        var scrollRect = Ui(menu.gameObject, "Scroll View").AddComponent<ScrollRect>();
        var content = Ui(scrollRect.gameObject, "Content");
        content.AddComponent<VerticalLayoutGroup>();
        scrollRect.content = content.GetComponent<RectTransform>();
        menu.Set("contentRect", content.GetComponent<RectTransform>());
        menu.Set("scrollRect", scrollRect);
        menu.Set("scrollBar", Ui(menu.gameObject, "Scrollbar").AddComponent<Scrollbar>());
        return menu;
    }

    static GameObject ListButton(string name)
    {
        var root = Engine.NewPrefab(name);
        root.AddComponent<RectTransform>();
        root.AddComponent<Button>();
        return root;
    }

    static Menu ColorSchemeSelectorMenu()
    {
        var menu = List<LevelEditorColorSchemeSelectorMenu>("LevelEditorColorSchemeSelectorMenu");
        var root = ListButton("ColorSchemeSelectorPaletteButton");
        var button = root.AddComponent<ColorSchemeSelectorPaletteButton>();
        button.Set("buttonText", Label(root, "Text"));
        foreach (var swatch in new[] { "colorPlayerSolo", "colorGround", "colorJumpy", "colorSpike", "colorRespawnOff" })
        {
            button.Set(swatch, Image(root, swatch));
        }
        menu.Set("buttonPrefab", button);
        return menu;
    }

    static Menu TimelineLengthMenu()
    {
        var menu = List<LevelEditorTimelineLengthMenu>("LevelEditorTimelineLengthMenu");
        var root = ListButton("TimelineLengthButton");
        menu.Set("buttonPrefab", root.AddComponent<TimelineLengthButton>().Set("numberOfFramesText", Label(root, "Text")));
        return menu;
    }

    static Menu MusicSelectionMenu()
    {
        var menu = List<LevelEditorMusicSelectionMenu>("LevelEditorMusicSelectionMenu");
        var root = ListButton("MusicTrackSelectorButton");
        var button = root.AddComponent<MusicTrackSelectorButton>();
        button.Set("displayName", Label(root, "Text"));
        button.Set("progressionButtonParent", Ui(root, "Progressions").AddComponent<HorizontalLayoutGroup>());
        var progression = ListButton("ProgressionButton");
        Label(progression, "Text");
        button.Set("progressionButtonPrefab", progression.GetComponent<Button>());
        menu.Set("buttonPrefab", button);
        return menu;
    }

    static Menu LevelEditorLevelSelectMenu()
    {
        var menu = List<LevelEditorLevelSelectMenu>("LevelEditorLevelSelectMenu");
        var root = ListButton("LevelEditorLoadLevelButton");
        Label(root, "Text");
        menu.Set("buttonPrefab", root.AddComponent<LevelEditorLoadLevelButton>());
        return menu;
    }
}
