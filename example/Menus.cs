// The menu prefabs MenuManager instantiates: a Canvas, the menu component and the UI it reads.
using System.Collections.Generic;
using System.Linq;
using Polyglot;
using UnityEngine;
using UnityEngine.UI;

/// <summary>A widget's persistent event call in the prefab or scene, as the inspector sets it: a method of the
/// target (by default the parent menu), on a button's click with its fixed argument, on a toggle's change with the new value.</summary>
public class PersistentCall : MonoBehaviour
{
    /// <summary>
    /// Name of the method called on Target. Host.Call takes the first public method with this name
    /// whose parameter count matches the arguments, and converts each string argument to its
    /// parameter type.
    /// </summary>
    public string method;
    /// <summary>
    /// A button's single fixed argument; when null, the method is called with no arguments. The
    /// four-argument Button factory fills it with ToString, so player index 2 becomes "2", and
    /// Host.Call converts that back with the invariant culture.
    /// </summary>
    public string argument;
    /// <summary>
    /// An explicit receiver for the call; while null, Target falls back to the enclosing menu.
    /// </summary>
    public Component target;

    /// <summary>
    /// Wires the call into whichever of Button and Toggle this object carries, so one component
    /// serves both kinds of widget.
    /// </summary>
    void Awake()
    {
        // Target is read when the click happens, not at wake-up, so a target assigned after Awake
        // is still used.
        GetComponent<Button>()?.onClick.AddListener(() => Host.Call(Target, method, argument != null ? new[] { argument } : new string[0]));
        // The new value goes as "True" or "False", which Convert.ChangeType turns back into a bool
        // for a bool parameter.
        GetComponent<Toggle>()?.onValueChanged.AddListener(value => Host.Call(Target, method, new[] { value.ToString() }));
    }

    /// <summary>
    /// An assigned target wins; otherwise GetComponentInParent finds the nearest Menu, including
    /// one on this object itself.
    /// </summary>
    Component Target => target != null ? target : GetComponentInParent<Menu>();
}

/// <summary>
/// Each factory builds a prefab root with a Canvas and a Menu subclass, hangs labelled widgets
/// under it through Ui, fills the menu's fields and picks firstSelected. AddLevelSelectButtons and
/// AddCommunityButtons look prefabs up by type with First, so they need the array BuildAll returns,
/// and they throw if a type is missing.
/// </summary>
public static class Menus
{
    public static Menu[] BuildAll()
    {
        // Built ahead of the array because OptionsMenu's Audio button opens this same instance,
        // which is also placed in the array.
        var audioMenu = AudioMenu();
        // The three level editor pickers come out of LevelEditorToolbarMenu through out parameters
        // and are listed right after it.
        return new Menu[]
        {
            MainMenu(), PauseMenu(), OptionsMenu(audioMenu), ControlsMenu(), ReassignInputMenu(), YesNoMenu(),
            TextInputMenu(), FreeLevelSelectMenu(), Simple<LevelSelectMenu>("LevelSelectMenu"),
            LevelSelectByTagMenu(), Simple<ComplexMenu>("ComplexMenu"),
            Simple<HowToPlayMenu>("HowToPlayMenu"), audioMenu, FestivalResetMenu(),
            FreeTempoModePrompt(), CreditsMenu(), Simple<CreditsMenuSimple>("CreditsMenuSimple"),
            ControllerDetectionPrompt(), ControllerAssignmentPrompt(),
            Simple<SpinnerMenu>("SpinnerMenu"), GifRecorderUI(), CommunityMenu(), FeaturedLevelsMenu(),
            LevelEditorUI(), LevelEditorMenu(), LevelEditorToolbarMenu(out var colorSchemes, out var timelineLengths, out var musicTracks),
            colorSchemes, timelineLengths, musicTracks, LevelEditorLevelSelectMenu(),
        };
    }

    /// <summary>
    /// The menu component is added last and returned, so the caller sets its fields on a root that
    /// already has its RectTransform and Canvas.
    /// </summary>
    static T Create<T>(string name) where T : Menu
    {
        var root = Engine.NewPrefab(name);
        root.AddComponent<RectTransform>();
        root.AddComponent<Canvas>();
        return root.AddComponent<T>();
    }

    /// <summary>
    /// Back is the root's first child, so it sits at row 0 and is selected on opening; callers that
    /// build on Simple add their widgets below it.
    /// </summary>
    static T Simple<T>(string name) where T : Menu
    {
        var menu = Create<T>(name);
        menu.firstSelected = Back(menu.gameObject).gameObject;
        return menu;
    }

