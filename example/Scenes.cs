// The two scenes of the build, made in code: the boot scene (Preloader) and the game scene.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Polyglot;
using Vectronom.API;

/// <summary>
/// Registers the boot scene and the game scene with Engine and builds both in code. Program sets
/// StatsRoot, UdpPort and SerialPortName, and may replace ApiRoot, before Host.Boot, so BuildGame
/// reads the final values.
/// </summary>
public static class Scenes
{
    public const string GameScenePath = "Assets/Scenes/Game.unity";
    /// <summary>
    /// Passed to the Preloader as its masterBank.
    /// </summary>
    public const string MasterBank = "Master";
    /// <summary>
    /// Becomes the editor config's templateLevel.
    /// </summary>
    public const string EditorTemplateLevel = "editor-template";

    /// <summary>The community API stand-in the game scene points APIManager at.</summary>
    public static string ApiRoot = "http://127.0.0.1:8780/";

    /// <summary>The stats server stand-in SessionTracker reports to.</summary>
    public static string StatsRoot = "http://127.0.0.1:8790/";

    /// <summary>The port on 127.0.0.1 that UDPBroadcast sends to; 0 leaves Broadcast off.</summary>
    public static int UdpPort;

    /// <summary>The serial port ArduinoLighting opens, the game's end of a pseudo-terminal pair; none leaves it
    /// without a port.</summary>
    public static string SerialPortName;

