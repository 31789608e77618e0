/*
 * Spawns and removes player characters, each keyed by its Rewired player id, and switches all
 * players between gameplay and menu control maps. Players join or leave on drop-in button presses,
 * controller button presses and Twitch chat commands. Awake builds the dictionaries and reads the
 * Rewired player list. OnEnable subscribes to controller, game-state, beat-precision, Twitch and
 * level-loading events, and OnDisable removes those subscriptions. Update ignores all input from
 * the start of level loading until the level is assembled. Every add or remove reruns
 * SetupPlayers, and RemovePlayer never removes the last remaining player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using System.Linq;
using Sirenix.OdinInspector;
using Vectronom.API;

public class PlayerManager : Singleton<PlayerManager> {
    [SerializeField]
    string dropInActionName = "Drop In/Out";

    [SerializeField]
    private PlayerBehavior playerPrefab;

    [SerializeField]
    bool autoAssignJoysticks = true;

    [SerializeField]
    int autoAssignOffset = 0;
    int assignedToPlayer = -1;

    /// <summary>
    /// Maps a Rewired player id to that player's spawned character; a Rewired player with no entry
    /// has not joined.
    /// </summary>
    Dictionary<int, PlayerBehavior> playerDict;
    IList<Rewired.Player> rePlayers;

	/// <summary>
	/// Maps a Twitch username to the Rewired player id its character was given; HasJoined checks
	/// only this map.
	/// </summary>
	Dictionary<string, int> twitchPlayerIdDict;
    /// <summary>
    /// Maps a Twitch username to its TwitchController, whose IdleTimer Update compares with
    /// idleTimeUntilKick.
    /// </summary>
    Dictionary<string, TwitchController> twitchControllerDict;
    /// <summary>
    /// Once a Twitch user's IdleTimer reaches this value, Update sends a Leave for that user and
    /// raises OnKickAfterIdle.
    /// </summary>
    [SerializeField, Range(3, 60)] float idleTimeUntilKick = 15;
    /// <summary>
    /// Reused as the output list for GetElementMapsWithAction, so each keyboard query refills the
    /// same list.
    /// </summary>
    List<ActionElementMap> cachedActionElementMap = new List<ActionElementMap>();

    public static event Action<string, CustomController> OnCustomControllerAdded;
    public static event Action<string> OnKickAfterIdle;
    public static event Action<PlayerBehavior> OnPlayerRemoved;
    public static event Action<PlayerBehavior> OnPlayerAdded;
    /// <summary>
    /// Receives the average BeatPrecisionMeter over all joined players, not the value of the one
    /// that changed.
    /// </summary>
    public Action<float> OnAllPlayersBeatPrecisionChange;

    /// <summary>
    /// Cleared when level loading starts and set again when the level is assembled; while false,
    /// Update returns at once.
    /// </summary>
    bool acceptPlayerInput = true;

#region Parameters
	/// <summary>
	/// Returns the first entry in the dictionary's enumeration order, which is not necessarily the
	/// lowest player id.
	/// </summary>
	public PlayerBehavior MainPlayer
	{
		get
		{
			if(PlayerCount <= 0)
				return null;
			return playerDict.FirstOrDefault().Value;
		}
	}

    public int PlayerCount{
        get => playerDict == null ? 0 : playerDict.Count;
    }

    public bool GetAnyButtonDown{
        get{
            foreach(var player in rePlayers){
                if(player.GetAnyButtonDown()){
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Reads the saved setting on every access; only a stored 1 counts as on, and a missing key
    /// reads as 0.
    /// </summary>
    public bool FreeTempoModeIsOn{
        get => PlayerPrefs.GetInt("GameplayFreeTempoMode", 0) == 1;
    }
#endregion

#region Setup
    /// <summary>
    /// Awake runs before OnEnable, so the dictionaries and the Rewired player list exist before any
    /// event handler can fire.
    /// </summary>
    private void Awake() {
		twitchControllerDict = new Dictionary<string, TwitchController>();
        playerDict = new Dictionary<int, PlayerBehavior>();
		twitchPlayerIdDict = new Dictionary<string, int>();
        rePlayers = ReInput.players.GetPlayers();

        if (playerPrefab == null) {
            Debug.LogErrorFormat("playerPrefab has not been assigned.");
            // Disabling the component stops Update, so no player can drop in without a prefab.
            enabled = false;
        }

        var commandLineArgs = Environment.GetCommandLineArgs();
        foreach(var arg in commandLineArgs)
        {
            // string.Compare against the exact literal, so only an argument spelled exactly
            // "-noaxes" turns joystick axes off.
            if(string.Compare(arg, "-noaxes") == 0)
            {
                SetAxisInput(false);
            }
        }
    }

    private void OnEnable() {
        // Each handler is removed before it is added, so running OnEnable again never subscribes
        // the same handler twice.
        ReInput.ControllerConnectedEvent -= ReInput_ControllerConnectedEvent;
        ReInput.ControllerConnectedEvent += ReInput_ControllerConnectedEvent;
        ReInput.ControllerPreDisconnectEvent -= ReInput_ControllerPreDisconnectEvent;
        ReInput.ControllerPreDisconnectEvent += ReInput_ControllerPreDisconnectEvent;
        ReInput.ControllerDisconnectedEvent -= ReInput_ControllerDisconnectedEvent;
        ReInput.ControllerDisconnectedEvent += ReInput_ControllerDisconnectedEvent;

        GameManager.OnGameStateChange -= GameManager_OnGameStateChange;
        GameManager.OnGameStateChange += GameManager_OnGameStateChange;

        PlayerBehavior.OnBeatPrecisionMeterChange -= PlayerBehavior_OnBeatPrecisionMeterChange;
        PlayerBehavior.OnBeatPrecisionMeterChange += PlayerBehavior_OnBeatPrecisionMeterChange;

        TwitchClient.OnTwitchCommand -= OnTwitchCommandReceived;
        TwitchClient.OnTwitchCommand += OnTwitchCommandReceived;

        GameManager.OnLevelLoadingStarted -= HandleOnLevelLoading;
        GameManager.OnLevelLoadingStarted += HandleOnLevelLoading;

        LevelObjectHandler.OnLevelAssembled -= LevelObjectHandler_OnLevelAssembled;
        LevelObjectHandler.OnLevelAssembled += LevelObjectHandler_OnLevelAssembled;
    }

    private void OnDisable(){
        ReInput.ControllerConnectedEvent -= ReInput_ControllerConnectedEvent;
        ReInput.ControllerPreDisconnectEvent -= ReInput_ControllerPreDisconnectEvent;
        ReInput.ControllerDisconnectedEvent -= ReInput_ControllerDisconnectedEvent;

        GameManager.OnGameStateChange -= GameManager_OnGameStateChange;

        PlayerBehavior.OnBeatPrecisionMeterChange -= PlayerBehavior_OnBeatPrecisionMeterChange;

        TwitchClient.OnTwitchCommand -= OnTwitchCommandReceived;

        GameManager.OnLevelLoadingStarted -= HandleOnLevelLoading;

        LevelObjectHandler.OnLevelAssembled -= LevelObjectHandler_OnLevelAssembled;
    }
#endregion

#region Update
    /// <summary>
    /// Tempo keys are read even outside play; everything after the IsPlaying check runs only while
    /// a level is being played.
    /// </summary>
    void Update() {
        if(!acceptPlayerInput){
            return;
        }

        if(FreeTempoModeIsOn){
            foreach(var player in rePlayers){
                // The long-press check comes first in the chain, so a frame that reports a long
                // press resets the tempo instead of stepping it faster or slower.
                if(player.GetButtonLongPressDown("Change Tempo") || player.GetNegativeButtonLongPressDown("Change Tempo")){
                    AudioManager.Instance.ResetTempo();
                }else if(player.GetButtonDown("Change Tempo")){
                    APIManager.Instance.Backend?.GetAchievement("CHANGE_BPM");
                    AudioManager.Instance.Faster();
                }else if(player.GetNegativeButtonDown("Change Tempo")){
                    APIManager.Instance.Backend?.GetAchievement("CHANGE_BPM");
                    AudioManager.Instance.Slower();
                }
            }
        }

		if(!GameManager.instance.IsPlaying())
			return;

        // A button on any custom controller (Twitch controllers included) drops in the first
        // Rewired player that owns it, unless that player has already joined.
        foreach(var controller in ReInput.controllers.CustomControllers){
            if(controller.GetAnyButtonDown()){
                foreach(var player in rePlayers){
                    if(player.controllers.CustomControllers.Contains(controller)){
                        if(playerDict.ContainsKey(player.id)){
                            break;
                        }else{
                            DropIn(player.id);
                            break;
                        }
                    }
                }
            }
        }

        // At most one player joins per frame because each DropIn breaks the loop. A short press by
        // a joined player drops them out, but with only one player left Update returns here and
        // skips the idle kick and the debug key for that frame.
        foreach(var player in rePlayers){
            if(player.GetButtonShortPressDown(dropInActionName)){
                if(!playerDict.ContainsKey(player.id))
                {                    
                    DropIn(player.id);
                    break;
                }else
                {
                    if(playerDict.Count <= 1)
                        return;
                    if(playerDict.ContainsKey(player.id))
                        DropOut(player.id);
                }
            }else if(player.controllers.joystickCount > 0 && player.GetAnyButtonDown()){
                if(!playerDict.ContainsKey(player.id))
                {
                    DropIn(player.id);
                    break;
                }
            }
        }

        // ToList copies the entries, because the Leave handler removes from twitchControllerDict
        // while this loop runs.
        foreach(var controller in twitchControllerDict.ToList()){
            if(controller.Value.IdleTimer >= idleTimeUntilKick){
                // The username is passed as both the command parameters and the sender, which the
                // Leave branch reads as the user to remove.
                OnTwitchCommandReceived(TwitchClient.TwitchCommand.Leave, controller.Value.Username, controller.Value.Username);
                OnKickAfterIdle?.Invoke(controller.Value.Username);
            }
        }

        if(GameManager.DEBUG_KEYS && Input.GetKeyDown(KeyCode.T)){
            foreach(var kvp in playerDict){
                var player = kvp.Value;
                player.AutoFire = !player.AutoFire;
            }
        }
    }

    /// <summary>
    /// After a join, every Rewired player, not only the new one, has menu maps (1) turned off and
    /// gameplay maps (2) turned on.
    /// </summary>
    void DropIn(int id){
        AddPlayer(id);
        SetPlayerMenuControls(false);
        SetPlayerGameplayControls(true);
    }

    void DropOut(int id){
        RemovePlayer(id);
    }

    /// <summary>
    /// Gives each character its dictionary key as its player id; it is rerun after every add or
    /// remove so characters stay matched to their ids.
    /// </summary>
    private void SetupPlayers() {
        foreach (var entry in playerDict) {
            entry.Value.Setup(entry.Key);
        }
    }
#endregion

#region Switch
    IEnumerator Switch_CheckIfNoJoysticksConnected(){
        yield return null;
    }

    void Switch_OpenApplet(){
    }
#endregion

#region Assignments
    /// <summary>
    /// Returns the first Rewired player, in list order, without a spawned character, or null once
    /// every player has joined.
    /// </summary>
    Player GetUnassignedPlayer(){
        foreach(var player in rePlayers){
            if(!playerDict.ContainsKey(player.id)){
                return player;
            }
        }
        return null;
    }

    /// <summary>
    /// Keyboard check: looks up the keyboard elements bound to "Move Horizontal" and then "Move
    /// Lateral" and returns true at the first one pressed this frame. The second lookup overwrites
    /// the shared buffer.
    /// </summary>
    bool GetAnyInputDirectionOnKeyboard(Player player, Controller controller) {
        player.controllers.maps.GetElementMapsWithAction(Rewired.ControllerType.Keyboard, "Move Horizontal", true, cachedActionElementMap);
        foreach(var map in cachedActionElementMap){
            if(controller.GetButtonDown(map.elementIdentifierId)){
                return true;
            }
        }
        player.controllers.maps.GetElementMapsWithAction(Rewired.ControllerType.Keyboard, "Move Lateral", true, cachedActionElementMap);
        foreach(var map in cachedActionElementMap){
            if(controller.GetButtonDown(map.elementIdentifierId)){
                return true;
            }
        }
        return false;
    }

    public void SetPlayerGameplayControls(bool enabled){
        SetAllPlayerControlMaps(enabled, 2);
    }

    public void SetPlayerMenuControls(bool enabled){
        SetAllPlayerControlMaps(enabled, 1);
    }

    /// <summary>
    /// Applies to every Rewired player, whether or not they have joined.
    /// </summary>
    void SetAllPlayerControlMaps(bool enabled, int mapId){
        foreach(var player in rePlayers){
            player.controllers.maps.SetMapsEnabled(enabled, mapId);
        }
    }

    [Button]
    public void ReassignController(int playerId) {
        // AssignController is the callback the prompt uses, and menu maps are turned on for all
        // players.
        ControllerAssignmentPrompt.Show(playerId, AssignController);
        SetPlayerMenuControls(true);
    }

    /// <summary>
    /// A controller named "Keyboard" goes to AssignKeyboard with the layout, and
    /// clearAllControllers is not forwarded there. Any other controller is added with removal from
    /// its previous owner, so one controller never belongs to two players. Unknown player ids do
    /// nothing.
    /// </summary>
    public void AssignController(int playerId, Rewired.Controller controller, int inputLayoutId = -1, bool clearAllControllers = false) {
        foreach (var p in rePlayers) {
            if (p.id == playerId) {
                if(controller.name == "Keyboard"){
                    AssignKeyboard(playerId, inputLayoutId);
                    return;
                }
                if(clearAllControllers){
                    var keyboard = p.controllers.hasKeyboard;
                    p.controllers.ClearAllControllers();
                    // ClearAllControllers also drops the keyboard, so the earlier hasKeyboard
                    // value is put back.
                    p.controllers.hasKeyboard = keyboard;
                }
                p.controllers.hasMouse = false; // disable the mouse; not sure if users would want this or not
                p.controllers.AddController(controller, true);
                Debug.LogFormat("Assigned controller {0} to player {1}", controller.name, p.id);
            }
        }
    }

    /// <summary>
    /// A negative inputLayoutId leaves the keyboard gameplay layouts as they were; only the mouse
    /// is turned off when clearOtherControllers is set.
    /// </summary>
    public void AssignKeyboard(int playerId, int inputLayoutId = -1, bool clearOtherControllers = false){
        foreach (var p in rePlayers) {
            if (p.id == playerId) {
                if(clearOtherControllers){
                    p.controllers.ClearAllControllers();
                    p.controllers.hasMouse = false; // disable the mouse; not sure if users would want this or not
                }
                p.controllers.hasKeyboard = true;

                if(inputLayoutId >= 0){
                    // Each pass sets layout i's maps, so of layouts 0 to 2 only the chosen one
                    // stays enabled.
                    for(int i = 0; i < 3; ++i){
                        p.controllers.maps.SetMapsEnabled(inputLayoutId == i, ControllerType.Keyboard, 2, i);
                    }
                }

                Debug.LogFormat("Assigned Keyboard with layout {0} to Player {1}", inputLayoutId, p.id);
            }
        }
    }
#endregion

#region Accessors
    /// <summary>
    /// Returns a new array, so callers cannot change playerDict through it; its order follows
    /// dictionary enumeration.
    /// </summary>
    public PlayerBehavior[] GetAllPlayers(){
        var players = new PlayerBehavior[playerDict.Count];
        playerDict.Values.CopyTo(players, 0);
        return players;
    }

    /// <summary>
    /// Returns null when no character has that id.
    /// </summary>
    public PlayerBehavior GetPlayerById(int id){
        PlayerBehavior player = null;
        playerDict.TryGetValue(id, out player);
        return player;
    }
#endregion

#region Add/Remove Players
    public void ToggleMultiplayer() {
        if(PlayerCount < 2){
            // Adds id 1, or id 0 when the one player left has id 1.
            AddPlayer(playerDict.ContainsKey(1) ? 0 : 1);
            return;
        }
        // Each pass removes the highest id; RemovePlayer stops at one player, so this loop ends
        // with exactly one left.
        while(PlayerCount > 1){
            RemovePlayer();
		}
    }

    /// <summary>
    /// A newcomer spawns at the main player's last respawn position, or one unit above the level's
    /// anchor point when nobody is in play yet.
    /// </summary>
    GameObject AddPlayer(int id){
        if(MainPlayer != null){
            return AddPlayer(id, this.MainPlayer.LastRespawnPosition);
        }else{
            return AddPlayer(id, LevelDataHandler.CurrentLevelData.anchorPoint + Vector3.up);
        }
    }

    [Button]
    public void SetAxisInput(bool state)
    {
        foreach(var player in rePlayers){
            player.controllers.maps.GetInputBehavior(0).joystickAxisSensitivity = state ? 1 : 0;
        }
    }

    /// <summary>
    /// The id must not already be a key: Dictionary.Add throws on a duplicate.
    /// </summary>
    public GameObject AddPlayer(int id, Vector3 position) {
        if (playerPrefab == null) {
            Debug.LogError("Missing playerPrefab reference!");
            return null;
        }

        var instance = Instantiate(playerPrefab, position, Quaternion.identity);
        playerDict.Add(id, instance);
        SetupPlayers();

        // Both checks run on every add, so the achievement requests repeat for each join at or
        // past two and four players.
        if(playerDict.Count >= 2)
        {
            //activate achievement for multiplayer inside the level
            APIManager.Instance.Backend?.GetAchievement("MULTIPLAYER_2");
        }
        if(playerDict.Count >= 4)
        {
            //activate achievement for multiplayer inside the level
            APIManager.Instance.Backend?.GetAchievement("MULTIPLAYER_4");
        }

        OnPlayerAdded?.Invoke(instance);

        return instance.gameObject;
    }

    /// <summary>
    /// Matches by PlayerId and returns null when no Rewired player has that id.
    /// </summary>
    public Player GetRePlayer(PlayerBehavior playerRef){
        foreach(var player in rePlayers){
            if(player.id == playerRef.PlayerId){
                return player;
            }
        }
        return null;
    }

    /// <summary>
    /// The first Rewired player in list order that pressed the action wins; playerId is -1 when
    /// none did.
    /// </summary>
    public bool GetButtonDownAllPlayers(string actionName, out int playerId){
        foreach(var player in rePlayers){
            if(player.GetButtonDown(actionName)){
                playerId = player.id;
                return true;
            }
        }

        playerId = -1;
        return false;
    }

    /// <summary>
    /// Needs at least one player, because Max throws on an empty key set.
    /// </summary>
    public void RemovePlayer(){
        // Removes the highest id, which is Count-1 when ids run 0..n-1 with no gaps.
        RemovePlayer(playerDict.Keys.Max());
    }

    //remove all players except from player one
    public void RemoveAllPlayersButPlayerOne(){
        //get all player keys
        var playerIds = new int[playerDict.Count];
        // Keys are copied first because RemovePlayer changes playerDict; the player kept is
        // whichever key enumerates first, which need not be id 0.
        playerDict.Keys.CopyTo(playerIds, 0);

        //remove all player keys starting with index 1
        for(int i = 1; i < playerIds.Length; ++i)
        {
            RemovePlayer(playerIds[i]);
        }
    }

    /// <summary>
    /// Does nothing with one or no players, or for an unknown id. Particles for the dyingSpike
    /// state burst at the player's position, OnPlayerRemoved fires, then the object is destroyed
    /// and the ids are reassigned.
    /// </summary>
    public void RemovePlayer(int playerId) {
        if (PlayerCount <= 1)
            return;
        
        if(playerDict.ContainsKey(playerId)){
            var playerObj = playerDict[playerId].gameObject;

            var spawnOnDeath = playerObj.GetComponent<PlayerParticleBehaviour>();

            if(spawnOnDeath != null){
                foreach(var particleBehaviour in spawnOnDeath.ParticleBehaviours){
                    if(particleBehaviour.hasToState && particleBehaviour.toState == PlayerBehavior.PlayerState.dyingSpike){
                        var particles = new ParticleSystem[particleBehaviour.particleSystems.Length];
                        for(int i = 0; i < particles.Length; ++i){
                            particles[i] = Instantiate(particleBehaviour.particleSystems[i], playerObj.transform.position, Quaternion.identity);
                            particles[i].Emit(particleBehaviour.amount);
                            // The spawned particle copies are not parented to the player, so they
                            // outlive it and are destroyed after 5 seconds.
                            Destroy(particles[i].gameObject, 5f);
                        }
                    }
                }
            }

            if(OnPlayerRemoved != null){
                // Raised before Destroy and before the dictionary entry is removed, so handlers
                // still get a live player.
                OnPlayerRemoved.Invoke(playerDict[playerId]);
            }

            Destroy(playerObj);
            playerDict.Remove(playerId);
            SetupPlayers();
        }
    }

	/// <summary>
	/// Covers only players who joined through Twitch chat.
	/// </summary>
	public bool HasJoined(string username) {
		return twitchPlayerIdDict.ContainsKey(username);
	}
#endregion

#region Event Handling
    /// <summary>
    /// A new joystick goes to the first player without a joystick, starting at autoAssignOffset and
    /// wrapping: with 4 players and offset 2 the order is 2, 3, 0, 1. If all players already have
    /// one, the joystick stays unassigned.
    /// </summary>
    void ReInput_ControllerConnectedEvent(ControllerStatusChangedEventArgs obj) {
        Debug.LogFormat("Controller conntected: {0}", obj.name);
        if(obj.controllerType == Rewired.ControllerType.Joystick && autoAssignJoysticks)
        {
            for(int i = 0; i < ReInput.players.Players.Count; ++i){
                var id = (i + autoAssignOffset) % ReInput.players.Players.Count;

                var player = ReInput.players.GetPlayer(id);

                if(player.controllers.joystickCount <= 0){
                    player.controllers.AddController(obj.controller, true);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Only the first owner found is handled. Player 0 gets the keyboard back when it is losing its
    /// last joystick and has no keyboard. Any other player is dropped out, which RemovePlayer
    /// refuses if they are the last one.
    /// </summary>
    void ReInput_ControllerPreDisconnectEvent(ControllerStatusChangedEventArgs obj) {
        Debug.LogFormat("Controller will disconnect: {0} | {1}", obj.name, obj.controller);
        foreach(var player in rePlayers){
            if(player.controllers.ContainsController(obj.controller)){
                if(player.id == 0)
                {
                    if(player.controllers.joystickCount <= 1 && !player.controllers.hasKeyboard){
                        AssignKeyboard(0);
                    }
                }else{
                    DropOut(player.id);
                }
                return;
            }
        }
    }

    private void ReInput_ControllerDisconnectedEvent(ControllerStatusChangedEventArgs obj) {
        //nothing!
    }

    /// <summary>
    /// Playing turns gameplay on and menus off; editing turns both off; every other state turns
    /// menus on and gameplay off.
    /// </summary>
    void GameManager_OnGameStateChange(GameManager.GameState prevState, GameManager.GameState currentState) {
        switch (currentState) {
            case GameManager.GameState.playing:
                SetPlayerGameplayControls(true);
                SetPlayerMenuControls(false);
                break;
            case GameManager.GameState.editing:
                SetPlayerGameplayControls(false);
                SetPlayerMenuControls(false);
                break;
            default:
                SetPlayerGameplayControls(false);
                SetPlayerMenuControls(true);
                break;
        }
    }

    /// <summary>
    /// Averages over all joined players: meters of 0.5 and 1.0 give 0.75. With no players the float
    /// division yields NaN.
    /// </summary>
    void PlayerBehavior_OnBeatPrecisionMeterChange(PlayerBehavior playerRef, float value) {
        var avg = 0f;
        foreach(var kvp in playerDict){
            avg += kvp.Value.BeatPrecisionMeter;
        }

        OnAllPlayersBeatPrecisionChange?.Invoke(avg / playerDict.Count);
    }

    void OnTwitchCommandReceived(TwitchClient.TwitchCommand eventType, string parameters, string username) {
        switch (eventType) {
            case TwitchClient.TwitchCommand.Join:
                if (HasJoined(username))
                    return;
                
                // Twitch users take the first Rewired player that has not joined yet.
                var unassignedPlayer = GetUnassignedPlayer();
                if(unassignedPlayer == null){
                    Debug.LogWarningFormat("There is no unassigned player left.");
                    return;
                }

                var playerGo = AddPlayer(unassignedPlayer.id);
                var twitchController = playerGo.AddComponent<TwitchController>();
                var cController = twitchController.AssignController(username);
                // The custom controller is added without removing it from other players.
                unassignedPlayer.controllers.AddController(cController, false);

                twitchPlayerIdDict.Add(username, unassignedPlayer.id);
                twitchControllerDict.Add(username, twitchController);
                // Runs setup again now that the character carries its TwitchController and the
                // custom controller is assigned.
                SetupPlayers();
                break;
            case TwitchClient.TwitchCommand.Leave:
                if (!HasJoined(username))
                    return;
                // The username maps are cleared before RemovePlayer, which still refuses to remove
                // the last player.
                var playerId = twitchPlayerIdDict[username];
                twitchPlayerIdDict.Remove(username);
                twitchControllerDict.Remove(username);
                RemovePlayer(playerId);
                break;
		}
    }

    void HandleOnLevelLoading(string prevLevelId, string targetLevelId, Vector3 anchorPoint){
        acceptPlayerInput = false;
    }

    void LevelObjectHandler_OnLevelAssembled(string levelId){
        acceptPlayerInput = true;
    }

    void SwitchControllerListener_JoystickSelectedEvent(Joystick obj) {
        //nothing!
    }
#endregion
}