    /// <summary>Each child sits one row below the one before, so navigation by position goes down the list.</summary>
    static GameObject Ui(GameObject parent, string name)
    {
        // Every widget in this class is made through here, so every widget has a RectTransform and
        // a row position.
        var child = Prefabs.Child(parent, name);
        child.AddComponent<RectTransform>();
        // The row comes from the child's sibling index: the third child, index 2, sits at y = -60.
        child.transform.localPosition = new Vector3(0, -30 * child.transform.GetSiblingIndex(), 0);
        return child;
    }

    /// <summary>The first text of the widget shows the localized text of the key.</summary>
    static T Localize<T>(T widget, string key) where T : Component
    {
        // Only the first Text in the children gets the key: for Button that is its "Text" label,
        // for Toggle and Slider their "Label".
        widget.GetComponentInChildren<Text>().gameObject.AddComponent<LocalizedText>().Set("key", key);
        return widget;
    }

    /// <summary>A button whose parent menu call takes the inspector's fixed argument.</summary>
    static Button Button(GameObject parent, string name, string method, object argument)
    {
        // Builds the ordinary button and then fills the PersistentCall that overload added, so
        // method must not be null here.
        var button = Button(parent, name, method);
        button.GetComponent<PersistentCall>().argument = argument.ToString();
        return button;
    }

    static T PlayerPref<T>(T widget, string entry, float defaultValue, PlayerPrefsInput.InputType type) where T : Component
    {
        // The PlayerPrefs entry, its default and the kind of widget are all set on one
        // PlayerPrefsInput beside the widget.
        widget.gameObject.AddComponent<PlayerPrefsInput>().Set("playerPrefsEntry", entry).Set("defaultValue", defaultValue).Set("type", type);
        return widget;
    }

    static SelectableSlider Slider(GameObject parent, string name, float min, float max)
    {
        // The label is added before the handle, so it takes row 0 and the handle row 1 under the
        // slider.
        var slider = Ui(parent, name).AddComponent<SelectableSlider>();
        Label(slider.gameObject, "Label", name);
        slider.handleRect = Image(slider.gameObject, "Handle").GetComponent<RectTransform>();
        slider.minValue = min;
        slider.maxValue = max;
        return slider;
    }

    /// <summary>Its options are localization keys; the caption and the list items show their texts.</summary>
    static LocalizedDropdown Dropdown(GameObject parent, string name, params string[] keys)
    {
        // The caption and the item label each get a LocalizedText with no key of their own.
        var dropdown = Ui(parent, name).AddComponent<LocalizedDropdown>();
        dropdown.captionText = Label(dropdown.gameObject, "Label");
        dropdown.captionText.gameObject.AddComponent<LocalizedText>();
        var template = Ui(dropdown.gameObject, "Template");
        // The template holds one Toggle row named "Item" with an "Item Label" text under it.
        Label(Ui(template, "Item").AddComponent<Toggle>().gameObject, "Item Label").gameObject.AddComponent<LocalizedText>();
        dropdown.template = template.GetComponent<RectTransform>();
        foreach (var key in keys)
        {
            // The option's text is the localization key itself, such as "LANGUAGE_FRENCH", not its
            // translation.
            dropdown.options.Add(new Dropdown.OptionData(key));
        }
        return dropdown;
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
        // The label shows the button's name, which Host.Click's lookup by label text and Host.Show
        // can match; Localize may replace it when it runs.
        var button = Ui(parent, name).AddComponent<Button>();
        Label(button.gameObject, "Text", name);
        // Without a method no PersistentCall is added; such buttons get their behaviour from
        // components the caller adds.
        if (method != null)
        {
            button.gameObject.AddComponent<PersistentCall>().method = method;
        }
        return button;
    }

    static Button Back(GameObject parent)
    {
        // Labelled "Back" by name and localized with MENU_BACK; the CloseParentMenuButton
        // component beside it gives the button its behaviour.
        var button = Localize(Button(parent, "Back"), "MENU_BACK");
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
        // The CanvasGroup is the only extra component on this root.
        var menu = Create<MainMenu>("MainMenu");
        menu.gameObject.AddComponent<CanvasGroup>();
        // The container's name "Buttons" is what AddLevelSelectButtons and AddCommunityButtons
        // find it by; renaming it breaks both.
        var buttons = Ui(menu.gameObject, "Buttons");
        menu.firstSelected = Button(buttons, "Continue", "OnContinuePressed").gameObject;
        Button(buttons, "New Game", "OnNewGamePressed");
        // The editor button carries the template level id from Scenes.EditorTemplateLevel.
        Button(buttons, "Level Editor").gameObject.AddComponent<LevelEditorButton>().Set("newLevelTemplateId", Scenes.EditorTemplateLevel);
        return menu;
    }