    /// <summary>
    /// Build index 0 (Preloader) is the boot scene. The builders are passed as delegates and are
    /// not run here.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(0, "Preloader", "Assets/Scenes/Preloader.unity", BuildPreloader);
        Engine.RegisterScene(1, "Game", GameScenePath, BuildGame);
    }

    static void BuildPreloader()
    {
        new GameObject("Preloader").AddComponent<Preloader>()
            .Set("masterBank", MasterBank)
            .Set("loadingMusicEventRef", "event:/loading");
    }

    static void BuildGame()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // The lookup can return an EventSystem other than the one just made if another one already
        // exists. MenuManager receives whichever is returned.
        var eventSystem = Object.FindObjectOfType<EventSystem>();

        var rig = new GameObject("Camera Rig");
        rig.AddComponent<CameraDolly>();
        rig.AddComponent<CameraShake>();
        var cameraObject = Prefabs.Child(rig, "Main Camera");
        // The MainCamera tag is what lets Camera.main find this camera.
        cameraObject.tag = "MainCamera";
        var camera = cameraObject.AddComponent<Camera>();
        // orthographicSize only takes effect while the camera is in orthographic mode. At 5, the
        // view is 10 units tall.
        camera.orthographicSize = 5;
        camera.nearClipPlane = 0.3f;
        // The fresh settings objects keep these fields from starting out null.
        cameraObject.AddComponent<CameraBehavior>()
            .Set("currentBackgroundSettings", new CameraBehavior.CameraBackgroundSettings())
            .Set("shakeProperties", new CameraShake.ShakeProperties());
        // The profile is a new instance with default settings.
        cameraObject.AddComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().profile =
            ScriptableObject.CreateInstance<UnityEngine.PostProcessing.PostProcessingProfile>();
        cameraObject.AddComponent<MenuCamera>().Set("menuCameraType", Menu.TargetCamera.MainGameCamera);
        cameraObject.AddComponent<Moments.Recorder>();
        cameraObject.AddComponent<RecordAndSaveGif>();

        // Resources.Load returns null if nothing is at "Data/MusicData". BuildEditorConfig loads
        // the same path.
        new GameObject("AudioManager").AddComponent<AudioManager>()
            .Set("musicData", Resources.Load<MusicDataContainer>("Data/MusicData"));

        var manager = new GameObject("GameManager");
        var gameManager = manager.AddComponent<GameManager>();
        gameManager.inTitleMenuScene = true;
        gameManager.titleScreenSceneId = "title";
        gameManager.levelBlocks = Prefabs.BuildLevelBlocks();
        gameManager.levelParentPrefab = Prefabs.BuildLevelParent();
        gameManager.CurrentLevelConnectionSheet = Resources.Load<LevelConnectionSheet>("Data/LevelConnectionSheets/Campaign");
        // A new game starts at "level-01".
        gameManager.Set("newGameSceneId", "level-01");
        gameManager.Set("levelEditorConfig", BuildEditorConfig());
        gameManager.gameFlagsScriptableObject = Resources.Load<GameFlagsScriptableObject>("Data/GameFlags");
        gameManager.levelDataTagsScriptableObject = Resources.Load<LevelDataTagsScriptableObject>("Data/LevelDataTags");
        gameManager.levelTagStorageScriptableObject = Resources.Load<LevelTagStorageScriptableObject>("Data/LevelTagStorage");
        // The flag names follow the pattern levelId + "_beaten". The achievement map and the title
        // modules' SetActiveWithFlag use the same strings.
        gameManager.FlagMappings = new[]
        {
            new GameManager.FlagMapping { flagName = "level-01_beaten", levelId = "level-01" },
            new GameManager.FlagMapping { flagName = "level-02_beaten", levelId = "level-02" },
        };
        manager.AddComponent<PlayerManager>().Set("playerPrefab", Prefabs.BuildPlayer());

        // The object must stay named "Palette", because the integrations find it with
        // GameObject.Find further down.
        new GameObject("Palette").AddComponent<PaletteBehaviour>().basePalette = Palette.GetPalette("Default");

        var ui = new GameObject("UI");
        var menuManager = Prefabs.Child(ui, "MenuManager").AddComponent<MenuManager>();
        menuManager.eventSystem = eventSystem;
        menuManager.menuPrefabs = Menus.BuildAll();
        // Both button calls edit the array BuildAll returned, so they have to run after it.
        Menus.AddLevelSelectButtons(menuManager.menuPrefabs);
        Menus.AddCommunityButtons(menuManager.menuPrefabs);
        // An empty array rather than null.
        menuManager.controllerButtonIconMaps = new ControllerButtonIconMap[0];

        var notifications = Prefabs.Child(ui, "Notifications").AddComponent<UserNotificationHandler>();
        var text = Prefabs.Child(notifications.gameObject, "Text");
        notifications.text = text.AddComponent<RectTransform>();
        text.AddComponent<Text>();
        text.AddComponent<LocalizedText>();
        // The saving indicator starts hidden.
        notifications.saving = Prefabs.Child(notifications.gameObject, "Saving").AddComponent<RectTransform>();
        notifications.saving.gameObject.SetActive(false);

        var endlessScore = Prefabs.Child(ui, "Endless Score");
        endlessScore.AddComponent<RectTransform>();
        endlessScore.AddComponent<Text>();
        endlessScore.AddComponent<EndlessModeScoreUI>().Set("showSeed", true);

        Prefabs.Child(ui, "WorldspaceUI").AddComponent<WorldspaceUIManager>().uiPrefabs = Prefabs.BuildWorldspaceUI();

        ui.AddComponent<SetLanguageOnStart>();
        BuildTouchUI(ui, menuManager);

        // The scene holds the server's root, the sign-in backend and the achievement map before Awake reads them.
        var apiObject = new GameObject("APIManager");
        // If the object were active, APIManager's Awake would run inside AddComponent, before
        // Root, Backend and the map are set. SetActive(true) further down starts it only after
        // they are assigned.
        apiObject.SetActive(false);
        var apiManager = apiObject.AddComponent<APIManager>();
        // ApiRoot may already point at a free port that Program picked when the default port was
        // taken.
        apiManager.Root = ApiRoot;
        apiManager.Backend = new SignInBackend();
        apiManager.AchievmentFlagMap = new System.Collections.Generic.List<APIManager.AchievmentFlagMapEntry>
        {
            new APIManager.AchievmentFlagMapEntry { flag = "GameBeaten", achievmentId = "GAME_BEATEN" },
            new APIManager.AchievmentFlagMapEntry { flag = "level-01_beaten", achievmentId = "LEVEL_01_BEATEN" },
            new APIManager.AchievmentFlagMapEntry { flag = "level-02_beaten", achievmentId = "LEVEL_02_BEATEN" },
        };
        apiObject.SetActive(true);
        new GameObject("LevelStats").AddComponent<LevelStats>();

        // Integrations: Discord presence, chat, analytics, MIDI, and the serial lights and UDP broadcast
        // that read the palette beside them.
        var integrations = new GameObject("Integrations");
        integrations.AddComponent<DiscordSDKController>();
        integrations.AddComponent<TwitchClient>();
        integrations.AddComponent<IsometricAnalytics>();
        var tracker = integrations.AddComponent<SessionTracker>();
        tracker.beginSessionUrl = StatsRoot + "beginSession";
        tracker.logEventUrl = StatsRoot + "logEvent";
        tracker.getHighscoreUrl = StatsRoot + "getHighscore";
        var midi = new GameObject("MIDI");
        midi.AddComponent<MIDICustomController>();
        var midiPalette = midi.AddComponent<MIDIPaletteController>();
        // The MIDI palette listens on channel 1, with the inverted channel on 2, and starts
        // disabled.
        midiPalette.Channel = MidiJack.MidiChannel.Ch1;
        midiPalette.InvertedChannel = MidiJack.MidiChannel.Ch2;
        midiPalette.enabled = false;
        // GameObject.Find only sees active objects, so this relies on the Palette object built
        // above being active.
        var palette = GameObject.Find("Palette");
        // SerialPortName is null when GAME_SERIAL_PORT is unset.
        palette.AddComponent<ArduinoLighting>().PortName = SerialPortName;
        var udp = palette.AddComponent<UDPBroadcast>();
        // When GAME_UDP_PORT is unset, UdpPort is 0 and broadcasting stays off.
        udp.Broadcast = UdpPort != 0;
        udp.IP = "127.0.0.1";
        udp.Port = UdpPort;

        // Title screen modules, one per level of the free level select.
        var rack = new GameObject("Eurorack Big");
        // Builds one module per song entry, named for example "Module level-01".
        foreach (var entry in FreeVersionSongInfo.Instance.entries)
        {
            var module = Prefabs.Child(rack, "Module " + entry.levelId);
            module.AddComponent<Button>();
            var panel = Prefabs.Child(module, "Panel").AddComponent<MeshRenderer>();
            // A new mid-grey material for each panel.
            panel.sharedMaterial = new Material((Material)null) { color = new Color(0.5f, 0.5f, 0.5f) };
            var highlight = module.AddComponent<SelectedModuleBehavior>();
            highlight.PanelRenderer = panel;
            // The highlight starts disabled.
            highlight.enabled = false;
            module.AddComponent<ModuleBehaviour>().levelId = entry.levelId;
            // A light per badge, lit with the override while the save holds the badge.
            foreach (LevelSaveData.BadgeType badge in System.Enum.GetValues(typeof(LevelSaveData.BadgeType)))
            {
                var light = Prefabs.Child(module, "Badge " + badge).AddComponent<MeshRenderer>();
                light.sharedMaterials = new[] { new Material((Material)null) { name = "Off" } };
                var lightBadge = light.gameObject.AddComponent<LightBadgeBehaviour>();
                lightBadge.badge = badge;
                lightBadge.overrides = new[] { new Material((Material)null) { name = "Lit", color = Color.white } };
                lightBadge.curve = AnimationCurve.Linear(0, 0.5f, 1, 1);
            }
            var beaten = Prefabs.Child(module, "Beaten");
            beaten.AddComponent<MeshRenderer>().sharedMaterial = new Material((Material)null) { name = "Lit" };
            // For "level-02", the flag is "level-02_beaten", the same name FlagMappings uses.
            beaten.AddComponent<SetActiveWithFlag>().Set("flag", entry.levelId + "_beaten");
        }

        var progress = new GameObject("Campaign Progress");
        // The TextMesh sits on the same object as the behaviour that writes to it.
        progress.AddComponent<CampaignProgressBehaviour>().text = progress.AddComponent<TextMesh>();

        // The overlay slides in from the options; the timer in it runs from the speedrun button on.
        var overlay = Prefabs.Child(ui, "Speedrun Overlay");
        overlay.AddComponent<RectTransform>();
        overlay.AddComponent<Text>();
        overlay.AddComponent<UISlideIn>();
        overlay.AddComponent<SpeedrunOverlay>();
        var timer = Prefabs.Child(overlay, "Speedrun Timer");
        // The timer starts inactive and gets its components while inactive.
        timer.SetActive(false);
        timer.AddComponent<RectTransform>();
        timer.AddComponent<Text>();
        timer.AddComponent<SpeedrunTimer>();

        // The level and the player the scene was laid out with; GameManager replaces both.
        new GameObject("Level").AddComponent<LevelObjectHandler>();
        // An empty object carrying only the Player tag, placed one unit above the origin.
        var player = new GameObject("Player");
        player.tag = "Player";
        player.transform.position = Vector3.up;
    }

    /// <summary>Swipes feed the touch controller; the on-screen menu button sits in the landscape or portrait layout.</summary>
    static void BuildTouchUI(GameObject ui, MenuManager menuManager)
    {
        // Touch input lives on its own root object, outside the UI hierarchy.
        var touch = new GameObject("Touch Input");
        touch.AddComponent<PlayerTouchInput>();
        touch.AddComponent<CustomTouchController>();

        var layouts = Prefabs.Child(ui, "Touch UI");
        layouts.AddComponent<RectTransform>();
        var orientation = layouts.AddComponent<OrientationSwitch>();
        orientation.LandscapeParent = Prefabs.Child(layouts, "Landscape").AddComponent<RectTransform>();
        orientation.PortraitParent = Prefabs.Child(layouts, "Portrait").AddComponent<RectTransform>();
        var landscapeSlot = Prefabs.Child(layouts, "Menu Button Landscape").AddComponent<RectTransform>();
        var portraitSlot = Prefabs.Child(layouts, "Menu Button Portrait").AddComponent<RectTransform>();
        // The menu button starts under the landscape slot, and the reparenter moves it between the
        // two slots.
        var button = Prefabs.Child(landscapeSlot.gameObject, "Mobile Menu Button");
        button.AddComponent<RectTransform>();
        button.AddComponent<Image>();
        button.AddComponent<Button>();
        // Blank sprites: no art, only their names tell the icons apart.
        button.AddComponent<MobileMenuButton>()
            .Set("imagePlay", new Sprite { name = "Play" })
            .Set("imagePause", new Sprite { name = "Pause" })
            .Set("imageBack", new Sprite { name = "Back" });
        // The call is bound by method name, so renaming CancelPressed on MenuManager would break
        // it without a compile error.
        var call = button.AddComponent<PersistentCall>();
        call.method = "CancelPressed";
        call.target = menuManager;
        var reparenter = button.AddComponent<OrientationReparenter>();
        reparenter.LandscapeParent = landscapeSlot;
        reparenter.PortraitParent = portraitSlot;
    }

    static RuntimeLevelEditorConfig BuildEditorConfig()
    {
        var config = ScriptableObject.CreateInstance<RuntimeLevelEditorConfig>();
        config.Set("templateLevel", EditorTemplateLevel);
        config.Set("placeableBlockIds", Prefabs.PlaceableBlockIds);
        // Centred on the origin, the bounds reach 16 units either way along x and z and 8 along y.
        config.Set("levelEditorBounds", new Bounds { center = Vector3.zero, size = new Vector3(32, 16, 32) });
        // An empty array rather than null: no timeline is locked.
        config.Set("lockedTimelineIds", new int[0]);
        config.Set("musicDataContainer", Resources.Load<MusicDataContainer>("Data/MusicData"));
        // Each grid prefab is named after the config field it fills.
        foreach (var grid in new[] { "gridPrefab", "placingGridPrefab", "removingGridPrefab", "selectingGridPrefab" })
        {
            config.Set(grid, Engine.NewPrefab(grid));
        }
        return config;
    }
}
