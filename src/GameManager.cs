/*
 * Runs the game's top-level flow: it tracks a GameState, reports every change through
 * OnGameStateChange, and moves the player between levels built from LevelData out of pooled block
 * objects. Built levels are cached in loadedLevelsDict by id. LoadLevel reuses a cached level or
 * builds one over several frames, places it against the trigger and anchor point, and unloads the
 * other active levels. It holds the loading state until LevelObjectHandler raises
 * OnLevelAssembled, which then applies the stored target state. Preload and unload requests are
 * queued and drained from Update one at a time. Menu callbacks, one-shot level-finish overrides,
 * the runtime level editor and debug keys all go through these same methods.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using Sirenix.OdinInspector;
using UnityEngine.SceneManagement;
using System.Linq;

public class GameManager : Singleton<GameManager>
{
	/// <summary>
	/// The loading state lasts from the start of LoadLevelCoroutine until an OnLevelAssembled event
	/// sets CurrentState to m_targetState.
	/// </summary>
	public enum GameState
	{
		idle,
		loading,
		titlescreen,
		playing,
		paused,
		editing
	}

	public delegate void GameStateChangeDelegate(GameState prevState, GameState currentState);

	/// <summary>
	/// Raised only from the CurrentState setter, and only when the new value differs from the old
	/// one.
	/// </summary>
	public static event GameStateChangeDelegate OnGameStateChange;

	/// <summary>
	/// NewGame sets this to zero; nothing else in this class reads or changes it.
	/// </summary>
	public int AutoSplitLevelCounter;

	/// <summary>
	/// Signature for the one-shot finish overrides: the id being left, the resolved target id
	/// (which may be null or empty), and the world position of the finish trigger.
	/// </summary>
	public delegate void LevelFinishHandler(string currentId, string targetId,
		Vector3 exitTriggerPosition);

	/// <summary>
	/// The state applied when the next OnLevelAssembled event arrives. LoadLevelCoroutine writes it
	/// at its start, and so does OverrideTargetGamestate.
	/// </summary>
	private GameState m_targetState;

	private GameState m_currentState;

	public GameState CurrentState
	{
		get => m_currentState;
		private set
		{
			// Assigning the current value returns early, so no event is raised and nothing is
			// logged.
			if (value == m_currentState)
				return;

			var prevState = m_currentState;
			m_currentState = value;
			OnGameStateChange?.Invoke(prevState, m_currentState);
			Debug.LogFormat(this, "GameState: {0} -> {1}", prevState, m_currentState);
		}
	}

	[Header("Settings")]
	public bool inTitleMenuScene = false;

	[Header("SHOWCASE_BUILD settings")]
	[Range(10, 600)] public int idleTimeUntilReset = 60;

	[Range(3, 10)] public int visibleCountdownBeforeReset = 10;

	/// <summary>
	/// Grows by deltaTime while playing in a showcase build. It is set back to zero by any button
	/// press and by every player move event.
	/// </summary>
	float idleTimer = 0;

	/// <summary>
	/// Set by the first player move and cleared by ResetGame, so the idle countdown only runs after
	/// someone has moved since the last reset.
	/// </summary>
	bool canTriggerReset = false;

	FestivalResetMenu festivalResetMenuInstance;

	[Header("Data")]
	public LevelBlocks levelBlocks;

	[LevelDataDropdown]
	public string titleScreenSceneId;

	[SerializeField]
	[LevelDataDropdown]
	string newGameSceneId;

	/// <summary>
	/// Seconds left before the idle reset. For example, 60 - 52.5 gives 7.5. The value goes
	/// negative once idleTimer passes the limit.
	/// </summary>
	public float ResetCountdownTime => idleTimeUntilReset - idleTimer;

	public bool IsShowcaseBuild => false;

	/// <summary>
	/// With the connection system on, the sheet in effect (the user sheet if one is set, otherwise
	/// the campaign sheet) decides the new-game level. With it off, the serialized id decides.
	/// </summary>
	public string NewGameSceneId => useLevelConnectionSystem
		? CurrentLevelConnectionSheet.NewLevelId
		: newGameSceneId;
	string m_currentLevelId;

	/// <summary>
	/// The getter lazily fills an empty id from LevelDataHandler.CurrentLevelData. Every assignment
	/// through the setter first copies the old value into PrevLevelId, even when the new value is
	/// the same. Awake and Start both assign it, so PrevLevelId is already set after startup.
	/// </summary>
	public string CurrentLevelId
	{
		get
		{
			if (string.IsNullOrEmpty(m_currentLevelId))
				m_currentLevelId = LevelDataHandler.CurrentLevelData.id;
			return m_currentLevelId;
		}
		private set
		{
			PrevLevelId = m_currentLevelId;
			m_currentLevelId = value;
			Debug.Log("new level id: " + m_currentLevelId);
		}
	}

	public string PrevLevelId { get; private set; }

	public LevelObjectHandler levelParentPrefab;

	/// <summary>
	/// Recorded by OnLevelFinish. Together with PrevLevelId it lets GetTargetLevelIdInTZone resolve
	/// the exit taken into the transition zone.
	/// </summary>
	public int PrevLevelFinishTriggerId { get; private set; }

	/// <summary>
	/// Returns null when the current id is not cached. As a side effect, the lookup also overwrites
	/// the activeLevelObjectHandler field.
	/// </summary>
	public LevelObjectHandler ActiveLevelObjectHandler
	{
		get
		{
			if (loadedLevelsDict.TryGetValue(CurrentLevelId, out activeLevelObjectHandler))
				return activeLevelObjectHandler;
			return null;
		}
	}

	int playerId;

	/// <summary>
	/// Cache of built levels keyed by level id. The two create paths add an entry only after every
	/// object is placed. DeleteLevelCoroutine removes entries, and so does a disassemble event with
	/// returnToPool.
	/// </summary>
	Dictionary<string, LevelObjectHandler> loadedLevelsDict;

	LevelObjectHandler activeLevelObjectHandler;

	/// <summary>
	/// One-shot hook: OnLevelFinish calls it in place of normal routing, then clears it.
	/// </summary>
	public LevelFinishHandler LevelFinishOverride;

	/// <summary>
	/// One-shot hook used only when a finish trigger resolves to no target and no
	/// LevelFinishOverride is set.
	/// </summary>
	public LevelFinishHandler LevelFallbackOverride;

	/// <summary>
	/// On the next level finish, loads the title screen, shows MainMenu and then reopens the given
	/// menu from its instance, ignoring the resolved target.
	/// </summary>
	public void OnFinishReturnToMenu<T>(T menu) where T : Menu<T>
	{
		LevelFinishOverride = (currentId, targetId, exitTriggerPosition) =>
		{
			LoadLevel(currentId, titleScreenSceneId, exitTriggerPosition, GameState.titlescreen);
			MainMenu.Show();
			menu.OpenFromInstance();
		};
	}

	/// <summary>
	/// On the next level finish, loads the given LevelData in the playing state instead of the
	/// connection target.
	/// </summary>
	public void OnFinishProceedToLevel(LevelData data)
	{
		LevelFinishOverride = (currentId, targetId, exitTriggerPosition) =>
		{
			LoadLevel(currentId, data, exitTriggerPosition, GameState.playing);
		};
	}

	/// <summary>
	/// Unity's object truthiness makes this null when PlayerManager has no live main player.
	/// </summary>
	public GameObject MainPlayerRef => (!playerManager.MainPlayer) ? null : playerManager.MainPlayer.gameObject;

	public PlayerBehavior PlayerBehaviourRef => playerManager.MainPlayer;

	public int CurrentPlayerCount => playerManager.PlayerCount;

	/// <summary>
	/// Pool keyed by the index into levelBlocks.blocks. Each stack holds inactive LevelObjects
	/// parented under this manager.
	/// </summary>
	Dictionary<int, Stack<LevelObject>> poolOfLevelBlocks;

	/// <summary>
	/// Non-null only while the asynchronous pool fill runs. IsObjectPoolInitialized reads its null
	/// state, so before any fill starts the pool also counts as initialized.
	/// </summary>
	Coroutine objectPoolInitializingCoroutine;

	[SerializeField]
	int pooledObjectsPerFrame = 100;

	[SerializeField]
	float objectPoolMobileFactor = .2f;

	public bool IsObjectPoolInitialized => objectPoolInitializingCoroutine == null;

	[Header("Level Loading")]
	Coroutine levelLoadingCoroutine;

	/// <summary>
	/// Levels whose assemble or disassemble animation is in progress. Update starts no preload
	/// while this list has entries, and the assembled and disassembled events take entries out
	/// again.
	/// </summary>
	public List<LevelObjectHandler> activeLevelAssembleAnimations = new List<LevelObjectHandler>();

	/// <summary>
	/// A non-empty value means an editor open is waiting for the next assembled event.
	/// </summary>
	string openLevelEditorAfterAssemble = "";

	/// <summary>
	/// The createNewLevelData argument kept for a deferred editor open.
	/// </summary>
	bool createNewLevelData = true;

	public bool IsLoadingLevel => levelLoadingCoroutine != null;

	Coroutine createLevelCoroutine;

	Coroutine deleteLevelCoroutine;

	public bool IsCreatingLevel => createLevelCoroutine != null;

	[Header("Level Creation")]
	[SerializeField]
	int newObjectsPerFrame = 1000;

	/// <summary>
	/// Duplicates are allowed here. When dequeued, PreLoadLevel ignores empty ids and ids that are
	/// already cached.
	/// </summary>
	Queue<string> levelCreationQueue = new Queue<string>();

	/// <summary>
	/// Drained one entry at a time, whenever no delete coroutine is running.
	/// </summary>
	Queue<string> levelDeletionQueue = new Queue<string>();

	public static bool DEBUG_KEYS => false;

	[Header("Debug")]
	public bool noClip = false;

	[Header("DEBUG")]
	public KeyCode skipLevelStateKey = KeyCode.Y;

	public KeyCode resetLevelStateKey = KeyCode.R;

	public KeyCode noClipKey = KeyCode.G;

	public KeyCode levelLoadingKey = KeyCode.L;

	/// <summary>
	/// While levelLoadingKey is held, pressing an entry's key loads that entry's level.
	/// </summary>
	public LevelLoadingEntry[] levelLoadingEntries;

	PlayerManager playerManager;

	[Header("Level Connection System")]
	[SerializeField]
	private LevelConnectionSheet currentLevelConnectionSheet;

	[HideInInspector]
	public LevelConnectionSheet CurrentUserLevelConnectionSheet;

	/// <summary>
	/// Reads the user sheet first and falls back to the campaign sheet. Writes always go to the
	/// campaign field, never to the user sheet.
	/// </summary>
	public LevelConnectionSheet CurrentLevelConnectionSheet
	{
		get
		{
			if (CurrentUserLevelConnectionSheet != null)
				return CurrentUserLevelConnectionSheet;

			return currentLevelConnectionSheet;
		}
		set => currentLevelConnectionSheet = value;
	}

	public LevelConnectionSheet CampaignLevelConnectionSheet
	{
		get { return currentLevelConnectionSheet; }
		set { currentLevelConnectionSheet = value; }
	}


	[SerializeField]
	private bool useLevelConnectionSystem = true;

	public bool UseLevelConnectionSystem { get => useLevelConnectionSystem; }

	[Header("Showcase Options")]
	[SerializeField]
	private LevelConnectionSheet[] showcaseConnectionSheets;

	public LevelConnectionSheet[] ShowcaseConnectionSheets { get => showcaseConnectionSheets; }

	[Header("Level Editor")]
	[SerializeField]
	private RuntimeLevelEditorConfig levelEditorConfig;

	public RuntimeLevelEditorConfig LevelEditorConfig { get => levelEditorConfig; }

	/// <summary>
	/// Set when the editor is opened and cleared by CloseLevelEditor.
	/// </summary>
	RuntimeLevelEditor levelEditorRef;

	public RuntimeLevelEditor LevelEditorRef { get => levelEditorRef; }

	[Header("References")]
	public LevelTagStorageScriptableObject levelTagStorageScriptableObject;
	public LevelDataTagsScriptableObject levelDataTagsScriptableObject;
	public GameFlagsScriptableObject gameFlagsScriptableObject;

	/// <summary>
	/// Each handler is removed before it is added, so enabling the component more than once never
	/// subscribes it twice to these static events.
	/// </summary>
	private void OnEnable()
	{
		LevelFinishTrigger.OnLevelFinishTrigger -= OnLevelFinish;
		LevelFinishTrigger.OnLevelFinishTrigger += OnLevelFinish;
		LevelObjectHandler.OnLevelAssembled -= LevelObjectHandler_OnLevelAssembled;
		LevelObjectHandler.OnLevelAssembled += LevelObjectHandler_OnLevelAssembled;
		LevelObjectHandler.OnLevelDisassembled -= HandleLevelDisassembleEvent;
		LevelObjectHandler.OnLevelDisassembled += HandleLevelDisassembleEvent;
		PlayerBehavior.OnPlayerMove -= HandleOnPlayerMoveEvent;
		PlayerBehavior.OnPlayerMove += HandleOnPlayerMoveEvent;
	}

	/// <summary>
	/// Unsubscribes from the static events so they stop calling this instance while it is disabled.
	/// </summary>
	void OnDisable()
	{
		LevelFinishTrigger.OnLevelFinishTrigger -= OnLevelFinish;
		LevelObjectHandler.OnLevelAssembled -= LevelObjectHandler_OnLevelAssembled;
		LevelObjectHandler.OnLevelDisassembled -= HandleLevelDisassembleEvent;
		PlayerBehavior.OnPlayerMove -= HandleOnPlayerMoveEvent;
	}

	/// <summary>
	/// Order matters here: the pool is filled synchronously before CreateAllLevelsSync, because
	/// building levels takes blocks from the pool. The synchronous fill also leaves
	/// objectPoolInitializingCoroutine null, so GetObjectFromPool accepts requests.
	/// </summary>
	void Awake()
	{
		CurrentLevelId = LevelDataHandler.GetLevelDataOfCurrentScene().id;
		LevelDataHandler.LoadAllLevelData();
		Cursor.visible = false;
		loadedLevelsDict = new Dictionary<string, LevelObjectHandler>();
		playerManager = GetComponent<PlayerManager>();

		if (inTitleMenuScene)
		{
			CurrentState = GameState.titlescreen;
		}

		InitObjectPoolSync();

		if (inTitleMenuScene)
		{
			CreateAllLevelsSync();
			PreloadSingletons();
		}
	}

	/// <summary>
	/// The scene's "Level" object supplies the starting level id and is destroyed at once. Its
	/// position is not used; the level is rebuilt and placed by LoadLevel below.
	/// </summary>
	void Start()
	{
		//Get current level setup in bootstrap scene
		var bootstrapLevelObject = GameObject.Find("Level").GetComponent<LevelObjectHandler>();
		CurrentLevelId = bootstrapLevelObject.levelId;
		DestroyImmediate(bootstrapLevelObject.gameObject);

		// Falls back to Vector3.up when no object is tagged Player. Any scene player is replaced
		// by player 0 from PlayerManager at the same position.
		Vector3 playerPosition = Vector3.up;
		var playerObject = GameObject.FindGameObjectWithTag("Player");
		if (playerObject)
		{
			playerPosition = playerObject.transform.position;
			Destroy(playerObject.gameObject);
		}

		playerManager.AddPlayer(0, playerPosition);

		if (inTitleMenuScene)
		{
			Singleton<MenuManager>.Instance.PreloadAll();
			// The trigger position is one unit below the player. With an empty prevLevelId,
			// GetSceneAnchorPosition supplies the target's anchor point (or a hub portal), so that
			// anchor lands under the player.
			LoadLevel("", CurrentLevelId, playerPosition - Vector3.up, GameState.titlescreen);
		}
		else
		{
			LoadLevel("", CurrentLevelId, playerPosition - Vector3.up, GameState.playing);
		}

		if (inTitleMenuScene)
		{
			// These ids only enter the queue here. Update starts building them after the load and
			// the assembly animation have finished.
			SchedulePreloading(SaveDataHandler.saveData.lastLevelVisitedId);
			SchedulePreloading(SaveDataHandler.saveData.lastHubVisitedId);
			SchedulePreloading(CurrentLevelConnectionSheet.NewLevelId);
			SchedulePreloading(CurrentLevelConnectionSheet.TransitionZoneLevelId);
		}
	}

	void Update()
	{
		if (IsPlaying())
		{
			// Worked example with the defaults 60 and 10: from 50 seconds the reset menu is shown.
			// At 60 seconds it is hidden, the game is reset, and a new game starts on the sheet
			// currently in effect.
			if (IsShowcaseBuild && canTriggerReset)
			{
				if (Singleton<PlayerManager>.Instance.GetAnyButtonDown)
				{
					idleTimer = 0;
				}

				if (idleTimer >= idleTimeUntilReset - visibleCountdownBeforeReset)
				{
					if (!FestivalResetMenu.IsOpen)
					{
						FestivalResetMenu.Show();
					}

					if (idleTimer >= idleTimeUntilReset)
					{
						FestivalResetMenu.Hide();
						// Remembers whether the speedrun timer was showing, hides it across the
						// reset, and shows it again only if it was showing before.
						bool speedrunTimerActive =
							SingletonNoWarn<SpeedrunTimer>.Instance?.gameObject.activeSelf ?? false;
						SingletonNoWarn<SpeedrunTimer>.Instance?.gameObject.SetActive(false);
						ResetGame(false);
						NewGame(CurrentLevelConnectionSheet);
						if (speedrunTimerActive)
						{
							SingletonNoWarn<SpeedrunTimer>.Instance?.gameObject.SetActive(true);
						}
					}
				}

				idleTimer += Time.deltaTime;
			}


			if (DEBUG_KEYS || IsShowcaseBuild)
			{
				if (Input.GetKey(levelLoadingKey))
				{
					foreach (var levelLoadingEntry in levelLoadingEntries)
					{
						// The current level's entry is skipped, so pressing its key does not
						// reload the same level.
						if (Input.GetKeyDown(levelLoadingEntry.key) && levelLoadingEntry.levelId != CurrentLevelId)
						{
							LoadLevel(CurrentLevelId, levelLoadingEntry.levelId, MainPlayerRef.transform.position - Vector3.up,
								GameState.playing);
						}
					}
				}
			}

			if (DEBUG_KEYS)
			{
				if (Input.GetKeyDown(noClipKey))
				{
					noClip = !noClip;
				}

				// A keyboard press triggers one skip. Otherwise each Rewired player pressing "Skip
				// Level State" triggers a skip, so two controllers in the same frame skip twice.
				if (Input.GetKeyDown(skipLevelStateKey))
				{
					SkipLevelState();
				}
				else
				{
					foreach (Rewired.Player player in ReInput.players.AllPlayers)
					{
						if (player.GetButtonDown("Skip Level State"))
						{
							SkipLevelState();
						}
					}
				}

				if (Input.GetKeyDown(resetLevelStateKey))
				{
					RestartLevel();
				}
			}
		}

		// Preloads run one at a time and never during a load or an assemble/disassemble animation,
		// so building a level does not compete with a visible transition.
		if (levelCreationQueue.Count > 0 && createLevelCoroutine == null && levelLoadingCoroutine == null &&
		    activeLevelAssembleAnimations.Count == 0)
		{
			PreLoadLevel(levelCreationQueue.Dequeue());
		}

		// Deletion does not wait for loads or animations; it only requires that no other deletion
		// is running.
		if (levelDeletionQueue.Count > 0 && deleteLevelCoroutine == null)
		{
			UnloadLevel(levelDeletionQueue.Dequeue());
		}
	}

	/// <summary>
	/// Resolves the target and records the trigger id first. Routing then goes in this order: the
	/// finish override, the resolved target, the fallback override, and finally the title screen.
	/// Each override is cleared after its single use.
	/// </summary>
	public void OnLevelFinish(string currentId, LevelFinishTrigger triggerRef)
	{
		string targetId = GetTargetLevelId(currentId, triggerRef);
		var triggerPosition = triggerRef.transform.position;

		PrevLevelFinishTriggerId = triggerRef.Id;

		if (LevelFinishOverride != null)
		{
			LevelFinishOverride(currentId, targetId, triggerPosition);
			LevelFinishOverride = null;
		}
		else
		{
			if (string.IsNullOrEmpty(targetId))
			{
				//as fallback we return to menu
				if (LevelFallbackOverride != null)
				{
					LevelFallbackOverride(currentId, targetId, triggerPosition);
					LevelFallbackOverride = null;
				}
				else
				{
					targetId = titleScreenSceneId;
					LoadLevel(currentId, targetId, triggerPosition, GameState.titlescreen);
					MainMenu.Show();
				}
			}
			else
			{
				// Uses the default target state, playing.
				LoadLevel(currentId, targetId, triggerPosition);
			}
		}
	}

	//do something uppon completion of the animation
	private void LevelObjectHandler_OnLevelAssembled(string levelId)
	{
		if (levelId == ActiveLevelObjectHandler.levelId)
		{
			Debug.LogFormat("GameManager: Received OnLevelAssembled event.");

			LevelData data = LevelDataHandler.GetLevelData(levelId);
			if (data == null)
			{
				// Only logs; connected-level preloading still goes ahead.
				Debug.LogErrorFormat("No LevelData found for {0}", levelId);
			}

			var ids = CurrentLevelConnectionSheet.GetAllConnectedLevelIds(levelId);
			if (ids != null)
			{
				foreach (var id in ids)
				{
					SchedulePreloading(id);
				}
			}
		}

		LevelObjectHandler handler = null;

		if (loadedLevelsDict.TryGetValue(levelId, out handler))
			if (activeLevelAssembleAnimations.Contains(handler))
				activeLevelAssembleAnimations.Remove(handler);


		if (!string.IsNullOrEmpty(openLevelEditorAfterAssemble))
		{
			OpenLevelEditorInternal(openLevelEditorAfterAssemble, createNewLevelData);
		}

		CurrentState = m_targetState;
	}

	/// <summary>
	/// With returnToPool, the cached level is destroyed and dropped from the cache, so the next
	/// visit must build it again. Without it, the level stays cached and is only taken out of the
	/// animation list.
	/// </summary>
	private void HandleLevelDisassembleEvent(string levelId, bool returnToPool)
	{
		if (returnToPool && loadedLevelsDict.ContainsKey(levelId))
		{
			Destroy(loadedLevelsDict[levelId].gameObject);
			loadedLevelsDict.Remove(levelId);
		}

		LevelObjectHandler handler = null;

		if (loadedLevelsDict.TryGetValue(levelId, out handler))
			if (activeLevelAssembleAnimations.Contains(handler))
				activeLevelAssembleAnimations.Remove(handler);
	}

	/// <summary>
	/// Any player move, on any beat timing, arms the idle reset and restarts its timer.
	/// </summary>
	private void HandleOnPlayerMoveEvent(PlayerBehavior playerRef, float beatPrecision,
		float normalizedBeatTiming)
	{
		canTriggerReset = true;
		idleTimer = 0;
	}

	/// <summary>
	/// While this coroutine runs, IsObjectPoolInitialized is false, GetObjectFromPool returns null,
	/// and CreateLevelFromLevelDataCoroutine waits.
	/// </summary>
	void InitObjectPoolAsync()
	{
		objectPoolInitializingCoroutine = StartCoroutine(InitObjectPoolCoroutine());
	}

	/// <summary>
	/// Creates every type's initialPoolAmount instances within one frame. For example, three types
	/// with 200 each means 600 instantiations before this returns.
	/// </summary>
	void InitObjectPoolSync()
	{
		poolOfLevelBlocks = new Dictionary<int, Stack<LevelObject>>();
		for (int type = 0; type < levelBlocks.blocks.Count; type++)
		{
			poolOfLevelBlocks.Add(type, new Stack<LevelObject>());
			for (int amount = 0; amount < levelBlocks.blocks[type].initialPoolAmount; amount++)
			{
				AddObjectToPool(type);
			}
		}

		objectPoolInitializingCoroutine = null;
	}

	/// <summary>
	/// The counter runs across all types and forces a yield after every pooledObjectsPerFrame
	/// objects, plus one yield after each type. For example, a type with 250 objects at 100 per
	/// frame yields after objects 100 and 200, and again when that type is done.
	/// </summary>
	IEnumerator InitObjectPoolCoroutine()
	{
		poolOfLevelBlocks = new Dictionary<int, Stack<LevelObject>>();
		int currentObjectCount = 0;

		for (int type = 0; type < levelBlocks.blocks.Count; type++)
		{
			poolOfLevelBlocks.Add(type, new Stack<LevelObject>());

			for (int amount = 0; amount < levelBlocks.blocks[type].initialPoolAmount; amount++)
			{
				AddObjectToPool(type);

				if (++currentObjectCount % pooledObjectsPerFrame == 0)
				{
					yield return null;
				}
			}

			yield return null;
		}

		objectPoolInitializingCoroutine = null;
	}

	/// <summary>
	/// Deactivates the object, moves it back under the manager and pushes it onto its type's stack.
	/// Its Type must be one of the pool's keys.
	/// </summary>
	public void ReturnToPool(LevelObject levelObject)
	{
		levelObject.SetActiveInScene(false);
		levelObject.transform.SetParent(transform);
		poolOfLevelBlocks[levelObject.Type].Push(levelObject);
	}


	/// <summary>
	/// Returns null while the asynchronous fill is running. An empty stack grows by one instance on
	/// demand, so the pool only ever grows. The returned object is still inactive and parented
	/// under the manager, so callers reparent it.
	/// </summary>
	public GameObject GetObjectFromPool(int type)
	{
		if (!IsObjectPoolInitialized)
		{
			Debug.LogErrorFormat("Object pool has not been initialized yet");
			return null;
		}

		if (poolOfLevelBlocks[type].Count <= 0)
		{
			AddObjectToPool(type);
		}

		return poolOfLevelBlocks[type].Pop().gameObject;
	}

	/// <summary>
	/// The block prefab must carry a LevelObject. The new instance is already on the stack when it
	/// is returned, and the callers in this class ignore the return value.
	/// </summary>
	GameObject AddObjectToPool(int type)
	{
		GameObject newObject = Instantiate(levelBlocks.blocks[type].prefab, transform);
		LevelObject levelObject = newObject.GetComponent<LevelObject>();
		levelObject.SetActiveInScene(false);
		poolOfLevelBlocks[type].Push(levelObject);
		return newObject;
	}

	/// <summary>
	/// No duplicate check is done here; PreLoadLevel filters repeats when the queue is drained.
	/// </summary>
	public void SchedulePreloading(string levelId)
	{
		levelCreationQueue.Enqueue(levelId);
	}

	public void ScheduleDeletion(string levelId)
	{
		levelDeletionQueue.Enqueue(levelId);
	}


	//["Menu" callbacks]
	public void ContinueGame(string targetSceneId)
	{
		ResetOverrides();
		if (!string.IsNullOrEmpty(targetSceneId))
		{
			Debug.LogFormat("Continueing from level \"{0}\"",
				LevelDataHandler.GetLevelData(targetSceneId).name);

			if (ActiveLevelObjectHandler?.levelData.id == targetSceneId)
				ActiveLevelObjectHandler.ResetInitialState();
			else
				LoadLevel("", targetSceneId, MainPlayerRef.transform.position - Vector3.up,
					GameState.playing);

			// StartCoroutine runs the load until its first yield, so CurrentState is already
			// loading at this point. This line sets it to playing before the assembled event
			// arrives.
			CurrentState = GameState.playing;
		}
	}

	/// <summary>
	/// A custom sheet clears the overrides and becomes the user sheet. Passing null clears the user
	/// sheet, so NewGameSceneId then resolves through the campaign sheet. The showcase reset passes
	/// the current sheet, which is non-null.
	/// </summary>
	public void NewGame(LevelConnectionSheet customSheet = null)
	{
		if (customSheet != null)
			ResetOverrides();
		CurrentUserLevelConnectionSheet = customSheet;

		string levelId = customSheet == null ? NewGameSceneId : customSheet.NewLevelId;
		if (ActiveLevelObjectHandler?.levelData.id == levelId)
			ActiveLevelObjectHandler.ResetInitialState();
		else
			LoadLevel("", levelId, MainPlayerRef.transform.position - Vector3.up,
				GameState.playing);

		AutoSplitLevelCounter = 0;
		CurrentState = GameState.playing;
	}

	public void PauseGame()
	{
		if (FestivalResetMenu.IsOpen)
		{
			FestivalResetMenu.Hide();
		}

		// A time scale of 0 stops deltaTime-driven updates until ResumeGame sets it back to 1.
		Time.timeScale = 0;
		CurrentState = GameState.paused;
	}

	/// <summary>
	/// Resumes first so the time scale is 1 again. A level of type other is left by loading
	/// PrevLevelId. Any other type is reset in place and its LevelStats are cleared.
	/// </summary>
	public void RestartLevel()
	{
		ResumeGame();
		Singleton<AudioManager>.Instance.RestartLoopScheduled(0, 1);
		if (ActiveLevelObjectHandler.levelData.type == LevelData.LevelType.other)
		{
			LoadLevel("", PrevLevelId, Singleton<PlayerManager>.Instance.MainPlayer.transform.position - Vector3.up,
				GameState.playing);
		}
		else
		{
			ActiveLevelObjectHandler.ResetInitialState();
			Singleton<LevelStats>.Instance.Reset();
		}
	}

	public void ResumeGame()
	{
		Time.timeScale = 1;
		CurrentState = GameState.playing;
	}

	Coroutine resumeCoroutine;

	/// <summary>
	/// Stops any pending resume, so repeated calls lead to a single ResumeGame one frame after the
	/// last call.
	/// </summary>
	public void ResumeGameNextFrame()
	{
		if (resumeCoroutine != null)
			StopCoroutine(resumeCoroutine);
		resumeCoroutine = StartCoroutine(ResumeNextFrame());
	}

	IEnumerator ResumeNextFrame()
	{
		yield return null;
		ResumeGame();
		resumeCoroutine = null;
	}

	/// <summary>
	/// Clears both one-shot finish hooks and the user sheet, so routing falls back to the campaign
	/// sheet.
	/// </summary>
	public void ResetOverrides()
	{
		LevelFinishOverride = null;
		LevelFallbackOverride = null;
		CurrentUserLevelConnectionSheet = null;
	}

	/// <summary>
	/// If the level is not cached yet, or a level load is still running, opening is deferred until
	/// it assembles.
	/// </summary>
	public void OpenLevelEditor(string levelId = "", bool createNewLevelData = true)
	{
		LevelObjectHandler handler = null;

		// The editor opens at once only when no load is running and the level is already cached.
		if (!IsLoadingLevel && loadedLevelsDict.TryGetValue(levelId, out handler))
		{
			OpenLevelEditorInternal(levelId, createNewLevelData);
		}
		else
		{
			openLevelEditorAfterAssemble = levelId;
			this.createNewLevelData = createNewLevelData;
		}
	}

	/// <summary>
	/// An empty id targets the active level. An existing RuntimeLevelEditor component is enabled
	/// again; otherwise one is added. The pending request is cleared at the end.
	/// </summary>
	void OpenLevelEditorInternal(string levelId = "", bool createNewLevelData = true)
	{
		if (string.IsNullOrEmpty(levelId))
		{
			levelEditorRef = ActiveLevelObjectHandler.GetComponent<RuntimeLevelEditor>();
		}
		else
		{
			LevelObjectHandler handler = null;

			if (loadedLevelsDict.TryGetValue(levelId, out handler))
			{
				levelEditorRef = handler.GetComponent<RuntimeLevelEditor>();
			}
		}

		//In case this object doesnt have an editor already, create it
		if (levelEditorRef == null)
		{
			if (string.IsNullOrEmpty(levelId))
			{
				levelEditorRef = ActiveLevelObjectHandler.gameObject.AddComponent<RuntimeLevelEditor>();
			}
			else
			{
				LevelObjectHandler handler = null;

				if (loadedLevelsDict.TryGetValue(levelId, out handler))
				{
					levelEditorRef = handler.gameObject.AddComponent<RuntimeLevelEditor>();
				}
			}
		}
		else
		{
			levelEditorRef.enabled = true;
		}

		// The editor is always bound to player 0 and the main player.
		levelEditorRef.PlayerId = 0;
		levelEditorRef.Init(Singleton<PlayerManager>.Instance.MainPlayer, levelEditorConfig, createNewLevelData);
		openLevelEditorAfterAssemble = "";
	}

	/// <summary>
	/// Hides the editor UI and returns to playing. The editor component is fetched from the active
	/// level, not from levelEditorRef, and CleanUp runs before the component is destroyed.
	/// </summary>
	public void CloseLevelEditor()
	{
		LevelEditorUI.Hide();
		CurrentState = GameState.playing;

		RuntimeLevelEditor levelEditor = ActiveLevelObjectHandler.gameObject.GetComponent<RuntimeLevelEditor>();
		levelEditor.CleanUp();
		Destroy(levelEditor);
		levelEditorRef = null;
	}

	//level design restart, go to edit mode
	public void LevelEditorPlayLevel()
	{
		CurrentState = GameState.playing;
		LevelFinishOverride = (a, b, c) => { LevelEditorBackToEditMode(); };
	}

	/// <summary>
	/// Calls the editor's OnEnable directly to reactivate it, then puts the player one unit above
	/// the active level's anchor point.
	/// </summary>
	public void LevelEditorBackToEditMode()
	{
		LevelEditorRef.OnEnable();
		CurrentState = GameState.editing;
		Singleton<PlayerManager>.Instance.MainPlayer.MovePlayerToPosition(
			ActiveLevelObjectHandler.levelData.anchorPoint + Vector3.up, false, false);
	}

	/// <summary>
	/// Does nothing beyond hiding the reset menu when no hub has been visited. Otherwise it loads
	/// the last hub and resumes, which restores the time scale and the playing state.
	/// </summary>
	public void ExitLevel()
	{
		FestivalResetMenu.Hide();
		string lastHubVisited = SaveDataHandler.saveData.lastHubVisitedId;
		if (!string.IsNullOrEmpty(lastHubVisited))
		{
			LoadLevel(CurrentLevelId, lastHubVisited, MainPlayerRef.transform.position - Vector3.up,
				GameState.playing);
			ResumeGame();
		}
	}

	public void QuitToMainMenu()
	{
		FestivalResetMenu.Hide();

		// Restores normal time in case this is called while paused, where PauseGame set the time
		// scale to 0.
		Time.timeScale = 1;
		Singleton<AudioManager>.Instance.Play();

		ResetOverrides();

		LoadLevel(CurrentLevelId, titleScreenSceneId, MainPlayerRef.transform.position + Vector3.down,
			GameState.titlescreen);
	}

	public static event Action OnGameReset;

	/// <summary>
	/// Trims the game to player one, disarms the idle reset, optionally clears the overrides, and
	/// then notifies OnGameReset listeners. The showcase reset passes false, leaving the following
	/// NewGame to clear the overrides.
	/// </summary>
	public void ResetGame(bool resetOverrides = true)
	{
		Debug.Log("resetting game...");
		Singleton<PlayerManager>.Instance.RemoveAllPlayersButPlayerOne();
		canTriggerReset = false;

		if (resetOverrides)
			ResetOverrides();

		OnGameReset?.Invoke();
	}

	public void OpenCredits()
	{
		SimpleMenu<CreditsMenu>.Show();
	}

	public void ToggleMultiplayer()
	{
		playerManager.ToggleMultiplayer();
	}

	//["Menu" callbacks]end

	public void OverrideTargetGamestate(GameState targetState)
	{
		m_targetState = targetState;
	}

	/// <summary>
	/// The world position is made local to each level by subtracting that level's position. Each
	/// active level's lookup overwrites go, so the result is the one from the last active level
	/// that the dictionary enumerates.
	/// </summary>
	public GameObject GetGameObjectAtPosition(Vector3 worldPosition, int frameOffset = 0)
	{
		GameObject go = null;
		foreach (var entry in loadedLevelsDict)
		{
			if (entry.Value.gameObject.activeSelf && entry.Value.IsActive)
				go = entry.Value.GetGameObjectAtPositionOnTimelines(worldPosition - entry.Value.transform.position,
					frameOffset, true);
		}

		return go;
	}

	public bool IsPlaying()
	{
		return CurrentState == GameState.playing;
	}

	public bool IsPaused()
	{
		return CurrentState == GameManager.GameState.paused;
	}

	public bool IsEditing()
	{
		return CurrentState == GameState.editing;
	}

	/// <summary>
	/// Builds the new-game level, the transition zone and both ends of every connection within one
	/// frame. CreateLevelSync skips empty and already-cached ids, so ids that repeat across
	/// connections are built once.
	/// </summary>
	void CreateAllLevelsSync()
	{
		if (CurrentLevelConnectionSheet == null)
			return;

		CreateLevelSync(CurrentLevelConnectionSheet.NewLevelId);
		CreateLevelSync(CurrentLevelConnectionSheet.TransitionZoneLevelId);

		foreach (var conn in CurrentLevelConnectionSheet.Connections)
		{
			CreateLevelSync(conn.FromLevelId);
			CreateLevelSync(conn.ToLevelId);
		}
	}

	/// <summary>
	/// Queue-based counterpart of CreateAllLevelsSync: the same ids are built later, one per drain
	/// step in Update.
	/// </summary>
	void ScheduleLevelLoadingAll()
	{
		if (CurrentLevelConnectionSheet == null)
			return;

		SchedulePreloading(CurrentLevelConnectionSheet.NewLevelId);
		SchedulePreloading(CurrentLevelConnectionSheet.TransitionZoneLevelId);

		foreach (var conn in CurrentLevelConnectionSheet.Connections)
		{
			SchedulePreloading(conn.FromLevelId);
			SchedulePreloading(conn.ToLevelId);
		}
	}

	/// <summary>
	/// Empty ids and ids that are already cached return at once. Everything else builds the whole
	/// level in this frame from pooled blocks.
	/// </summary>
	void CreateLevelSync(string levelId)
	{
		if (string.IsNullOrEmpty(levelId))
			return;

		if (loadedLevelsDict.ContainsKey(levelId))
			return;

		LevelData levelData = LevelDataHandler.GetLevelData(levelId);
		LevelObjectHandler levelObjectHandler = Instantiate(levelParentPrefab);
		levelObjectHandler.SetBeatBehaviour(false);
		levelObjectHandler.OnDisable();

		GameObject levelFiller = levelObjectHandler.gameObject;
		// For example, id "a" is named "Level_a_loading" while it is built and renamed "Level_a"
		// at the end.
		levelFiller.name = "Level_" + levelId + "_loading";
		levelObjectHandler.SetLevelId(levelData);

		var timelinesContainer = new GameObject("Timelines");
		timelinesContainer.transform.SetParent(levelFiller.transform);

		List<LevelData.SerializedLevelObject> levelObjects = levelData.serializedLevelObjects;

		List<GameObject> listOfNewTimelines = new List<GameObject>();

		foreach (var timeline in levelData.serializedTimelines)
		{
			// In non-hub levels, a timeline with an id above 0 that no state activates is not
			// built at all. Timeline 0 and every hub timeline are always built.
			if (levelData.type != LevelData.LevelType.hub && timeline.id > 0)
				if (!levelData.IsTimelineActiveInAnyState(timeline.id))
					continue;

			var newTimeline = new GameObject(timeline.name);
			newTimeline.transform.parent = timelinesContainer.transform;

			var serializableTimeline = newTimeline.AddComponent<SerializableTimeline>();
			serializableTimeline.Id = timeline.id;
			serializableTimeline.DontLoop = levelData.nonLoopingTimelines.Contains(timeline.id);
			var newFrame = new GameObject("Frame 0");
			newFrame.transform.SetParent(newTimeline.transform);

			//Disable timelines not connected to freeRoam state
			if (levelData.useStateSystem)
			{
				if (!levelData.GetState(levelData.initialState).activeTimelineIds.Contains(timeline.id))
					newTimeline.SetActive(false);
			}
			else
			{
				if (levelData.initiallyDisabledTimelines.Contains(timeline.id))
					newTimeline.SetActive(false);
			}

			listOfNewTimelines.Add(newTimeline);
		}

		foreach (LevelData.SerializedLevelObject levelObject in levelObjects)
		{
			// Objects on skipped timelines are skipped by the same rule. Objects with a timeline
			// below 0 are parented directly to the level root.
			if (levelData.type != LevelData.LevelType.hub && levelObject.timeline > 0)
				if (!levelData.IsTimelineActiveInAnyState(levelObject.timeline))
					continue;

			Transform frameTransform = levelFiller.transform;

			if (levelObject.timeline > -1)
			{
				frameTransform = levelObjectHandler.TimelinesDict[levelObject.timeline].transform;
				if (frameTransform == null)
					frameTransform = listOfNewTimelines[levelObject.timeline].transform;

				//we need to create prototypes first
				if (levelObject.frame >= frameTransform.childCount)
				{
					for (int i = frameTransform.childCount; i < (levelObject.frame + 1); i++)
					{
						var newFrame = new GameObject("Frame " + i);
						newFrame.transform.parent = frameTransform;
						if (i == levelObject.frame)
						{
							frameTransform = newFrame.transform;
						}

						if (!LevelObjectHandler.UseOptimizedSystem)
						{
							newFrame.SetActive(false);
						}
					}
				}
				else
				{
					frameTransform = frameTransform.GetChild(levelObject.frame);
				}
			}

			// The block is placed in the frame's local space, and its serialized data is applied
			// when it implements ISerializableLevelObject. The LevelObject records its starting
			// position, timeline, frame and owner, and stays inactive in the scene.
			GameObject obj = GetObjectFromPool(levelObject.typeId);

			obj.transform.SetParent(frameTransform);
			obj.transform.localPosition = levelObject.GetPosition();
			obj.GetComponent<ISerializableLevelObject>()?.SetData(levelObject.data);

			LevelObject lo = obj.GetComponent<LevelObject>();
			lo.InitialLocalPositionInLevel = levelObject.GetPosition();
			lo.SetTimelineAndFrame(levelObject.timeline, levelObject.frame);
			lo.LevelObjectHandler = levelObjectHandler;
			lo.SetActiveInScene(false);
		}

		// The cache entry is added only after every object is placed, so the level is never looked
		// up half-built.
		if (!loadedLevelsDict.ContainsKey(levelId))
			loadedLevelsDict.Add(levelId, levelObjectHandler);
		levelFiller.name = "Level_" + levelId;
	}

	//Two methods with same purpose as they return the target ID in completely different ways
	public string GetTargetLevelId(string prevLevelId, LevelFinishTrigger triggerRef)
	{
		if (useLevelConnectionSystem)
		{
			return GetTargetLevelId(prevLevelId, triggerRef.Id);
		}

		var prevLevelData = LevelDataHandler.GetLevelData(prevLevelId);
		return prevLevelData.GetTargetSceneId(triggerRef.transform.localPosition);
	}

	public string GetTargetLevelId(string prevLevelId, int triggerId)
	{
		// Passes false as the last argument, where GetTargetLevelIdInTZone passes true.
		return CurrentLevelConnectionSheet.GetTargetLevelId(prevLevelId, triggerId, false);
	}

	public string GetTargetLevelIdInTZone()
	{
		// When the sheet in effect is flagged to be ignored here, the lookup goes to the campaign
		// sheet instead. Both branches use the previous level and trigger id that OnLevelFinish
		// recorded.
		if (CurrentLevelConnectionSheet.IgnoreDuringNextLevelLookupInTzone)
		{
			return CampaignLevelConnectionSheet.GetTargetLevelId(
				Singleton<GameManager>.Instance.PrevLevelId,
				Singleton<GameManager>.Instance.PrevLevelFinishTriggerId, true);
		}

		return CurrentLevelConnectionSheet.GetTargetLevelId(Singleton<GameManager>.Instance.PrevLevelId,
			Singleton<GameManager>.Instance.PrevLevelFinishTriggerId, true);
	}

	void PreLoadLevel(string targetLevelId)
	{
		// Ignores empty ids, calls made while another build is running, and levels that are
		// already cached.
		if (string.IsNullOrEmpty(targetLevelId))
			return;

		if (IsCreatingLevel)
		{
			Debug.LogWarningFormat("Already creating level from LevelData.");
			return;
		}

		if (loadedLevelsDict.ContainsKey(targetLevelId))
		{
			Debug.LogFormat("Level with ID {0} already exists.", targetLevelId);
			return;
		}

		createLevelCoroutine = StartCoroutine(CreateLevelFromLevelDataCoroutine(targetLevelId));
	}

	void UnloadLevel(string levelId)
	{
		// Ignores empty ids and ids that are not cached. Otherwise the level's objects go back to
		// the pool over several frames.
		if (string.IsNullOrEmpty(levelId))
			return;

		if (!loadedLevelsDict.ContainsKey(levelId))
		{
			Debug.LogFormat("Level with ID {0} does not exist.", levelId);
			return;
		}

		deleteLevelCoroutine = StartCoroutine(DeleteLevelCoroutine(levelId));
	}

	public bool IsLevelActive(string levelId)
	{
		// False for uncached ids.
		return loadedLevelsDict.TryGetValue(levelId, out var value) && value.IsActive;
	}

	//Solid overload with data
	//["Menu" callbacks]
	public void LoadLevel(string prevLevelId, string targetLevelId, Vector3 triggerPosition = default,
		GameState targetState = GameState.playing)
	{
		// Logs and returns without starting anything when no LevelData exists for the id.
		LevelData targetData = LevelDataHandler.GetLevelData(targetLevelId);
		if (targetData == null)
		{
			Debug.LogErrorFormat(this, "No LevelData found for id: {0}", targetLevelId);
			return;
		}

		LoadLevel(prevLevelId, targetData, triggerPosition, targetState);
	}

	public void LoadLevel(string prevLevelId, LevelData targetLevelData, Vector3 triggerPosition = default,
		GameState targetState = GameState.playing)
	{
		// Only one load can run at a time; a second request is dropped rather than queued.
		if (IsLoadingLevel)
		{
			Debug.LogErrorFormat("Game is already loading another scene.");
			return;
		}

		Singleton<AudioManager>.Instance.SetParameter("transition_fx", 1);

		// The credits menu is shown immediately, before the level load itself starts.
		if (targetLevelData.type == LevelData.LevelType.credits)
		{
			SimpleMenu<CreditsMenu>.Show();
		}

		levelLoadingCoroutine =
			StartCoroutine(LoadLevelCoroutine(prevLevelId, targetLevelData, triggerPosition, targetState));
	}

	IEnumerator
		LoadLevelCoroutine(string prevLevelId, LevelData targetLevelData, Vector3 triggerPosition = default,
			GameState targetState = GameState.playing)
	{
		// Sets the loading state and stores the target state before any building starts. It then
		// notifies OnLevelLoadingStarted listeners.
		string targetLevelId = targetLevelData.id;

		GameState prevState = CurrentState;
		CurrentState = GameState.loading;
		m_targetState = targetState;

		OnLevelLoadingStarted?.Invoke(prevLevelId, targetLevelId, triggerPosition);

		LevelObjectHandler levelObjectHandler = null;
		if (loadedLevelsDict.ContainsKey(targetLevelId))
		{
			Debug.LogFormat("Grabbing level {0} from cache", targetLevelData.id);
			levelObjectHandler = loadedLevelsDict[targetLevelData.id];
		}
		else
			//create level
		{
			// Waits for any running preload first. If that preload produced this same level, it is
			// reused instead of being built a second time.
			if (IsCreatingLevel)
			{
				yield return createLevelCoroutine;
			}

			if (loadedLevelsDict.ContainsKey(targetLevelId))
			{
				levelObjectHandler = loadedLevelsDict[targetLevelId];
			}
			else
			{
				Debug.LogFormat("creating new level {0} | {1}", targetLevelId, targetLevelData.name);
				// Stored in createLevelCoroutine so queued preloads stay blocked; the create
				// coroutine clears the field when it finishes.
				createLevelCoroutine = StartCoroutine(CreateLevelFromLevelDataCoroutine(targetLevelData));
				yield return createLevelCoroutine;
				levelObjectHandler = loadedLevelsDict[targetLevelId];
			}
		}

		Vector3 anchorPoint;

		//When entering level from transition zone, we want to use the gate to the prev level as anchor point, so it gets re-positioned correctly
		if (UseLevelConnectionSystem && prevLevelId == CurrentLevelConnectionSheet.TransitionZoneLevelId)
			anchorPoint = GetSceneAnchorPosition(PrevLevelId, targetLevelId);
		else
			anchorPoint = GetSceneAnchorPosition(prevLevelId, targetLevelId);

		Singleton<PaletteBehaviour>.Instance.UpdateBaseOffsets(targetLevelData, triggerPosition - anchorPoint);

		Debug.LogFormat("Anchor point: {0}", anchorPoint);
		// The level origin is the trigger minus the anchor, so the anchor lands on the trigger.
		// For example, a trigger at (10,0,5) with an anchor at (2,0,1) places the level at
		// (8,0,4). User-generated levels are lowered by one more unit.
		levelObjectHandler.transform.position = triggerPosition - anchorPoint;

		if (targetLevelData.type == LevelData.LevelType.UserGenerated)
			levelObjectHandler.transform.position -= Vector3.up;

		// Assigned after placement. The setter moves the old current id into PrevLevelId.
		CurrentLevelId = targetLevelId;

		if (!levelObjectHandler.gameObject.activeSelf)
		{
			levelObjectHandler.gameObject.SetActive(true);
		}

		// Every other active level is unloaded and tracked as animating, which keeps preloads
		// waiting until its disassembled event arrives.
		foreach (var entry in loadedLevelsDict)
		{
			if (entry.Value != levelObjectHandler && entry.Value.IsActive)
			{
				entry.Value.Unload();
				if (!activeLevelAssembleAnimations.Contains(entry.Value))
					activeLevelAssembleAnimations.Add(entry.Value);
			}
		}

		// The level stays in the animation list until its OnLevelAssembled event. That handler
		// applies m_targetState, which ends the loading state.
		levelObjectHandler.Init(true);
		if (!activeLevelAssembleAnimations.Contains(levelObjectHandler))
			activeLevelAssembleAnimations.Add(levelObjectHandler);

		OnAfterLevelInitialized?.Invoke(prevLevelId, targetLevelId, triggerPosition);

		// Cleared here, so IsLoadingLevel turns false while the assembly animation may still be
		// running.
		levelLoadingCoroutine = null;
	}

	// Subscribe to these events to access Coroutines an trigger positions

	/// <summary>
	/// Triggered when the levelloading has started. 
	/// Not yet initialized, no position or start animation, no assembled animation. You are given:
	/// the previous level id you start from
	/// the next level id you will travel to
	/// the position of the level trigger
	/// </summary>
	public delegate void LevelLoadingDelegate(string prevLevelId, string targetLevelId, Vector3 anchorPoint);

	public static event LevelLoadingDelegate OnLevelLoadingStarted;

	/// <summary>
	/// Triggered when level initialized. Still animating: start animation, no assembled animation. You are given:
	/// the previous level id you start from
	/// the next level id you will travel to
	/// the position of the level trigger
	/// </summary>
	public static event LevelLoadingDelegate OnAfterLevelInitialized;


	// subscribe to OnLevelAssembled event in LevelObjectHandler

	public int Seed
	{
		// A new random value is drawn on every read when randomSeed is set. Unity's integer Range
		// excludes the upper bound, so values run from 0 to 99999998.
		get
		{
			if (randomSeed)
				return UnityEngine.Random.Range(0, 99999999);
			return customSeed;
		}
	}

	[Header("Endless Mode")]
	[SerializeField]
	private bool randomSeed = true;

	[SerializeField]
	private int customSeed;

	[System.Serializable]
	public class LevelLoadingEntry
	{
		public KeyCode key;

		[LevelDataDropdown]
		public string levelId;
	}

	[Serializable]
	public struct FlagMapping
	{
		[FlagDropdown]
		public string flagName;

		[LevelDataDropdown]
		public string levelId;
	}

	public FlagMapping[] FlagMappings = new FlagMapping[0];

	/// <summary>
	/// Scans from the last mapping backwards, so later entries win. For example, with mappings [F1
	/// to L1, F2 to L2] and both flags set, L2 is returned. The result is null when no flag is set.
	/// </summary>
	string GetLastCompletedLevel()
	{
		var save = SaveDataHandler.saveData;
		for (int i = FlagMappings.Length - 1; i >= 0; i--)
		{
			var mapping = FlagMappings[i];
			if (save.GetFlag(mapping.flagName))
				return mapping.levelId;
		}

		return null;
	}

	/// <summary>
	/// Returns the point inside the target level that should coincide with the trigger. Every call
	/// in this class uses absolute = false, so the hub portal lookup always applies there.
	/// </summary>
	public Vector3 GetSceneAnchorPosition(string prevLevelId, string targetLevelId, bool absolute = false)
	{
		if (string.IsNullOrEmpty(targetLevelId))
		{
			Debug.LogErrorFormat(this, "No targetLevelId specified");
			return Vector3.zero;
		}

		LevelData targetLevelData = LevelDataHandler.GetLevelData(targetLevelId);

		if (string.IsNullOrEmpty(prevLevelId))
		{
			// On a fresh entry into a hub: a beaten game uses the hub's anchor point. Otherwise
			// the hub's portal to the last completed level is used, if the hub connects to it. If
			// neither applies, the anchor point is used.
			if (targetLevelData.type == LevelData.LevelType.hub)
			{
				if (SaveDataHandler.saveData.GameWasBeaten)
				{
					return targetLevelData.anchorPoint;
				}
				else
				{
					Vector3 portalPosition = Vector3.zero;
					string lastCompletedLevel = GetLastCompletedLevel();
					if (!string.IsNullOrEmpty(lastCompletedLevel))
					{
						if (targetLevelData.ConnectsToLevel(lastCompletedLevel, out portalPosition))
						{
							return portalPosition;
						}
					}
				}
			}

			Debug.LogFormat(this, "No prevLevelId specified");
			return targetLevelData.anchorPoint;
		}
		else if (prevLevelId.CompareTo(targetLevelId) == 0)
		{
			Debug.LogFormat(this, "Loading the same level, don't put on anchorpoint");
			return targetLevelData.anchorPoint;
		}


		Debug.LogFormat("TargetLevelData.type: {0}", targetLevelData.type);
		// Entering a hub from another level uses the hub's portal to that level when one exists.
		if (!absolute && targetLevelData.type == LevelData.LevelType.hub)
		{
			Vector3 returnVector = Vector3.zero;

			Debug.LogFormat("PREV LEVEL Level: {0}", prevLevelId);

			if (targetLevelData.ConnectsToLevel(prevLevelId, out returnVector))
			{
				Debug.LogFormat("AnchorPoint found for hub portal: {0}", returnVector);

				return returnVector;
			}
		}

		if (targetLevelData.useStateSystem)
		{
			Debug.LogFormat(this,
				"No connection found. Anchor point of first state = {0}",
				targetLevelData.GetState(targetLevelData.initialState).playerPositionOffset +
				Vector3.down);

			// The initial state's player offset is moved one unit down, matching callers that pass
			// trigger positions one unit below the player.
			return targetLevelData.GetState(targetLevelData.initialState).playerPositionOffset + Vector3.down;
		}

		Debug.LogFormat(this, "No connection found. Anchor point = {0}", targetLevelData.anchorPoint);

		return targetLevelData.anchorPoint;
	}

	/// <summary>
	/// Looks up the data and hands back the inner enumerator. A null LevelData here would fail on
	/// its first step.
	/// </summary>
	IEnumerator CreateLevelFromLevelDataCoroutine(string targetLevelId)
	{
		LevelData levelData = LevelDataHandler.GetLevelData(targetLevelId);
		return CreateLevelFromLevelDataCoroutine(levelData);
	}

	IEnumerator CreateLevelFromLevelDataCoroutine(LevelData levelData)
	{
		string targetLevelId = levelData.id;

		LevelObjectHandler levelObjectHandler = Instantiate(levelParentPrefab);
		levelObjectHandler.SetBeatBehaviour(false);
		levelObjectHandler.OnDisable();

		GameObject levelFiller = levelObjectHandler.gameObject;
		levelFiller.name = "Level_" + targetLevelId + "_loading";
		levelObjectHandler.SetLevelId(levelData);

		var timelinesContainer = new GameObject("Timelines");
		timelinesContainer.transform.SetParent(levelFiller.transform);

		List<LevelData.SerializedLevelObject> levelObjects = levelData.serializedLevelObjects;

		int currentObjectCount = 0;

		float timer = 0;

		List<GameObject> listOfNewTimelines = new List<GameObject>();

		foreach (var timeline in levelData.serializedTimelines)
		{
			// Unlike CreateLevelSync, timelines are only skipped here when the level uses the
			// state system. Objects below are still filtered without that condition.
			if (levelData.type != LevelData.LevelType.hub && timeline.id > 0 && levelData.useStateSystem)
				if (!levelData.IsTimelineActiveInAnyState(timeline.id))
					continue;

			var newTimeline = new GameObject(timeline.name);
			newTimeline.transform.parent = timelinesContainer.transform;

			var serializableTimeline = newTimeline.AddComponent<SerializableTimeline>();
			serializableTimeline.Id = timeline.id;
			serializableTimeline.DontLoop = levelData.nonLoopingTimelines.Contains(timeline.id);
			var newFrame = new GameObject("Frame 0");
			newFrame.transform.SetParent(newTimeline.transform);

			//Disable timelines not connected to freeRoam state
			if (levelData.useStateSystem)
			{
				if (!levelData.GetState(levelData.initialState).activeTimelineIds.Contains(timeline.id))
					newTimeline.SetActive(false);
			}
			else
			{
				if (levelData.initiallyDisabledTimelines.Contains(timeline.id))
					newTimeline.SetActive(false);
			}

			listOfNewTimelines.Add(newTimeline);
		}

		// Waits here, after the timelines are built, because GetObjectFromPool returns null until
		// the pool fill has finished.
		while (!IsObjectPoolInitialized)
		{
			yield return null;
		}

		currentObjectCount = 0;
		foreach (LevelData.SerializedLevelObject levelObject in levelObjects)
		{
			if (levelData.type != LevelData.LevelType.hub && levelObject.timeline > 0)
				if (!levelData.IsTimelineActiveInAnyState(levelObject.timeline))
					continue;

			Transform frameTransform = levelFiller.transform;

			if (levelObject.timeline > -1)
			{
				frameTransform = levelObjectHandler.TimelinesDict[levelObject.timeline].transform;
				if (frameTransform == null)
					frameTransform = listOfNewTimelines[levelObject.timeline].transform;

				//we need to create prototypes first
				if (levelObject.frame >= frameTransform.childCount)
				{
					for (int i = frameTransform.childCount; i < (levelObject.frame + 1); i++)
					{
						var newFrame = new GameObject("Frame " + i);
						newFrame.transform.parent = frameTransform;
						if (i == levelObject.frame)
						{
							frameTransform = newFrame.transform;
						}

						if (!LevelObjectHandler.UseOptimizedSystem)
						{
							newFrame.SetActive(false);
						}
					}
				}
				else
				{
					frameTransform = frameTransform.GetChild(levelObject.frame);
				}
			}

			GameObject obj = GetObjectFromPool(levelObject.typeId);

			obj.transform.SetParent(frameTransform);
			obj.transform.localPosition = levelObject.GetPosition();
			obj.GetComponent<ISerializableLevelObject>()?.SetData(levelObject.data);

			LevelObject lo = obj.GetComponent<LevelObject>();
			lo.InitialLocalPositionInLevel = levelObject.GetPosition();
			lo.SetTimelineAndFrame(levelObject.timeline, levelObject.frame);
			lo.LevelObjectHandler = levelObjectHandler;
			lo.SetActiveInScene(false);

			if (++currentObjectCount % newObjectsPerFrame == 0)
			{
				yield return null;
				timer += Time.deltaTime;
			}
		}

		if (!loadedLevelsDict.ContainsKey(targetLevelId))
			loadedLevelsDict.Add(targetLevelId, levelObjectHandler);
		levelFiller.name = "Level_" + targetLevelId;
		// createLevelCoroutine stays set for one more frame after the cache entry appears, so
		// Update starts no other preload in that same frame.
		yield return null;
		createLevelCoroutine = null;
	}

	/// <summary>
	/// Returns each object to the pool in batches of newObjectsPerFrame, then destroys the level
	/// root and removes it from the cache.
	/// </summary>
	IEnumerator DeleteLevelCoroutine(string levelId)
	{
		LevelObjectHandler handler;
		if (!loadedLevelsDict.TryGetValue(levelId, out handler))
		{
			Debug.LogFormat("Could not retrieve LevelObjectHandler for id {0}", levelId);
			yield break;
		}

		int currentObjectCount = 0;

		for (int i = 0; i < handler.AllLevelObjects.Count; i++)
		{
			ReturnToPool(handler.AllLevelObjects[i]);

			if (++currentObjectCount % newObjectsPerFrame == 0)
			{
				yield return null;
			}
		}

		Destroy(handler.gameObject);
		loadedLevelsDict.Remove(levelId);
		deleteLevelCoroutine = null;
	}


	/// <summary>
	/// Reads Singleton&lt;LevelStats&gt;.Instance while Awake runs in the title scene, so its
	/// getter runs at startup.
	/// </summary>
	void PreloadSingletons()
	{
		Debug.LogFormat("Preloaded {0}", Singleton<LevelStats>.Instance);
	}

	/// <summary>
	/// Moves the player one unit above the first finish trigger in the active level whose
	/// LevelObject is active. Failing that, it uses the first active RespawnPoint in the scene that
	/// is not the player's last respawn position.
	/// </summary>
	void SkipLevelState()
	{
		if (PlayerBehaviourRef == null)
			return;
		//iterate all level finish triggers
		var levelFinishTriggers = ActiveLevelObjectHandler.gameObject.GetComponentsInChildren<LevelFinishTrigger>();
		foreach (var levelFinishTrigger in levelFinishTriggers)
		{
			LevelObject levelObject = levelFinishTrigger.GetComponent<LevelObject>();

			if (levelObject.ActiveInScene)
			{
				PlayerBehaviourRef.MovePlayerToPosition(levelFinishTrigger.transform.position + Vector3.up, false, false);
				return;
			}
		}

		//if none are active, move player to respawnpoint
		//iterate all respawn triggers
		var respawnPoints = FindObjectsOfType<RespawnPoint>();
		foreach (var respawnPoint in respawnPoints)
		{
			if (PlayerBehaviourRef.LastRespawnPosition == respawnPoint.transform.position + Vector3.up)
				continue;

			LevelObject levelObject = respawnPoint.GetComponent<LevelObject>();

			if (levelObject.ActiveInScene)
			{
				PlayerBehaviourRef.MovePlayerToPosition(respawnPoint.transform.position + Vector3.up, false, false);
				return;
			}
		}

		Debug.Log("No RespawnPoints or LevelFinishTriggers found");
	}

	void ResetLevelToInitialState()
	{
		ActiveLevelObjectHandler.ResetInitialState();
	}

	[Button]
	public void BeatAllLevels()
	{
		// Editor button. It only considers ids that appear as a connection's FromLevelId, and of
		// those only the ones of type level. It marks them beaten and then raises a single save
		// change.
		var levelDataIds = CurrentLevelConnectionSheet.Connections.Select(conn => conn.FromLevelId).Distinct();
		var allLevelData = levelDataIds.Select(id => LevelDataHandler.GetLevelData(id));
		var onlyOverworldLevels = allLevelData.Where(data => data.type == LevelData.LevelType.level);
		var saveData = onlyOverworldLevels.Select(data => SaveDataHandler.GetLevelSaveData(data.id));
		foreach (var save in saveData)
		{
			save.wasBeaten = true;
		}

		SaveDataHandler.EmitChange();
	}

	[Button]
	public void GetAllBadges()
	{
		// Same selection as BeatAllLevels, but it sets all three badges only on saves that are
		// already beaten.
		var levelDataIds = CurrentLevelConnectionSheet.Connections.Select(conn => conn.FromLevelId).Distinct();
		var allLevelData = levelDataIds.Select(id => LevelDataHandler.GetLevelData(id));
		var onlyOverworldLevels = allLevelData.Where(data => data.type == LevelData.LevelType.level);
		var saveData = onlyOverworldLevels.Select(data => SaveDataHandler.GetLevelSaveData(data.id));
		var beatenSaves = saveData.Where(save => save.wasBeaten);
		foreach (var save in beatenSaves)
		{
			save.badgeAllPickups = save.badgeNoDeath = save.badgePerfectBP = true;
		}

		SaveDataHandler.EmitChange();
	}
}