    static Menu PauseMenu()
    {
        var menu = Create<PauseMenu>("PauseMenu");
        var buttons = Ui(menu.gameObject, "Buttons");
        // The menu gets the container itself as well as references to several of its buttons.
        menu.buttonGroupParent = buttons;
        menu.firstSelected = Localize(Button(buttons, "Resume", "OnResumePressed"), "MENU_RESUME").gameObject;
        menu.btnRestartLevel = Localize(Button(buttons, "Restart Level", "OnRestartLevelPressed"), "MENU_RESTART_LEVEL");
        menu.btnExitLevel = Localize(Button(buttons, "Exit Level", "OnExitLevelPressed"), "MENU_EXIT_LEVEL");
        // Only the label's Text is kept, and this button is not localized.
        menu.toggleMultiplayerLabel = Button(buttons, "Multiplayer", "OnToggleMultiplayerPressed").GetComponentInChildren<Text>();
        Localize(Button(buttons, "Options", "OnOptionsPressed"), "MENU_OPTIONS");
        Localize(Button(buttons, "Controls", "OnControlsPressed"), "MENU_CONTROLS");
        Localize(Button(buttons, "Level Select", "OnLevelSelectPressed"), "MENU_LEVEL_SELECT");
        menu.btnBackToLevelSelect = Localize(Button(buttons, "Back To Level Select", "OnBackToLevelSelect"), "MENU_BACK_TO_LEVEL_SELECT");
        menu.btnBackToMainMenu = Localize(Button(buttons, "Quit To Main Menu", "OnQuitToMainMenuPressed"), "MENU_QUIT_TO_MAIN_MENU");
        // The watermark sits on the root, one row below the Buttons container.
        menu.watermarkText = Label(menu.gameObject, "Watermark");
        return menu;
    }

    /// <summary>Video settings, language, accessibility and the way to the audio settings.</summary>
    static Menu OptionsMenu(Menu audioMenu)
    {
        var menu = Create<OptionsMenu>("OptionsMenu");
        // Resolution text and its two buttons take the first rows, but firstSelected is set to the
        // fullscreen toggle further down.
        menu.resolutionText = Label(menu.gameObject, "Resolution");
        menu.prevResolutionButton = Button(menu.gameObject, "Previous Resolution");
        menu.nextResolutionButton = Button(menu.gameObject, "Next Resolution");
        menu.fullscreenToggle = Localize(Toggle(menu.gameObject, "Fullscreen"), "MENU_FULLSCREEN");
        menu.antiAliasingToggle = Localize(Toggle(menu.gameObject, "Anti Aliasing"), "MENU_ANTIALIASING");
        menu.clickmodeToggle = Localize(Toggle(menu.gameObject, "Click Mode"), "MENU_CLICKMODE");
        // The toggle's new value goes to the menu's SetClickMode as a bool.
        menu.clickmodeToggle.gameObject.AddComponent<PersistentCall>().method = "SetClickMode";
        menu.enableGifBufferToggle = Localize(Toggle(menu.gameObject, "Gif Buffer"), "MENU_GIFBUFFER");
        // This toggle keeps no field reference; only its PersistentCall reaches
        // SetSpeedrunningOverlay.
        Localize(Toggle(menu.gameObject, "Speedrunning Overlay"), "MENU_SPEEDRUN_OVERLAY").gameObject.AddComponent<PersistentCall>().method = "SetSpeedrunningOverlay";
        menu.firstSelected = menu.fullscreenToggle.gameObject;
        Localize(Button(menu.gameObject, "Apply", "OnApplyChangesPressed"), "MENU_APPLY");
        // The language index is stored in the "Polyglot.SelectedLanguage" entry, default 0, the
        // first option, LANGUAGE_ENGLISH.
        PlayerPref(Dropdown(menu.gameObject, "Language", "LANGUAGE_ENGLISH", "LANGUAGE_FRENCH", "LANGUAGE_SPANISH", "LANGUAGE_GERMAN",
            "LANGUAGE_ITALIAN", "LANGUAGE_PORTUGUESE", "LANGUAGE_RUSSIAN", "LANGUAGE_POLISH", "LANGUAGE_JAPANESE", "LANGUAGE_KOREAN",
            "LANGUAGE_CHINESESIMPLIFIED", "LANGUAGE_CHINESETRADITIONAL"), "Polyglot.SelectedLanguage", 0, PlayerPrefsInput.InputType.Dropdown);
        // Default 0 selects MENU_A11Y_PALETTE_NONE, the first option.
        PlayerPref(Dropdown(menu.gameObject, "Colour Filter", "MENU_A11Y_PALETTE_NONE", "MENU_A11Y_PALETTE_DEUTERANOPIA", "MENU_A11Y_PALETTE_PROTANOPIA",
            "MENU_A11Y_PALETTE_TRITANOPIA", "MENU_A11Y_PALETTE_GRAYSCALE"), "a11y_overridepalette", 0, PlayerPrefsInput.InputType.Dropdown);
        PlayerPref(Localize(Toggle(menu.gameObject, "Static Background"), "MENU_A11Y_STATICBG"), "a11y_staticbg", 0, PlayerPrefsInput.InputType.Checkbox);
        // The input margin slider runs from 1 to 2, with default 1, the low end.
        PlayerPref(Localize(Slider(menu.gameObject, "Input Margin", 1, 2), "MENU_A11Y_INPUTMARGIN"), "a11y_inputmargin", 1, PlayerPrefsInput.InputType.Slider);
        // Built by hand instead of through Toggle, so its label carries only the localization key
        // and starts empty.
        var fixedSpeed = Ui(menu.gameObject, "Fixed Player Speed").AddComponent<WarningToggle>();
        fixedSpeed.WarningPopupID = "MENU_OPTION_FIXEDPLAYERSPEED_WARNING";
        Localize(Label(fixedSpeed.gameObject, "Label"), "MENU_OPTION_FIXEDPLAYERSPEED");
        PlayerPref(fixedSpeed, "FixedPlayerSpeed", 0, PlayerPrefsInput.InputType.Checkbox);
        // Opens the audio menu prefab handed in by BuildAll, the same object listed in its array.
        Localize(Button(menu.gameObject, "Audio"), "MENU_AUDIO").gameObject.AddComponent<OpenMenuButton>().Set("menu", audioMenu);
        Back(menu.gameObject);
        return menu;
    }

