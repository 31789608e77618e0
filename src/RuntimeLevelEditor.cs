/*
 * Runs an in-game level editor on top of the LevelObjectHandler on the same GameObject. Each frame
 * Update reads named input actions and, while the game is in the editing state, does several jobs:
 * it moves a bounded cursor, places, removes or copies blocks over drag rectangles, steps
 * timelines and frames, and cycles the block type, palette and music. Most state lives in
 * properties whose setters wrap or skip indices, write the result into
 * levelObjectHandler.levelData and raise events for the UI. config is only assigned in Init, and
 * the setters that read it depend on that call having happened. OnEnable and OnDisable subscribe
 * to and unsubscribe from static menu and button events. SaveLevel and UploadLevel hand the level
 * data on as a LevelDef.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Vectronom.API.Schema;
using Vectronom.API;

/// <summary>
/// Awake fetches this handler, and nearly every edit, frame and timeline operation is delegated to
/// it.
/// </summary>
[RequireComponent(typeof(LevelObjectHandler))]
public class RuntimeLevelEditor : MonoBehaviour
{
    /// <summary>
    /// Category id passed to SetMapsEnabled in SetEditorControllerMaps, so the editor's input maps
    /// are switched on and off as one group.
    /// </summary>
    public static readonly int LevelEditorControllerMapId = 4;
    /// <summary>
    /// offset, amplitude and speed drive the preview pulse in Update: scale = offset + sin(t *
    /// speed) * amplitude / 2. With the defaults this swings between 0.75 - 0.25 = 0.5 and 0.75 +
    /// 0.25 = 1.0.
    /// </summary>
    [SerializeField]
    private float offset = 0.75f;
    [SerializeField]
    private float amplitude = 1f / 2f;
    [SerializeField]
    private float speed = 4f;

    /// <summary>
    /// Assigned only in Init; bounds, block and timeline permissions, and the music catalogue are
    /// all read from it.
    /// </summary>
    private RuntimeLevelEditorConfig config;

    public event Action<LevelObject> OnLevelObjectTypeChanged;
    public event Action<Vector3> OnCursorPositionChanged;
    public event Action<int> OnSelectedTimelineChanged;
    public event Action<int> OnSelectedFrameChanged;
    public event Action<int> OnTimelineLengthChanged;
    public event Action<string> OnBasePaletteChanged;
    public event Action<MusicDataContainer.MusicDataEntry> OnMusicDataEntryChanged;
    /// <summary>
    /// Static, so listeners can subscribe without holding a reference to an editor instance. The
    /// grid events bracket the lifetime of the cursor grid created by GridTransform.
    /// </summary>
    public static event Action<LevelData> OnLevelDataChanged;
    public static event Action<Transform> OnGridInitialized;
    public static event Action<Transform> OnGridDestroyed;
    public event Action<LevelObject[]> OnSelectionChanged;

    private Vector3 currentCursorPosition = Vector3.zero;
    /// <summary>
    /// Anchor corner of the current place, remove or select drag, captured when the button goes
    /// down and paired with the cursor on release.
    /// </summary>
    private Vector3 onButtonDownCursorPosition = Vector3.zero;
    /// <summary>
    /// Snaps the direction from this object to the LevelFinishTrigger under the handler onto the
    /// dominant horizontal axis. For example, a delta of (3, 0, -5) has |z| &gt; |x| and z &lt; 0,
    /// giving (0, 0, -1). Equal magnitudes fall to the z branch. Without a trigger it warns and
    /// returns +X. It searches the hierarchy on every read, including each cursor move and gizmo
    /// draw.
    /// </summary>
    private Vector3 CurrentFacing
    {
        get
        {
            var levelFinish = levelObjectHandler.gameObject.GetComponentInChildren<LevelFinishTrigger>();
            if (levelFinish == null)
            {
                Debug.LogWarning("No LevelFinishTrigger Found in scene");
                return Vector3.right;
            }
            var deltaPos = levelFinish.transform.position - transform.position;
            if (Mathf.Abs(deltaPos.x) > Mathf.Abs(deltaPos.z))
            {
                if (deltaPos.x < 0)
                {
                    return new Vector3(-1, 0, 0);
                }

                return new Vector3(1, 0, 0);
            }
            else
            {
                if (deltaPos.z < 0)
                {
                    return new Vector3(0, 0, -1);
                }

                return new Vector3(0, 0, 1);
            }
        }
    }

    /// <summary>
    /// The setter accepts a new position only if config.IsInBounds passes it against a point
    /// shifted from this object by half the bounds' x-extent along CurrentFacing. A refused move
    /// leaves the cursor, preview and grids untouched and raises no event. An accepted one drags
    /// the preview, any copied selection, the grid and every active drag rectangle along.
    /// </summary>
    public Vector3 CurrentCursorPosition
    {
        get => currentCursorPosition;
        private set
        {
            // Assigning the current value does nothing at all; OnEnable relies on this by
            // assigning zero first and then the real position.
            if (value != currentCursorPosition)
            {
                var pos = transform.position;
                if (config.IsInBounds(value, pos + CurrentFacing * config.LevelEditorBounds.extents.x / 2)) // facing dependent Z bounds
                {
                    currentCursorPosition = value;
                    if (CurrentObjectToPlace != null)
                    {
                        CurrentObjectToPlace.transform.position = currentCursorPosition;
                    }
                    if (currentObjectsToPlace != null)
                    {
                        for (int i = 0; i < currentObjectsToPlace.Length; i++)
                        {
                            // Copies of a selection sit at the cursor plus their sampled offsets;
                            // the two arrays are indexed in step.
                            currentObjectsToPlace[i].transform.position = currentCursorPosition + sampledObjectPositions[i];
                        }
                    }

                    if (GridTransform != null)
                    {
                        // Reading GridTransform instantiates the grid if it does not exist, so the
                        // first accepted move creates it and raises OnGridInitialized.
                        GridTransform.position = currentCursorPosition;
                    }

                    if (IsPlacingDrag)
                    {
                        UpdateGridTransform(PlacingGridTransform, onButtonDownCursorPosition, currentCursorPosition);
                    }

                    if (IsRemovingDrag)
                    {
                        UpdateGridTransform(RemovingGridTransform, onButtonDownCursorPosition, currentCursorPosition);
                    }

                    if (IsSelectingDrag)
                    {
                        UpdateGridTransform(SelectingGridTransform, onButtonDownCursorPosition, currentCursorPosition);
                    }

                    OnCursorPositionChanged?.Invoke(currentCursorPosition);
                }
            }
        }
    }

    private bool isPlacingDrag;
    /// <summary>
    /// Clearing the flag also assigns null to PlacingGridTransform, destroying its rectangle
    /// object; the getter instantiates a new one from the prefab on the next access. The removing
    /// and selecting flags below follow the same pattern.
    /// </summary>
    public bool IsPlacingDrag
    {
        get => isPlacingDrag;
        set
        {
            if (value != isPlacingDrag)
            {
                isPlacingDrag = value;

                if (!isPlacingDrag)
                {
                    PlacingGridTransform = null;
                }
            }
        }
    }

    private bool isRemovingDrag;
    public bool IsRemovingDrag
    {
        get => isRemovingDrag;
        set
        {
            if (value != isRemovingDrag)
            {
                isRemovingDrag = value;

                if (!isRemovingDrag)
                {
                    RemovingGridTransform = null;
                }
            }
        }
    }

    private bool isSelectingDrag;
    public bool IsSelectingDrag
    {
        get => isSelectingDrag;
        set
        {
            if (value != isSelectingDrag)
            {
                isSelectingDrag = value;

                if (!isSelectingDrag)
                {
                    SelectingGridTransform = null;
                }
            }
        }
    }

    private Transform gridTransform;
    /// <summary>
    /// Created lazily from config.GridPrefab. Assigning null raises OnGridDestroyed while the
    /// transform is still alive, then destroys it. Assigning a different transform adopts it and
    /// raises OnGridInitialized without destroying the old one.
    /// </summary>
    public Transform GridTransform
    {
        get
        {
            if (gridTransform == null)
            {
                var grid = Instantiate(config.GridPrefab);
                gridTransform = grid.transform;
                OnGridInitialized?.Invoke(gridTransform);
            }
            return gridTransform;
        }
        private set
        {
            if (value == null)
            {
                if (gridTransform != null)
                {
                    OnGridDestroyed?.Invoke(gridTransform);
                    Destroy(gridTransform.gameObject);
                }
            }
            else
            {
                if (gridTransform != value)
                {
                    gridTransform = value;
                    OnGridInitialized?.Invoke(gridTransform);
                }
            }
        }
    }

    private Transform placingGridTransform;
    /// <summary>
    /// Same lazy-create and destroy-on-null pattern as GridTransform, but with no events; the drag
    /// code sizes it through UpdateGridTransform.
    /// </summary>
    public Transform PlacingGridTransform
    {
        get
        {
            if (placingGridTransform == null)
            {
                var grid = Instantiate(config.PlacingGridPrefab);
                placingGridTransform = grid.transform;
            }
            return placingGridTransform;
        }
        private set
        {
            if (value == null)
            {
                if (placingGridTransform != null)
                {
                    Destroy(placingGridTransform.gameObject);
                }
            }
            else if (placingGridTransform != value)
            {
                placingGridTransform = value;
            }
        }
    }

    private Transform removingGridTransform;
    public Transform RemovingGridTransform
    {
        get
        {
            if (removingGridTransform == null)
            {
                var grid = Instantiate(config.RemovingGridPrefab);
                removingGridTransform = grid.transform;
            }
            return removingGridTransform;
        }
        private set
        {
            if (value == null)
            {
                if (removingGridTransform != null)
                {
                    Destroy(removingGridTransform.gameObject);
                }
            }
            else if (removingGridTransform != value)
            {
                removingGridTransform = value;
            }
        }
    }

    private Transform selectingGridTransform;
    public Transform SelectingGridTransform
    {
        get
        {
            if (selectingGridTransform == null)
            {
                var grid = Instantiate(config.SelectingGridPrefab);
                selectingGridTransform = grid.transform;
            }
            return selectingGridTransform;
        }
        private set
        {
            if (value == null)
            {
                if (selectingGridTransform != null)
                {
                    Destroy(selectingGridTransform.gameObject);
                }
            }
            else if (selectingGridTransform != value)
            {
                selectingGridTransform = value;
            }
        }
    }

    private int currentObjectTypeId = -1;
    /// <summary>
    /// Index into GameManager's block list, wrapping at both ends: -1 becomes Count - 1 and Count
    /// becomes 0. The `|| CurrentObjectToPlace == null` test lets a same-id assignment rebuild a
    /// missing preview, which OnEnable and the empty-selection path in Update use.
    /// </summary>
    public int CurrentObjectTypeId
    {
        get => currentObjectTypeId;
        private set
        {
            if (value != currentObjectTypeId || CurrentObjectToPlace == null)
            {
                // Direction of travel, taken before wrapping, so stepping down from 0 still counts
                // as -1 after wrapping to the last block.
                int dir = (int)Mathf.Sign(value - (currentObjectTypeId));
                if (value < 0)
                {
                    value = GameManager.Instance.levelBlocks.blocks.Count - 1;
                }
                else if (value >= GameManager.Instance.levelBlocks.blocks.Count)
                {
                    value = 0;
                }

                // Without config the wrapped value is dropped and nothing changes, so calls before
                // Init leave the id at -1.
                if (config == null)
                {
                    return;
                }

                if (config.CanPlaceBlock(value))
                {
                    currentObjectTypeId = value;
                    // Taking a new pooled preview makes the CurrentObjectToPlace setter return the
                    // previous one to the pool.
                    CurrentObjectToPlace = GameManager.Instance.GetObjectFromPool(currentObjectTypeId).GetComponent<LevelObject>();
                }
                else
                {
                    // A block config refuses is stored and stepped past in the same direction
                    // through recursion. For example, with 5 blocks and the current id 4,
                    // assigning 5 wraps to 0; if 0 is refused, the setter is entered again with 1.
                    if (dir == 0)
                    {
                        dir = 1;
                    }
                    currentObjectTypeId = value;
                    CurrentObjectTypeId += dir;
                }
            }
        }
    }

    private LevelObject currentObjectToPlace;
    /// <summary>
    /// Pooled copies shown while a selection is held; null means the single-block preview is in
    /// use.
    /// </summary>
    private LevelObject[] currentObjectsToPlace;
    /// <summary>
    /// Parallel arrays filled by SelectObjects: block ids, and offsets that are added to the cursor
    /// when positioning and stamping copies.
    /// </summary>
    private int[] sampledObjectIds;
    private Vector3[] sampledObjectPositions;

    /// <summary>
    /// The setter resets the outgoing preview's scale to one, undoing the pulse, before returning
    /// it to the pool. It then detaches, activates and moves the incoming one to the cursor. The
    /// event fires for null as well, which happens when a selection replaces the preview.
    /// </summary>
    public LevelObject CurrentObjectToPlace
    {
        get => currentObjectToPlace;
        private set
        {
            if (value != currentObjectToPlace)
            {
                if (currentObjectToPlace != null)
                {
                    currentObjectToPlace.transform.localScale = Vector3.one;
                    GameManager.Instance.ReturnToPool(currentObjectToPlace);
                }
                currentObjectToPlace = value;
                if (currentObjectToPlace != null)
                {
                    currentObjectToPlace.transform.SetParent(null);
                    currentObjectToPlace.gameObject.SetActive(true);
                    currentObjectToPlace.SetActiveInScene(true);
                    currentObjectToPlace.SetActiveOnFrame(true);
                    currentObjectToPlace.transform.position = CurrentCursorPosition;
                }
                OnLevelObjectTypeChanged?.Invoke(currentObjectToPlace);
            }
        }
    }

    LevelObjectHandler levelObjectHandler;
    public RewiredPlayerInput Input { get; private set; } = null;
    private int playerId = 0;
    /// <summary>
    /// Forwards changes to the input component once it exists; Awake also copies it into a freshly
    /// added one.
    /// </summary>
    public int PlayerId
    {
        get => playerId;
        set
        {
            if (value != playerId)
            {
                playerId = value;
                if (Input != null)
                {
                    Input.PlayerId = value;
                }
            }
        }
    }
    /// <summary>
    /// Starts true, so a freshly opened editor must save before UploadLevel proceeds. SetDirty sets
    /// it and only SaveLevelCallback clears it.
    /// </summary>
    private bool isDirty = true;
    public bool IsDirty => isDirty;
    /// <summary>
    /// Set to readyToUpload by the level finish handler and back to workInProgress by SetDirty, so
    /// any edit after reaching the finish requires another playthrough.
    /// </summary>
    public bool IsReadyToUpload => levelObjectHandler.levelData.status == LevelData.LevelStatus.readyToUpload;
    private int currentTimeline = 0;
    private int currentTimelineLength = 0;
    /// <summary>
    /// Valid indices run from 0 to timelineParent.childCount inclusive. With 3 children, 4 wraps to
    /// 0 and -1 wraps to 3. The event fires at every level of the skip recursion, so listeners may
    /// see several notifications for one step.
    /// </summary>
    public int CurrentTimeline
    {
        get => currentTimeline;
        private set
        {
            if (value != currentTimeline)
            {
                // The direction of travel, taken before wrapping: +1 up, -1 down.
                int dir = (int)Mathf.Sign(value - currentTimeline);
                if (value >= levelObjectHandler.timelineParent.childCount + 1)
                {
                    value = 0;
                }
                else if (value < 0)
                {
                    value = levelObjectHandler.timelineParent.childCount;
                }

                if (config.CanEditTimeline(value))
                {
                    currentTimeline = value;
                }
                else
                {
                    if (dir == 0)
                    {
                        dir = 1;
                    }
                    // Skipping a locked timeline recurses from it in the direction of travel (away
                    // from the previous index); wrap-around above keeps it in range, and the search
                    // ends at the latest back at the previous timeline, but if no timeline is
                    // editable this recursion never ends.
                    currentTimeline = value;
                    CurrentTimeline += dir;
                }
                OnSelectedTimelineChanged?.Invoke(currentTimeline);
            }
        }
    }

    /// <summary>
    /// The frame lives on the handler. The change test uses the raw value, the stored value goes
    /// through Wrap against CurrentTimelineLength, and the event reports the value read back.
    /// </summary>
    public int CurrentFrame
    {
        get => levelObjectHandler.CurrentFrame;
        private set
        {
            if (levelObjectHandler.CurrentFrame != value)
            {
                levelObjectHandler.CurrentFrame = value.Wrap(CurrentTimelineLength);
                OnSelectedFrameChanged?.Invoke(CurrentFrame);
            }
        }
    }

    /// <summary>
    /// Growing past the handler's MaxFrameCount adds the missing frames to each of timelines 0 to 9
    /// that config allows editing. For example, length 8 with MaxFrameCount 6 gives diff 2, so two
    /// AddFrame calls per such timeline. Shrinking removes no frames and only records the new
    /// length on the handler and the level data.
    /// </summary>
    public int CurrentTimelineLength
    {
        get => currentTimelineLength;
        private set
        {
            if (value != currentTimelineLength)
            {
                currentTimelineLength = value;
                int diff = currentTimelineLength - LevelFrameCount;
                for (int j = 0; j < diff; j++)
                {
                    for (int i = 0; i < 10; i++)
                    {
                        if (config.CanEditTimeline(i))
                        {
                            levelObjectHandler.AddFrame(i);
                        }
                    }
                }

                levelObjectHandler.timelineLength = currentTimelineLength;
                levelObjectHandler.levelData.timelineLength = currentTimelineLength;
                OnTimelineLengthChanged?.Invoke(currentTimelineLength);
            }
        }
    }
    public int LevelFrameCount
    {
        get => levelObjectHandler.MaxFrameCount;
    }

    private int currentBasePaletteIndex = -1;
    /// <summary>
    /// Wraps the index into Palette.AllPalettes, then steps forward at most Length times until a
    /// palette with UsableInLevelEditor is found. For example, with 6 palettes, assigning 6 gives
    /// 0; if 0 is unusable and 1 is usable, the result is 1. The search always moves forward,
    /// whichever direction the index was stepped.
    /// </summary>
    public int CurrentBasePaletteIndex
    {
        get => currentBasePaletteIndex;
        private set
        {
            if (value != currentBasePaletteIndex)
            {
                int index = value.Wrap(Palette.AllPalettes.Length);
                Palette foundPalette = Palette.AllPalettes[index];
                for (int i = 0; !foundPalette.UsableInLevelEditor && i < Palette.AllPalettes.Length; i++)
                {
                    index = (index + 1).Wrap(Palette.AllPalettes.Length);
                    foundPalette = Palette.AllPalettes[index];
                }
                currentBasePaletteIndex = index;
                CurrentBasePaletteName = foundPalette.name;
            }
        }
    }
    /// <summary>
    /// Backed by the level data, so the saved level carries the palette by name. Changes reload the
    /// level palette and notify the UI.
    /// </summary>
    public string CurrentBasePaletteName
    {
        get => levelObjectHandler.levelData.basePaletteName;
        private set
        {
            if (levelObjectHandler.levelData.basePaletteName != value)
            {
                levelObjectHandler.levelData.basePaletteName = value;
                PaletteBehaviour.Instance.ReloadLevelBasePalette();
                OnBasePaletteChanged?.Invoke(value);
            }
        }
    }
    private int currentMusicDataEntryIndex = -1;
    /// <summary>
    /// Wraps into the music entries and keeps the current progression index if one is set (&gt;=
    /// 0). Otherwise it looks up the level's stored progression in the new entry, falling back to
    /// 0.
    /// </summary>
    public int CurrentMusicDataEntryIndex
    {
        get => currentMusicDataEntryIndex;
        private set
        {
            if (currentMusicDataEntryIndex != value)
            {
                currentMusicDataEntryIndex = value.Wrap(config.MusicData.MusicDataEntries.Length);
                int progressionIndex = currentMusicProgressionIndex;
                if (progressionIndex < 0)
                {
                    int foundIndex;
                    if (config.MusicData.MusicDataEntries[currentMusicDataEntryIndex].GetProgressionIndex(levelObjectHandler.levelData.GetMusicProgression(), out foundIndex))
                    {
                        progressionIndex = foundIndex;
                    }
                    else
                    {
                        progressionIndex = 0;
                    }
                }
                // Forcing -1 guarantees the progression setter runs even when the index is
                // unchanged, so it rewraps into the new entry's parameter count and reapplies the
                // audio parameter.
                currentMusicProgressionIndex = -1;
                CurrentMusicProgressionIndex = progressionIndex;
                // OnMusicDataEntryChanged also fires inside the progression setter, so one track
                // change notifies listeners twice.
                OnMusicDataEntryChanged?.Invoke(config.MusicData.MusicDataEntries[currentMusicDataEntryIndex]);
                AudioManager.Instance.ChangeMusicTrack(CurrentMusicIndex, CurrentMusicProgressionIndex, true);
                levelObjectHandler.levelData.SetMusicLevelIndex(CurrentMusicIndex);
            }
        }
    }
    /// <summary>
    /// The getter maps the selected entry to its music index. The setter does the reverse lookup
    /// and falls back to entry 0 when no entry has that index. Because the entry setter ignores an
    /// unchanged index, Init clears the backing field first.
    /// </summary>
    public int CurrentMusicIndex
    {
        get => config.MusicData.MusicDataEntries[CurrentMusicDataEntryIndex].index;
        private set
        {
            if (config != null)
            {
                if (config.MusicData.GetEntryIndexByMusicIndex(value, out int index))
                {
                    CurrentMusicDataEntryIndex = index;
                }
                else
                {
                    CurrentMusicDataEntryIndex = 0;
                }
            }
            else
            {
                Debug.LogWarningFormat("No config file found");
            }
        }
    }
    private int currentMusicProgressionIndex = -1;
    /// <summary>
    /// Wraps into the selected entry's progressionParameters, sends the chosen parameter to the
    /// audio "progression" parameter and stores the same value in the level data.
    /// </summary>
    public int CurrentMusicProgressionIndex
    {
        get => currentMusicProgressionIndex;
        private set
        {
            if (currentMusicProgressionIndex != value)
            {

                currentMusicProgressionIndex = value.Wrap(config.MusicData.MusicDataEntries[CurrentMusicDataEntryIndex].progressionParameters.Length);
                OnMusicDataEntryChanged?.Invoke(config.MusicData.MusicDataEntries[CurrentMusicDataEntryIndex]);
                AudioManager.Instance.SetParameter("progression", config.MusicData.MusicDataEntries[CurrentMusicDataEntryIndex].progressionParameters[currentMusicProgressionIndex]);
                levelObjectHandler.levelData.SetMusicProgression(config.MusicData.MusicDataEntries[CurrentMusicDataEntryIndex].progressionParameters[currentMusicProgressionIndex]);
            }
        }
    }

    /// <summary>
    /// Only an input component added here gets its PlayerId and editor maps set in Awake; an
    /// existing one is used as found.
    /// </summary>
    void Awake()
    {
        levelObjectHandler = GetComponent<LevelObjectHandler>();

        Input = GetComponent<RewiredPlayerInput>();
        if (Input == null)
        {
            Input = gameObject.AddComponent<RewiredPlayerInput>();
            Input.PlayerId = PlayerId;
            SetEditorControllerMaps(true);
        }
        Debug.LogFormat($"{Input.PlayerId}");
    }

    public void OnEnable()
    {
        // Derives the index from the palette name in the level data, so the name is the source of
        // truth when the editor is re-enabled.
        CurrentBasePaletteIndex = Palette.GetPalette(CurrentBasePaletteName).GetPaletteIndex();

        levelObjectHandler.SetBeatBehaviour(false);

        // Each subscription is removed before being added, so repeated enable cycles never stack
        // duplicate handlers.
        LevelFinishTrigger.OnLevelFinishTrigger -= LevelFinishTrigger_OnLevelFinishTrigger;
        LevelFinishTrigger.OnLevelFinishTrigger += LevelFinishTrigger_OnLevelFinishTrigger;

        // OnDisable nulls the preview, so re-assigning the same id passes the null-preview test
        // and takes a fresh pooled preview.
        if (CurrentObjectTypeId < 0)
            CurrentObjectTypeId = 0;
        else
            CurrentObjectTypeId = CurrentObjectTypeId;

        // Zero then the stored position forces the setter past its equality check, re-running the
        // bounds test and moving the preview and grid. When the stored position is already zero,
        // neither assignment changes anything.
        var pos = currentCursorPosition;
        CurrentCursorPosition = Vector3.zero;
        CurrentCursorPosition = pos;

        SetEditorControllerMaps(true);

        // The beat listener and the level finish handler are removed only in OnDestroy, not
        // OnDisable. They therefore stay active in play mode, where reaching the finish marks the
        // level ready to upload.
        levelObjectHandler.OnBeatLocal.RemoveListener(LevelObjectHandler_OnBeatLocal);
        levelObjectHandler.OnBeatLocal.AddListener(LevelObjectHandler_OnBeatLocal);
        LevelObjectHandler.OnLevelAssembled -= LevelObjectHandler_OnLevelAssembled;
        LevelObjectHandler.OnLevelAssembled += LevelObjectHandler_OnLevelAssembled;
        LevelEditorColorSchemeSelectorMenu.OnRestoreColorScheme -= LevelEditorColorSchemeSelectorMenu_OnRestoreColorScheme;
        LevelEditorColorSchemeSelectorMenu.OnRestoreColorScheme += LevelEditorColorSchemeSelectorMenu_OnRestoreColorScheme;
        ColorSchemeSelectorPaletteButton.OnSelectColorScheme -= ColorSchemeSelectorPaletteButton_OnSelectColorScheme;
        ColorSchemeSelectorPaletteButton.OnSelectColorScheme += ColorSchemeSelectorPaletteButton_OnSelectColorScheme;
        LevelEditorMusicSelectionMenu.OnRestoreMusicTrack -= LevelEditorMusicSelectionMenu_OnRestoreMusicTrack;
        LevelEditorMusicSelectionMenu.OnRestoreMusicTrack += LevelEditorMusicSelectionMenu_OnRestoreMusicTrack;
        MusicTrackSelectorButton.OnMusicSelectionChanged -= MusicTrackSelectorButton_OnMusicSelectionChanged;
        MusicTrackSelectorButton.OnMusicSelectionChanged += MusicTrackSelectorButton_OnMusicSelectionChanged;
        TimelineLengthButton.OnTimelineLengthChanged -= TimelineLengthButton_OnTimelineLengthChanged;
        TimelineLengthButton.OnTimelineLengthChanged += TimelineLengthButton_OnTimelineLengthChanged;

        PlayerManager.Instance.MainPlayer.RestoreRespawnPosition();
        RespawnPoint.OnRespawnActivated(null, null);

        // This is a toggle, so it relies on OnEnable and OnDisable running in pairs; OnDisable
        // toggles it back.
        CameraBehavior.Instance.ToggleTopDownCamera();
    }

    /// <summary>
    /// Returns the preview and copied selection to the pool, destroys the grid (raising
    /// OnGridDestroyed) and restores beat behaviour. ToPlayMode also calls this directly while the
    /// component stays enabled.
    /// </summary>
    private void OnDisable()
    {
        CurrentObjectToPlace = null;
        RemoveSelectedObjects();
        GridTransform = null;
        levelObjectHandler.SetBeatBehaviour(true);
        LevelObjectHandler.OnLevelAssembled -= LevelObjectHandler_OnLevelAssembled;
        LevelEditorColorSchemeSelectorMenu.OnRestoreColorScheme -= LevelEditorColorSchemeSelectorMenu_OnRestoreColorScheme;
        ColorSchemeSelectorPaletteButton.OnSelectColorScheme -= ColorSchemeSelectorPaletteButton_OnSelectColorScheme;
        LevelEditorMusicSelectionMenu.OnRestoreMusicTrack -= LevelEditorMusicSelectionMenu_OnRestoreMusicTrack;
        MusicTrackSelectorButton.OnMusicSelectionChanged -= MusicTrackSelectorButton_OnMusicSelectionChanged;
        TimelineLengthButton.OnTimelineLengthChanged -= TimelineLengthButton_OnTimelineLengthChanged;

        CameraBehavior.Instance.ToggleTopDownCamera();
    }

    private void OnDestroy()
    {
        // Hides the UI only if it is bound to this editor, leaving a UI shown for another editor
        // alone.
        if (Menu<LevelEditorUI>.Instance?.levelEditor == this)
        {
            LevelEditorUI.Hide();
        }

        LevelFinishTrigger.OnLevelFinishTrigger -= LevelFinishTrigger_OnLevelFinishTrigger;
        levelObjectHandler.OnBeatLocal.RemoveListener(LevelObjectHandler_OnBeatLocal);
    }

    /// <summary>
    /// Gates run in order: an open editor menu stops everything. In editing, frame stepping and the
    /// toolbar toggle come next, and closing the toolbar ends the frame. An open toolbar stops the
    /// rest. The mode toggle follows, and all remaining input applies only in the editing state.
    /// </summary>
    void Update()
    {
        if (Menu<LevelEditorMenu>.IsOpen)
        {
            // Don't update when the editor menu is open
            return;
        }

        if (GameManager.Instance.CurrentState == GameManager.GameState.editing)
        {
            if (Input.RewiredPlayer.GetButtonRepeating("Select Frame"))
            {
                CurrentFrame++;
            }
            if (Input.RewiredPlayer.GetNegativeButtonRepeating("Select Frame"))
            {
                CurrentFrame--;
            }

            if (Input.RewiredPlayer.GetButtonDown("Toolbar"))
            {
                if (Menu<LevelEditorToolbarMenu>.IsOpen)
                {
                    LevelEditorToolbarMenu.Hide();
                    return;
                }
                else
                {
                    LevelEditorToolbarMenu.Show();
                }
            }
        }

        if (Menu<LevelEditorToolbarMenu>.IsOpen)
        {
            // Don't update when toolbar is open
            return;
        }

        // Mode change
        if (Input.RewiredPlayer.GetButtonDown("Toggle Editor") || (Input.RewiredPlayer.GetButtonDown("Pause") && GameManager.Instance.CurrentState == GameManager.GameState.playing))
        {
            // Toggle Editor switches between the two modes; Pause only returns from playing to
            // editing.
            if (GameManager.Instance.CurrentState == GameManager.GameState.editing)
            {
                ToPlayMode();
            }
            else if (GameManager.Instance.CurrentState == GameManager.GameState.playing)
            {
                ToEditMode();
            }
        }

        // Everything is locked to edit mode
        if (GameManager.Instance.CurrentState != GameManager.GameState.editing)
        {
            return;
        }

        // Cursor movement
        if (Input.RewiredPlayer.GetNegativeButtonRepeating("Move Horizontal"))
        {
            CurrentCursorPosition += Vector3.left;
        }
        if (Input.RewiredPlayer.GetButtonRepeating("Move Horizontal"))
        {
            CurrentCursorPosition += Vector3.right;
        }
        if (Input.RewiredPlayer.GetButtonRepeating("Move Lateral"))
        {
            CurrentCursorPosition += Vector3.forward;
        }
        if (Input.RewiredPlayer.GetNegativeButtonRepeating("Move Lateral"))
        {
            CurrentCursorPosition += Vector3.back;
        }
        if (Input.RewiredPlayer.GetNegativeButtonRepeating("Move Vertical"))
        {
            CurrentCursorPosition += Vector3.down;
        }
        if (Input.RewiredPlayer.GetButtonRepeating("Move Vertical"))
        {
            CurrentCursorPosition += Vector3.up;
        }
        if (Input.RewiredPlayer.GetNegativeButtonDown("Rotate Level"))
        {
            Rotate(-90f);
            SetDirty();
        }
        if (Input.RewiredPlayer.GetButtonDown("Rotate Level"))
        {
            Rotate(90f);
            SetDirty();
        }

        // Mode dependent stuff
        if (Input.RewiredPlayer.GetButtonDown("Place Object") && config.CanEditTimeline(CurrentTimeline))
        {
            if (currentObjectsToPlace != null)
            {
                // sampled
                levelObjectHandler.PlaceObjects(sampledObjectIds, sampledObjectPositions, CurrentCursorPosition - transform.position, CurrentTimeline, CurrentFrame, config.LockedTimelineIds);
                SetDirty();
            }
            else
            {
                onButtonDownCursorPosition = CurrentCursorPosition;
                IsPlacingDrag = true;
            }
        }
        // On release the pulsing preview is reset to unit scale, and the block type fills the
        // rectangle from the anchor to the cursor.
        if (Input.RewiredPlayer.GetButtonUp("Place Object") && config.CanEditTimeline(CurrentTimeline) && IsPlacingDrag)
        {
            CurrentObjectToPlace.transform.localScale = Vector3.one;
            levelObjectHandler.PlaceObjects(CurrentObjectTypeId, onButtonDownCursorPosition - transform.position, CurrentCursorPosition - transform.position, CurrentTimeline, CurrentFrame, config.LockedTimelineIds);
            IsPlacingDrag = false;
            SetDirty();
        }
        // Removal is a drag like placement: the press anchors it and the release removes over the
        // rectangle in the current timeline and frame.
        if (Input.RewiredPlayer.GetButtonDown("Delete Object") && config.CanEditTimeline(CurrentTimeline))
        {
            onButtonDownCursorPosition = CurrentCursorPosition;
            IsRemovingDrag = true;
        }
        if (Input.RewiredPlayer.GetButtonUp("Delete Object") && config.CanEditTimeline(CurrentTimeline) && IsRemovingDrag)
        {
            levelObjectHandler.RemoveObjects(onButtonDownCursorPosition - transform.position, CurrentCursorPosition - transform.position, CurrentTimeline, CurrentFrame);
            IsRemovingDrag = false;
            SetDirty();
        }

        // Starting a selection cancels any place or remove drag, destroying their rectangles, and
        // drops a previously held selection.
        if (Input.RewiredPlayer.GetButtonDown("Select Objects") && config.CanEditTimeline(CurrentTimeline))
        {
            IsPlacingDrag = false;
            IsRemovingDrag = false;
            IsSelectingDrag = true;
            onButtonDownCursorPosition = CurrentCursorPosition;
            RemoveSelectedObjects();
        }
        if (Input.RewiredPlayer.GetButtonUp("Select Objects") && config.CanEditTimeline(CurrentTimeline) && IsSelectingDrag)
        {
            levelObjectHandler.SelectObjects(onButtonDownCursorPosition - transform.position, CurrentCursorPosition - transform.position, out sampledObjectIds, out sampledObjectPositions, CurrentTimeline, CurrentFrame);
            // An empty selection clears the id field so the setter rebuilds the single-block
            // preview. A non-empty one spawns copies and returns the preview. The copies start
            // stacked at the cursor and are spread by their offsets on the next cursor move.
            if (sampledObjectIds == null || sampledObjectIds.Length == 0)
            {
                var id = CurrentObjectTypeId;
                currentObjectTypeId = -1;
                CurrentObjectTypeId = id;
                RemoveSelectedObjects();
            }
            else
            {
                InstantiateSelectedObjects();
                CurrentObjectToPlace = null;
            }
            IsSelectingDrag = false;
        }

        // Not gated by CanEditTimeline; the CurrentTimeline setter itself skips locked timelines.
        if (Input.RewiredPlayer.GetButtonDown("Select Timeline"))
        {
            CurrentTimeline++;
        }
        if (Input.RewiredPlayer.GetNegativeButtonDown("Select Timeline"))
        {
            CurrentTimeline--;
        }

        // Timeline 0 can never gain or lose frames here. After adding, the frame jumps to
        // LevelFrameCount, which the CurrentFrame setter passes through Wrap.
        if (Input.RewiredPlayer.GetButtonDown("Add Frame") && config.CanEditTimeline(CurrentTimeline) && config.CanAddFrame(levelObjectHandler.MaxFrameCount) && CurrentTimeline != 0)
        {
            levelObjectHandler.AddFrame(CurrentTimeline);
            CurrentFrame = LevelFrameCount;
        }
        if (Input.RewiredPlayer.GetButtonDown("Delete Frame") && config.CanEditTimeline(CurrentTimeline) && config.CanDeleteFrame(levelObjectHandler.MaxFrameCount) && CurrentTimeline != 0)
        {
            levelObjectHandler.RemoveFrame(CurrentTimeline, CurrentFrame);
            CurrentFrame--;
        }

        // Object selection
        if (Input.RewiredPlayer.GetButtonRepeating("Select Object"))
        {
            CurrentObjectTypeId++;
        }
        if (Input.RewiredPlayer.GetNegativeButtonRepeating("Select Object"))
        {
            CurrentObjectTypeId--;
        }

        // Palette selection
        if (Input.RewiredPlayer.GetButtonRepeating("Select Palette"))
        {
            CurrentBasePaletteIndex++;
        }
        if (Input.RewiredPlayer.GetNegativeButtonRepeating("Select Palette"))
        {
            CurrentBasePaletteIndex--;
        }

        // Music Track selection
        if (Input.RewiredPlayer.GetButtonRepeating("Select Music Track"))
        {
            // The setter already calls ChangeMusicTrack with its third argument true; this adds an
            // immediate track change for input-driven stepping.
            CurrentMusicDataEntryIndex++;
            AudioManager.Instance.ChangeMusicTrackImmediate(CurrentMusicIndex, CurrentMusicProgressionIndex);
        }
        if (Input.RewiredPlayer.GetNegativeButtonRepeating("Select Music Track"))
        {
            CurrentMusicDataEntryIndex--;
            AudioManager.Instance.ChangeMusicTrackImmediate(CurrentMusicIndex, CurrentMusicProgressionIndex);
        }

        // Music Variation selection
        if (Input.RewiredPlayer.GetButtonRepeating("Select Music Variation"))
        {
            CurrentMusicProgressionIndex++;
        }
        if (Input.RewiredPlayer.GetNegativeButtonRepeating("Select Music Variation"))
        {
            CurrentMusicProgressionIndex--;
        }


        if (CurrentObjectToPlace != null)
        {
            // Uses realtimeSinceStartup, so the pulse keeps going under a changed time scale. With
            // speed 4 one cycle takes 2π / 4 ≈ 1.57 s.
            CurrentObjectToPlace.transform.localScale = Vector3.one * (offset + Mathf.Sin(Time.realtimeSinceStartup * speed) * amplitude / 2f);
        }
    }



    /// <summary>
    /// Stays subscribed while playing, so finishing the level in play mode marks it ready for
    /// upload.
    /// </summary>
    private void LevelFinishTrigger_OnLevelFinishTrigger(string currentLevelId, LevelFinishTrigger triggerRef)
    {
        levelObjectHandler.levelData.status = LevelData.LevelStatus.readyToUpload;
    }

    /// <summary>
    /// Only persisted lengths are applied; previews from the button are ignored. The frame is reset
    /// to 0.
    /// </summary>
    private void TimelineLengthButton_OnTimelineLengthChanged(int timelineLength, bool persist)
    {
        if (persist)
        {
            CurrentTimelineLength = timelineLength;
            CurrentFrame = 0;
        }
    }

    /// <summary>
    /// Restore point for palette previews: a persisted choice commits both values, while a preview
    /// records the current index before switching so a restore can go back.
    /// </summary>
    private int prevBasePaletteIndex = -1;
    private void ColorSchemeSelectorPaletteButton_OnSelectColorScheme(Palette palette, bool persist)
    {
        if (persist)
        {
            CurrentBasePaletteIndex = palette.GetPaletteIndex();
            prevBasePaletteIndex = CurrentBasePaletteIndex;
        }
        else
        {
            prevBasePaletteIndex = CurrentBasePaletteIndex;
            CurrentBasePaletteIndex = palette.GetPaletteIndex();
        }
    }

    private int prevMusicDataEntryIndex = -1;
    private int prevMusicProgressionIndex = -1;
    /// <summary>
    /// Follows the same persist/preview pattern for the track and its progression. After a
    /// persisted choice, a timeline length that is not a multiple of the entry's timeSignatureUpper
    /// opens the length menu. For example, 10 % 4 = 2 opens it, while 8 % 4 = 0 closes the music
    /// and toolbar menus.
    /// </summary>
    private void MusicTrackSelectorButton_OnMusicSelectionChanged(int musicEntryIndex, int musicProgressionIndex, bool persist)
    {
        if (persist)
        {
            CurrentMusicDataEntryIndex = musicEntryIndex;
            prevMusicDataEntryIndex = CurrentMusicDataEntryIndex;
            CurrentMusicProgressionIndex = musicProgressionIndex;
            prevMusicProgressionIndex = CurrentMusicProgressionIndex;

            if (CurrentTimelineLength % config.MusicData.MusicDataEntries[CurrentMusicDataEntryIndex].timeSignatureUpper != 0)
            {
                LevelEditorTimelineLengthMenu.Show(true);
            }
            else
            {
                LevelEditorMusicSelectionMenu.Hide();
                LevelEditorToolbarMenu.HideDelayed(1);
            }
        }
        else
        {
            prevMusicDataEntryIndex = CurrentMusicDataEntryIndex;
            CurrentMusicDataEntryIndex = musicEntryIndex;
            prevMusicProgressionIndex = CurrentMusicProgressionIndex;
            CurrentMusicProgressionIndex = musicProgressionIndex;
        }
    }

    /// <summary>
    /// Restores the index from the last preview, going through the setter so the palette reload and
    /// event happen.
    /// </summary>
    private void LevelEditorColorSchemeSelectorMenu_OnRestoreColorScheme()
    {
        if (CurrentBasePaletteIndex != prevBasePaletteIndex)
        {
            CurrentBasePaletteIndex = prevBasePaletteIndex;
        }
    }

    /// <summary>
    /// Restores the entry first, since the progression setter wraps against the selected entry.
    /// </summary>
    private void LevelEditorMusicSelectionMenu_OnRestoreMusicTrack()
    {
        if (CurrentMusicDataEntryIndex != prevMusicDataEntryIndex)
        {
            CurrentMusicDataEntryIndex = prevMusicDataEntryIndex;
        }
        if (CurrentMusicProgressionIndex != prevMusicProgressionIndex)
        {
            CurrentMusicProgressionIndex = prevMusicProgressionIndex;
        }
    }


    /// <summary>
    /// Relays each beat as a frame change so the UI follows playback.
    /// </summary>
    private void LevelObjectHandler_OnBeatLocal(AudioManager.TimelineInfo timelineInfo)
    {
        OnSelectedFrameChanged?.Invoke(CurrentFrame);
    }

    /// <summary>
    /// A reassembled level gets beat behaviour switched off again and the stored progression
    /// reapplied to the audio.
    /// </summary>
    private void LevelObjectHandler_OnLevelAssembled(string levelId)
    {
        levelObjectHandler.SetBeatBehaviour(false);
        AudioManager.Instance.SetParameter("progression", config.MusicData.MusicDataEntries[CurrentMusicDataEntryIndex].progressionParameters[CurrentMusicProgressionIndex]);
    }

    private void ToEditMode()
    {
        GameManager.Instance.LevelEditorBackToEditMode();
        CurrentFrame = 0;
        LevelEditorUI.SetAlpha(1f);
    }

    /// <summary>
    /// Runs the OnDisable cleanup directly before handing over to the game manager and hiding the
    /// editor UI.
    /// </summary>
    private void ToPlayMode()
    {
        OnDisable();
        AudioManager.Instance.SetParameter("exit_loop", 1);
        GameManager.Instance.LevelEditorPlayLevel();
        LevelEditorUI.SetAlpha(0f);

    }

    /// <summary>
    /// Does nothing if either sampled array is null. Otherwise it clears any previous copies and
    /// takes one pooled object per sampled id, all placed at the cursor.
    /// </summary>
    private void InstantiateSelectedObjects()
    {
        if (sampledObjectIds == null)
            return;
        if (sampledObjectPositions == null)
            return;

        RemoveSelectedObjects();
        List<LevelObject> objects = new List<LevelObject>();
        for (int i = 0; i < sampledObjectIds.Length; i++)
        {
            var currentObject = GameManager.Instance.GetObjectFromPool(sampledObjectIds[i]).GetComponent<LevelObject>();
            currentObject.transform.SetParent(null);
            currentObject.gameObject.SetActive(true);
            currentObject.SetActiveInScene(true);
            currentObject.SetActiveOnFrame(true);
            currentObject.transform.position = CurrentCursorPosition;
            objects.Add(currentObject);
        }
        currentObjectsToPlace = objects.ToArray();
    }

    /// <summary>
    /// Resets each copy's scale before returning it to the pool, then clears the array so the
    /// single-block preview path applies again.
    /// </summary>
    private void RemoveSelectedObjects()
    {
        if (currentObjectsToPlace == null)
            return;

        foreach (var currentObject in currentObjectsToPlace)
        {
            if (currentObject != null)
            {
                currentObject.transform.localScale = Vector3.one;
                GameManager.Instance.ReturnToPool(currentObject);
            }
        }
        currentObjectsToPlace = null;
    }

    private void Rotate(float angle)
    {
        // The level turns about a point one unit below the handler, while the preview, cursor and
        // player turn about the handler's position.
        levelObjectHandler.RotateLevelAroundPoint(levelObjectHandler.transform.position - Vector3.up, angle);
        // The preview turns with the level; while a copied selection is held there is none.
        if (CurrentObjectToPlace != null)
        {
            CurrentObjectToPlace.transform.RotateAround(levelObjectHandler.transform.position, Vector3.up, angle);
            CurrentObjectToPlace.transform.localRotation = Quaternion.identity;
            CurrentObjectToPlace.transform.RoundPosition();
        }
        // The cursor turns about the same point as the preview and can be refused if it falls
        // outside the new bounds.
        Vector3 cursor = levelObjectHandler.transform.position + Quaternion.AngleAxis(angle, Vector3.up) * (CurrentCursorPosition - levelObjectHandler.transform.position);
        cursor.RoundPosition();
        CurrentCursorPosition = cursor;
        // The player is rotated and rounded like the preview so it stays aligned with the level.
        PlayerManager.Instance.MainPlayer.transform.RotateAround(levelObjectHandler.transform.position, Vector3.up, angle);
        PlayerManager.Instance.MainPlayer.transform.localRotation = Quaternion.identity;
        PlayerManager.Instance.MainPlayer.transform.RoundPosition();
    }

    /// <summary>
    /// Any edit revokes the finished status and requires another save before upload.
    /// </summary>
    private void SetDirty()
    {
        levelObjectHandler.levelData.status = LevelData.LevelStatus.workInProgress;
        isDirty = true;
    }

    /// <summary>
    /// Re-enables the editor maps that SaveLevel disabled. It serializes the scene relative to one
    /// unit below this object, zeroes the anchor, renames the level and writes it as JSON named by
    /// the level id into the user content folder. The status is left unchanged, so a finished level
    /// stays ready to upload.
    /// </summary>
    private void SaveLevelCallback(string name)
    {
        SetEditorControllerMaps(true);

        levelObjectHandler.levelData.SerializeSceneObjects(gameObject, transform.position - Vector3.up, LevelData.OptimizationMode.DontOptimize);
        levelObjectHandler.levelData.anchorPoint = Vector3.zero;
        levelObjectHandler.levelData.name = name;

        var fileName = levelObjectHandler.levelData.id;
        var levelDef = new LevelDef(levelObjectHandler.levelData);
        levelDef.Save(Path.Combine(LevelDataHandler.UgcLevelDataFolderPath, fileName + ".json"));
        OnLevelDataChanged?.Invoke(levelObjectHandler.levelData);
        isDirty = false;
        UserNotificationHandler.Instance.DoSave();
    }

    private void SaveLevelCancelCallback()
    {
        SetEditorControllerMaps(true);
    }

    /// <summary>
    /// Centres the rectangle between the two corners and sizes it to cover both end cells. For
    /// example, from (0, 0, 0) to (3, 0, -2) gives centre (1.5, 0, -1) and scale (4, 1, 3). Height
    /// is always 1, and the grids are created without a parent, so local and world positions
    /// coincide.
    /// </summary>
    private void UpdateGridTransform(Transform grid, Vector3 from, Vector3 to)
    {
        grid.localPosition = from + (to - from) / 2f;

        grid.localScale = new Vector3(Mathf.Abs(to.x - from.x) + 1, 1, Mathf.Abs(to.z - from.z) + 1);
    }

    public void SetEditorControllerMaps(bool state)
    {
        Input.RewiredPlayer.controllers.maps.SetMapsEnabled(state, LevelEditorControllerMapId);
    }

    /// <summary>
    /// Clears editor-placed objects, then the editor's timelines and frames, on the handler.
    /// </summary>
    public void CleanUp()
    {
        levelObjectHandler.CleanUpEditorObjects();
        levelObjectHandler.CleanUpEditorTimelinesAndFrames();
    }

    /// <summary>
    /// Must run before the editor is used, since it supplies config. The cursor starts two units
    /// right of the player, which is moved to one unit up, and goes through the bounds check. The
    /// palette name is carried over into new level data, which also inherits the old state-system
    /// settings.
    /// </summary>
    public void Init(PlayerBehavior playerRef, RuntimeLevelEditorConfig config, bool createNewLevelData)
    {
        this.config = config;
        playerRef.MovePlayerToPosition(Vector3.up, false, false);
        CurrentCursorPosition = playerRef.transform.position + Vector3.right + Vector3.right;

        if (Menu<LevelEditorUI>.IsOpen)
        {
            if (Menu<LevelEditorUI>.Instance.levelEditor != this)
            {
                LevelEditorUI.Hide();
                LevelEditorUI.Show(this);
            }
        }
        else
        {
            LevelEditorUI.Show(this);
        }

        var lastBasePaletteName = CurrentBasePaletteName;

        if (createNewLevelData)
        {
            CleanUp();

            var oldData = levelObjectHandler.levelData;
            var newData = levelObjectHandler.CreateNewLevel($"New Level");
            newData.type = LevelData.LevelType.UserGenerated;

            newData.useStateSystem = oldData.useStateSystem;
            newData.initialState = oldData.initialState;
            newData.levelStates = oldData.levelStates;
            // Cleared so the music setters below write the track into the new level data.
            currentMusicDataEntryIndex = -1;
        }

        // The order matters: the entry setter picks a progression, then the explicit lookup below
        // overrides it from the level data.
        CurrentMusicIndex = levelObjectHandler.levelData.GetMusicLevelIndex();
        int musicProgressionIndex;
        if (config.MusicData.MusicDataEntries[CurrentMusicDataEntryIndex].GetProgressionIndex(levelObjectHandler.levelData.GetMusicProgression(), out musicProgressionIndex))
        {
            CurrentMusicProgressionIndex = musicProgressionIndex;
        }
        else
        {
            CurrentMusicProgressionIndex = 0;
        }
        // Written straight to the level data, bypassing the setter's reload and event; the
        // explicit event below refreshes the UI instead.
        levelObjectHandler.levelData.basePaletteName = lastBasePaletteName;

        CurrentObjectTypeId = 0;
        // Equal to the handler's frame count, so no frames are added; this only syncs the length
        // field and the level data.
        CurrentTimelineLength = LevelFrameCount;

        OnBasePaletteChanged?.Invoke(CurrentBasePaletteName); // To refresh UI values
        OnLevelDataChanged?.Invoke(levelObjectHandler.levelData); // To refresh UI values
        OnTimelineLengthChanged?.Invoke(CurrentTimelineLength); // To refresh UI values   
        OnSelectedFrameChanged?.Invoke(CurrentFrame);
        OnSelectedTimelineChanged?.Invoke(CurrentTimeline);
        SetEditorControllerMaps(true);
    }

    /// <summary>
    /// Disables the editor maps so text entry does not drive the editor; both callbacks re-enable
    /// them.
    /// </summary>
    public void SaveLevel()
    {
        SetEditorControllerMaps(false);
        TextInputMenu.Show(levelObjectHandler.levelData.name, SaveLevelCallback, SaveLevelCancelCallback);
    }

    /// <summary>
    /// Requires a saved level that was played to the finish since its last edit. The spinner is
    /// hidden in both the success and the failure branch of the upload.
    /// </summary>
    public void UploadLevel()
    {
        if (IsDirty)
        {
            Debug.LogFormat($"Local changes must be saved before being able to upload");
            return;
        }

        if (!IsReadyToUpload)
        {
            Debug.LogFormat($"Level is not set to final and can't be uploaded yet");
            return;
        }
        SpinnerMenu.Show();
        Singleton<APIManager>.Instance.API.Then(login =>
        {
            login.Result.CreateLevel(new LevelDef(levelObjectHandler.levelData)).Then(upload =>
            {
                if (!upload.IsFaulted)
                {
                    Singleton<UserNotificationHandler>.Instance.Display("Uploaded Successfully!", 1f);
                    Debug.LogFormat("Level \"{0}\" successfully uploaded", levelObjectHandler.levelData.name);
                }
                else
                {
                    Singleton<UserNotificationHandler>.Instance.Display("Error uploading...", 1f);
                    Debug.LogError(upload.Exception);
                }
                SpinnerMenu.Hide();
            });
        });

    }

    /// <summary>
    /// The grey box uses the same centre and size as the cursor bounds check, so it shows where the
    /// cursor may go.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawCube(CurrentCursorPosition, Vector3.one);
        Gizmos.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        Gizmos.DrawCube(transform.position + CurrentFacing * config.LevelEditorBounds.extents.x / 2, config.LevelEditorBounds.size);
    }
}