    /// <summary>Volume sliders kept in PlayerPrefs and sent to the music's parameters, with a sound on each change.</summary>
    static Menu AudioMenu()
    {
        // Starts from Simple, so Back is row 0 and the sliders follow it.
        var menu = Simple<AudioMenu>("AudioMenu");
        var bgm = menu.gameObject.AddComponent<PlayAudioUIMenu>();
        bgm.bgmEventRef = "event:/menu";
        // Each tuple gives the slider's name, its localization key, its PlayerPrefs entry and the
        // parameter name; both sliders run 0 to 1 with default 1.
        foreach (var (name, key, entry, parameter) in new[] { ("Music Volume", "MENU_MUSIC_VOLUME", "AudioMusicVolume", "music_volume"), ("Sfx Volume", "MENU_SFX_VOLUME", "AudioSfxVolume", "sfx_volume") })
        {
            var slider = Localize(Slider(menu.gameObject, name, 0, 1), key);
            slider.gameObject.AddComponent<SliderToFmodParameter>().Set("parameterName", parameter);
            slider.gameObject.AddComponent<PlayAudioOnSliderValueChange>().Set("eventRef", "event:/ui/slider");
            PlayerPref(slider, entry, 1, PlayerPrefsInput.InputType.Slider);
        }
        // Replaces Simple's choice of Back with the first Slider found among the root's children.
        menu.firstSelected = menu.GetComponentInChildren<Slider>().gameObject;
        return menu;
    }

    /// <summary>Per player: the assigned joystick's name, assigning a controller, remapping its directions, learning MIDI notes.</summary>
    static Menu ControlsMenu()
    {
        var menu = Create<ControlsMenu>("ControlsMenu");
        // Player ids run 0 to 3 while names count from 1: player 0 gets "Assign Controller 1",
        // calling AssignController with argument "0".
        for (int player = 0; player < 4; player++)
        {
            var controller = Label(menu.gameObject, "Controller " + (player + 1));
            // The label is its own watched behaviour, so ShowIfJoystickAssigned acts on the label
            // for that player.
            controller.gameObject.AddComponent<ShowIfJoystickAssigned>().Set("playerId", player).Set("behaviours", new Behaviour[] { controller });
            Localize(Button(menu.gameObject, "Assign Controller " + (player + 1), "AssignController", player), "MENU_ASSIGN_CONTROLLER");
            // Same player id as the assign button, with InteractableIfJoystickAssigned added for
            // it.
            Localize(Button(menu.gameObject, "Remap " + (player + 1), "OpenReassignInputPrompt", player), "MENU_REMAP")
                .gameObject.AddComponent<InteractableIfJoystickAssigned>().Set("playerId", player);
            Localize(Button(menu.gameObject, "Learn MIDI " + (player + 1), "LearnMidi", player), "MENU_LEARN_MIDI");
        }
        // Four children per player make 16 rows, so Back is child 16 at y = -480, yet it is
        // selected first.
        menu.firstSelected = Back(menu.gameObject).gameObject;
        return menu;
    }

    static Menu ReassignInputMenu()
    {
        var menu = Create<ReassignInputMenu>("ReassignInputMenu");
        Localize(Label(menu.gameObject, "Title"), "MENU_REMAP_PRESS");
        // The prompt text reaches the menu through Set, since the menu has no field assigned
        // directly here.
        menu.Set("textComponent", Label(menu.gameObject, "Prompt"));
        // The root itself is selected on opening, since this menu offers no widget to pick.
        menu.firstSelected = menu.gameObject;
        return menu;
    }

    static Menu YesNoMenu()
    {
        var menu = Create<YesNoMenu>("YesNoMenu");
        var question = Label(menu.gameObject, "Question");
        // The question's LocalizedText starts without a key.
        menu.localizedText = question.gameObject.AddComponent<LocalizedText>();
        menu.confirmButton = Localize(Button(menu.gameObject, "Yes", "OnYesPressed"), "MENU_YES").gameObject;
        menu.cancelButton = Localize(Button(menu.gameObject, "No", "OnNoPressed"), "MENU_NO").gameObject;
        menu.firstSelected = menu.confirmButton;
        return menu;
    }

    static Menu TextInputMenu()
    {
        var menu = Create<TextInputMenu>("TextInputMenu");
        menu.labelText = Label(menu.gameObject, "Title");
        // Selected on opening, so Host's "type" command can fill the field right away without a
        // click first.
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
        // As with ReassignInputMenu, selection rests on the root.
        menu.firstSelected = menu.gameObject;
        return menu;
    }

    static Menu LevelSelectByTagMenu()
    {
        var menu = Create<LevelSelectByTagMenu>("LevelSelectByTagMenu");
        // Bit 0: the "campaign" tag of Data/LevelDataTags.
        menu.Set("tags", 1);
        // The content rect is only a container; rows are clones of the entry prefab below.
        menu.Set("contentRect", Ui(menu.gameObject, "Content").GetComponent<RectTransform>());
        // A separate prefab root with a Button and a "Text" label; its clones show level names
        // that Host.Click can find by label.
        var entry = ListButton("LevelEntry");
        Label(entry, "Text");
        menu.Set("buttonPrefab", entry.GetComponent<Button>());
        menu.firstSelected = Back(menu.gameObject).gameObject;
        return menu;
    }

    /// <summary>The buttons that lead from the title menu to the level selects, the info menus, a web page
    /// and the speedrun; they reference the other menu prefabs.</summary>
    public static void AddLevelSelectButtons(Menu[] prefabs)
    {
        // Runs on the finished array; these buttons are appended after New Game and Level Editor,
        // so they take the later rows.
        var main = prefabs.OfType<MainMenu>().First().transform.Find("Buttons").gameObject;
        Button(main, "Songs").gameObject.AddComponent<OpenMenuButton>().Set("menu", prefabs.OfType<FreeLevelSelectMenu>().First());
        var levels = prefabs.OfType<LevelSelectMenu>().First();
        Button(main, "Levels").gameObject.AddComponent<OpenMenuButton>().Set("menu", levels);
        // The level select menu came from Simple, so its Back button stays row 0 above these.
        Button(levels.gameObject, "Campaign Levels").gameObject.AddComponent<OpenLevelSelectByTagMenuButton>();
        var speedrun = Button(levels.gameObject, "Speedrun").gameObject.AddComponent<PlayLevelConnectionSheetButton>();
        // The sheet is loaded from Resources at build time and stored in the button.
        speedrun.Set("connectionSheet", Resources.Load<LevelConnectionSheet>("Data/LevelConnectionSheets/Campaign"));
        speedrun.StartSpeedrunTimer = true;
        // This button builds its sheet from the user's own levels instead of a loaded one.
        Button(levels.gameObject, "All My Levels").gameObject.AddComponent<PlayLevelConnectionSheetButton>().Set("generateSheetFromUserLevels", true);
        Button(main, "How To Play").gameObject.AddComponent<OpenMenuButton>().Set("menu", prefabs.OfType<HowToPlayMenu>().First());
        Button(main, "Info").gameObject.AddComponent<OpenMenuButton>().Set("menu", prefabs.OfType<ComplexMenu>().First());
        var credits = Button(main, "Credits").gameObject;
        credits.AddComponent<OpenMenuButton>().Set("menu", prefabs.OfType<CreditsMenuSimple>().First());
        // The same "GameBeaten" flag name that CreditsMenu stores as its gameBeatenFlag.
        credits.AddComponent<SetInteractableWithFlag>().Set("flag", "GameBeaten");
        Button(main, "Website").gameObject.AddComponent<OpenURLButton>().Set("url", "https://example.com/");
    }

    /// <summary>The title menu's buttons to the community levels and the featured levels carousel.</summary>
    public static void AddCommunityButtons(Menu[] prefabs)
    {
        var main = prefabs.OfType<MainMenu>().First().transform.Find("Buttons").gameObject;
        // Both pickers come from BuildAll's array; First throws if either type is absent.
        Button(main, "Community Levels").gameObject.AddComponent<OpenMenuButton>().Set("menu", prefabs.OfType<CommunityLevelsMenu>().First());
        Button(main, "Featured Levels").gameObject.AddComponent<OpenMenuButton>().Set("menu", prefabs.OfType<FeaturedLevelsMenu>().First());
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
        // "FreeTempoPromptShown" is also the promptWasShownFlag CreditsMenu gets, so the two menus
        // read one flag.
        menu.Set("promptShownFlag", "FreeTempoPromptShown");
        return menu;
    }

    static Menu CreditsMenu()
    {
        var menu = Create<CreditsMenu>("CreditsMenu");
        Label(Ui(menu.gameObject, "Plate 1"), "Text", "Thanks for playing");
        Label(Ui(menu.gameObject, "Plate 2"), "Text", "The end");
        // Flag names given by string, matching those used in AddLevelSelectButtons and
        // FreeTempoModePrompt.
        menu.Set("gameBeatenFlag", "GameBeaten");
        menu.Set("promptWasShownFlag", "FreeTempoPromptShown");
        return menu;
    }

    static Menu ControllerDetectionPrompt()
    {
        var menu = Create<ControllerDetectionPrompt>("ControllerDetectionPrompt");
        Localize(Label(menu.gameObject, "Prompt", "Press any button"), "MENU_PRESS_ANY_BUTTON");
        // The menu below this prompt is drawn at half alpha.
        menu.alphaMenuUnderneath = 0.5f;
        return menu;
    }

    static Menu ControllerAssignmentPrompt()
    {
        var menu = Simple<ControllerAssignmentPrompt>("ControllerAssignmentPrompt");
        Localize(Label(menu.gameObject, "Prompt", "Press a button on the controller"), "MENU_PRESS_CONTROLLER_BUTTON");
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
        // One spinner shared by the menu and its Create Playlist button.
        menu.Spinner = Spinner(menu.gameObject);
        // One page per enum value, in declaration order: ExploreLists gets a PlaylistsViewerMenu,
        // every other view a PlaylistViewerMenu.
        foreach (CommunityLevelsMenu.CommunityView view in System.Enum.GetValues(typeof(CommunityLevelsMenu.CommunityView)))
        {
            var page = Ui(menu.gameObject, view.ToString());
            if (view == CommunityLevelsMenu.CommunityView.ExploreLists)
            {
                PlaylistsViewer(page);
            }
            else
            {
                PlaylistViewer(page);
            }
            // SubMenus pairs each view with the page object built for it.
            menu.SubMenus.Add(new CommunityLevelsMenu.ViewE { View = view, Menu = page });
            // A tab for each view: the views with a list of their own load it, the playlist view shows the last list opened.
            if (view == CommunityLevelsMenu.CommunityView.PlaylistView)
            {
                // The tab's object name is "Tab " plus the view, so Host's "click Tab
                // PlaylistView" joins the words back and finds it with GameObject.Find.
                SubmitButton<OpenSubMenu>(menu.gameObject, "Tab " + view).View = view;
            }
            else
            {
                SubmitButton<SpecialButton>(menu.gameObject, "Tab " + view).View = view;
            }
        }
        // The Playlists container holds Create Playlist as its first row and only static button.
        menu.Playlists = Ui(menu.gameObject, "Playlists").transform;
        var create = SubmitButton<CreatePlaylistButton>(menu.Playlists.gameObject, "Create Playlist");
        create.Spinner = menu.Spinner;
        menu.PlaylistStaticButtons = new List<Transform> { create.transform };
        // A fresh prefab each call; PlaylistsViewer makes its own, so two separate PlaylistButton
        // prefabs exist.
        menu.PlaylistButtonPrefab = PlaylistButtonPrefab();
        menu.firstSelected = create.gameObject;
        return menu;
    }

    /// <summary>Hidden until a load shows it.</summary>
    static SpinnerComponent Spinner(GameObject parent)
    {
        var spinner = Ui(parent, "Spinner");
        // Deactivated before the component is added, so the SpinnerComponent does not wake until
        // the object is shown.
        spinner.SetActive(false);
        return spinner.AddComponent<SpinnerComponent>();
    }

    /// <summary>A selectable with a label whose submit handler is T; a click submits it.</summary>
    static T SubmitButton<T>(GameObject parent, string name) where T : Component
    {
        // A plain Selectable, not a Button, so Host.Click skips its button branch and calls every
        // ISubmitHandler here; T must be one for a click to do anything.
        var selectable = Ui(parent, name).AddComponent<Selectable>();
        Label(selectable.gameObject, "Text", name);
        return selectable.gameObject.AddComponent<T>();
    }

    static void PlaylistsViewer(GameObject page)
    {
        // The viewer lives on the page object itself, so the page is both the SubMenus entry and
        // the viewer.
        var viewer = page.AddComponent<PlaylistsViewerMenu>();
        viewer.Entries = Ui(page, "Entries").AddComponent<ScrollRect>();
        viewer.Entries.content = Ui(viewer.Entries.gameObject, "Content").GetComponent<RectTransform>();
        viewer.Spinner = Spinner(page);
        // Each viewer gets its own entry prefab, separate from the menu's.
        viewer.EntryPrefab = PlaylistButtonPrefab();
    }

    static PlaylistButton PlaylistButtonPrefab()
    {
        // A separate root, not a child of any menu; its Name and Creator labels take rows 0 and 1
        // and the icon row 2.
        var root = Engine.NewPrefab("PlaylistButton");
        root.AddComponent<RectTransform>();
        root.AddComponent<Selectable>();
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
        // Targets the viewer, so Play All calls its PlayAll and not the enclosing menu's, which
        // would be CommunityLevelsMenu or FeaturedLevelsMenu.
        Button(page, "Play All", "PlayAll").GetComponent<PersistentCall>().target = viewer;
        // Another separate root, whose clones become the viewer's entries.
        var entry = Engine.NewPrefab("PlaylistViewerEntry");
        entry.AddComponent<RectTransform>();
        var entryComponent = entry.AddComponent<PlaylistViewerEntry>();
        entryComponent.LevelName = Label(entry, "Level Name");
        entryComponent.CreatorName = Label(entry, "Creator");
        viewer.EntryPrefab = entryComponent;
        return viewer;
    }

    static Menu FeaturedLevelsMenu()
    {
        var menu = Create<FeaturedLevelsMenu>("FeaturedLevelsMenu");
        // The carousel's arrows are Buttons calling the menu's own Previous and Next.
        menu.leftTri = Button(menu.gameObject, "Previous", "Previous");
        menu.rightTri = Button(menu.gameObject, "Next", "Next");
        menu.gameObject.AddComponent<CanvasGroup>();
        // The viewer is built inside a "Viewer" child, and its Play All button keeps the viewer as
        // target.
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
        // Nine frame toggles, "Frame 0" to "Frame 8".
        for (int i = 0; i < 9; i++)
        {
            Toggle(frames, "Frame " + i).gameObject.AddComponent<LevelEditorUICurrentFrameToggle>();
        }
        // The frames a timeline length would give, shown while its menu is open.
        var preview = Ui(menu.gameObject, "Preview Frames");
        // The nested Canvas starts disabled, so the preview row is hidden until something enables
        // it.
        preview.AddComponent<Canvas>().enabled = false;
        preview.AddComponent<ShowIfTimelineLengthMenuOpen>();
        for (int i = 0; i < 9; i++)
        {
            // Identical toggles, flagged as the preview timeline to tell them from the live ones.
            Toggle(preview, "Frame " + i).gameObject.AddComponent<LevelEditorUICurrentFrameToggle>().Set("isPreviewTimeline", true);
        }
        return menu;
    }

    static Menu LevelEditorMenu()
    {
        var menu = Create<LevelEditorMenu>("LevelEditorMenu");
        // Back is row 0 and selected; the actions below are driven by their own components, not
        // PersistentCall.
        menu.firstSelected = Back(menu.gameObject).gameObject;
        Button(menu.gameObject, "Save Level").gameObject.AddComponent<LevelEditorSaveLevelButton>();
        Button(menu.gameObject, "Load Level").gameObject.AddComponent<LevelEditorOpenLoadLevelMenuButton>();
        // This button closes the menu after its action.
        Button(menu.gameObject, "New Level").gameObject.AddComponent<CreateNewLevelButton>().Set("closeAfterAction", true);
        Button(menu.gameObject, "Upload Level").gameObject.AddComponent<LevelEditorUploadLevelButton>();
        Button(menu.gameObject, "Quit Editor").gameObject.AddComponent<QuitToMainMenuButton>();
        return menu;
    }

    /// <summary>The toolbar opens the level editor's pickers, which it builds too; it stays open, dimmed, under them.</summary>
    static Menu LevelEditorToolbarMenu(out Menu colorSchemes, out Menu timelineLengths, out Menu musicTracks)
    {
        var menu = Simple<LevelEditorToolbarMenu>("LevelEditorToolbarMenu");
        menu.gameObject.AddComponent<CanvasGroup>();
        // The pickers are built here so the toolbar can hold references to them; BuildAll lists
        // them as prefabs of their own.
        colorSchemes = ColorSchemeSelectorMenu();
        timelineLengths = TimelineLengthMenu();
        musicTracks = MusicSelectionMenu();
        foreach (var picker in new[] { colorSchemes, timelineLengths, musicTracks })
        {
            // Each button is named after its picker's object.
            Button(menu.gameObject, picker.name).gameObject.AddComponent<OpenMenuButton>().Set("menu", picker);
        }
        return menu;
    }

    /// <summary>The scrolling list the level editor's pickers share.</summary>
    static T List<T>(string name) where T : Menu
    {
        var menu = Create<T>(name);
        var scrollRect = Ui(menu.gameObject, "Scroll View").AddComponent<ScrollRect>();
        var content = Ui(scrollRect.gameObject, "Content");
        // Rows cloned into Content are laid out by the VerticalLayoutGroup rather than by the row
        // offsets Ui gives.
        content.AddComponent<VerticalLayoutGroup>();
        scrollRect.content = content.GetComponent<RectTransform>();
        // The menu gets the same content rect the ScrollRect scrolls, plus the ScrollRect and a
        // Scrollbar.
        menu.Set("contentRect", content.GetComponent<RectTransform>());
        menu.Set("scrollRect", scrollRect);
        menu.Set("scrollBar", Ui(menu.gameObject, "Scrollbar").AddComponent<Scrollbar>());
        return menu;
    }

    static GameObject ListButton(string name)
    {
        // A separate row prefab with a Button and no label; each caller adds what its rows show.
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
        // Label and five swatch images, each image named after the member it fills, such as
        // "colorGround".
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
        // The row's text label is handed to TimelineLengthButton as numberOfFramesText.
        menu.Set("buttonPrefab", root.AddComponent<TimelineLengthButton>().Set("numberOfFramesText", Label(root, "Text")));
        return menu;
    }

    static Menu MusicSelectionMenu()
    {
        var menu = List<LevelEditorMusicSelectionMenu>("LevelEditorMusicSelectionMenu");
        var root = ListButton("MusicTrackSelectorButton");
        var button = root.AddComponent<MusicTrackSelectorButton>();
        button.Set("displayName", Label(root, "Text"));
        // Progression buttons are cloned into a horizontal row inside each track button.
        button.Set("progressionButtonParent", Ui(root, "Progressions").AddComponent<HorizontalLayoutGroup>());
        var progression = ListButton("ProgressionButton");
        Label(progression, "Text");
        // The progression prefab is a separate root of its own, not a child of the track button.
        button.Set("progressionButtonPrefab", progression.GetComponent<Button>());
        menu.Set("buttonPrefab", button);
        return menu;
    }

    static Menu LevelEditorLevelSelectMenu()
    {
        var menu = List<LevelEditorLevelSelectMenu>("LevelEditorLevelSelectMenu");
        var root = ListButton("LevelEditorLoadLevelButton");
        Label(root, "Text");
        // Rows are LevelEditorLoadLevelButton clones, each with one "Text" label.
        menu.Set("buttonPrefab", root.AddComponent<LevelEditorLoadLevelButton>());
        return menu;
    }
}
