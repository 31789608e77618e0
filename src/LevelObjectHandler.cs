/*
 * Steps one level's objects in time with the music and builds, edits and tears the level down.
 * Beat and beat-marker events from AudioManager advance CurrentFrame. Its setter shows, on each
 * active timeline, the frame picked by the global frame modulo that timeline's frame count.
 * Timelines are children of a "Timelines" transform, and each child of a timeline is one frame;
 * RegisterLevelObject files every LevelObject into a timeline→frame→objects dictionary that frame
 * stepping, state queries and endless mode all read. Level states choose which timelines are on,
 * and endless mode treats states as segments joined by connectors. Init resets frame state and
 * starts the assemble coroutine that drops objects into place and turns beat behaviour on, while
 * Unload runs the reverse animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Sirenix.OdinInspector;
using UnityEngine;

public class LevelObjectHandler : MonoBehaviour
{
    [Header("Level Start")]
    [SerializeField] private bool playLevelStartAnimation = true;
    /// <summary>
    /// Multiplied by TimePerBeat in LevelStartAnimationTimeAbsolute, so the value counts beats: 4
    /// at 0.5 s per beat gives a 2 s assemble animation.
    /// </summary>
    [SerializeField] private float levelStartAnimationTimePercent = 4f;
    /// <summary>
    /// Also counted in beats through TimePerBeat, giving the total length of the disassemble
    /// animation.
    /// </summary>
    [SerializeField] private float levelEndAnimationTimePercent = 4f;
    /// <summary>
    /// Beats each object takes for its own move; start delays are spread over the total time minus
    /// this duration, so the last object finishes exactly at the end.
    /// </summary>
    [SerializeField] private float individualDurationPercent = 1f;
    /// <summary>
    /// Height above its resting position at which each object starts when the level assembles.
    /// </summary>
    [SerializeField] private float yOffsetAssemble = 10f;
    /// <summary>
    /// Height each object rises to while the level disassembles.
    /// </summary>
    [SerializeField] private float yOffsetDisassemble = 10f;

    /// <summary>
    /// Percent relative to time per beat
    /// </summary>
    [SerializeField] private float toggleObjectPercentOffest = 0.2f;
    /// <summary>
    /// The coroutines yield a frame after every this many objects, spreading work on large levels
    /// over several frames; it has to be above zero because it is used as an integer modulo
    /// divisor.
    /// </summary>
    [SerializeField] private int maxObjectsPerFrame = 100;

    /// <summary>
    /// Chooses how CurrentFrame shows frames: true toggles registered LevelObjects through the
    /// cached timeline/frame dictionary, false activates frame GameObjects directly; outside play
    /// mode the dictionary path is taken whatever this is set to.
    /// </summary>
    public static bool UseOptimizedSystem=true;

    /// <summary>
    /// Non-null while an assemble animation runs; Init returns early while it is set, so two
    /// assemblies never overlap.
    /// </summary>
    private Coroutine assembleAnimationCoroutine;
    /// <summary>
    /// Non-null while disassembling; Unload ignores repeat calls while it is set, and Init stops it
    /// before assembling.
    /// </summary>
    private Coroutine disassembleAnimationCoroutine;

    /// <summary>
    /// True from the start of the assemble animation until the disassemble animation finishes.
    /// </summary>
    public bool IsActive { get; private set; }
    /// <summary>
    /// While set, the first beat (or marker) only clears this flag instead of stepping, so frame 0
    /// stays up for a full beat; on that beat Beat is not called, so no beat events go out either.
    /// </summary>
    private bool initialBeatDelay = true;

    public delegate void BeatDelegate();
    /// <summary>
    /// Static, so listeners hear beats from whichever handler is stepping; Beat raises it only when
    /// sendBeatEvent is set.
    /// </summary>
    public static AudioManager.BeatEvent OnBeat = new AudioManager.BeatEvent();
    /// <summary>
    /// Relays every off-beat from AudioManager, independent of the beat behaviour flags.
    /// </summary>
    public static AudioManager.BeatEvent OnOffBeat = new AudioManager.BeatEvent();
    /// <summary>
    /// Per-instance counterpart of OnBeat, raised in Beat when sendLocalBeatEvent is set.
    /// </summary>
    public AudioManager.BeatEvent OnBeatLocal = new AudioManager.BeatEvent();
    public AudioManager.BeatEvent OnSubBeat = new AudioManager.BeatEvent();
    public delegate void LevelAssembleEvent(string levelId);
    /// <summary>
    /// Raised with the level id at the end of LevelAssemble, after objects are in place and beat
    /// behaviour is on.
    /// </summary>
    public static event LevelAssembleEvent OnLevelAssembled;

    /// <summary>
    /// Raised with the level id and the returnToPool flag once the disassemble animation has hidden
    /// all objects.
    /// </summary>
    public static Action<string, bool> OnLevelDisassembled;

    public float LevelStartAnimationTimeAbsolute  {
        get => TimePerBeat * levelStartAnimationTimePercent;
    }

    public float LevelEndAnimationTimeAbsolute {
        get => TimePerBeat * levelEndAnimationTimePercent;
    }

    private float individualDurationAbsolute {
        get => TimePerBeat * individualDurationPercent;
    }

    [SerializeField] private bool randomPosition;

    private string m_levelId;
    /// <summary>
    /// Falls back to the currently loaded level's id until SetLevelId assigns one; an empty id
    /// counts as unset and is looked up again on every read.
    /// </summary>
    public string levelId {
        get {
            if(string.IsNullOrEmpty(m_levelId)) {
                m_levelId = LevelDataHandler.CurrentLevelData.id;
            }
            return m_levelId;
        }
        private set => m_levelId = value;
    }

    private LevelData m_leveldata;
    /// <summary>
    /// Loaded lazily by levelId, so reading it before SetLevelId binds the handler to whatever
    /// level LevelDataHandler currently holds.
    /// </summary>
    public LevelData levelData {
        get {
            if(m_leveldata == null) {
                m_leveldata = LevelDataHandler.GetLevelData(levelId);
            }
            return m_leveldata;
        }
        private set => m_leveldata = value;
    }


    /// <summary>
    /// Background thread that reorders allLevelObjects after a hub level disassembles; both
    /// animations wait until it is no longer alive before copying the list.
    /// </summary>
    private Thread sortingThread;

    // The GameObject frames need to be parented to, so we can easily handle frames in timelines
    private Transform m_TimelineParent;
    /// <summary>
    /// Finds or creates the "Timelines" child on first use; every timeline GameObject sits under
    /// it, and the new container is placed at world origin before being parented.
    /// </summary>
    public Transform timelineParent {
        get {
            if(m_TimelineParent == null) {
                m_TimelineParent = transform.Find("Timelines");
                if(m_TimelineParent == null) {
                    m_TimelineParent = new GameObject("Timelines").transform;
                    m_TimelineParent.position = Vector3.zero;
                    m_TimelineParent.parent = transform;
                }
            }
            return m_TimelineParent;
        }
    }

    // all the objects that are in a level, trigger or interactable objects in any timeline
    [NonSerialized] private List<LevelObject> allLevelObjects = new List<LevelObject>();

    /// <summary>
    /// -1 means the cached frame count must be recomputed; Init, AddFrame and RemoveFrame reset it.
    /// </summary>
    private int m_maxFrameCount = -1;
    /// <summary>
    /// User-generated levels with a positive timelineLength use it directly. Otherwise the count is
    /// the least common multiple of every timeline's child count, so all timelines line up again at
    /// the wrap: timelines with 2 and 3 frames give 6 global frames.
    /// </summary>
    public int MaxFrameCount {
        get {
            if(levelData.type == LevelData.LevelType.UserGenerated && timelineLength > 0) {
                return timelineLength;
            }
            if(m_maxFrameCount < 0) {
                int[] childCounts = new int[timelineParent.childCount];
                for(int i = 0; i < timelineParent.childCount; i++) {
                    childCounts[i] = timelineParent.GetChild(i).childCount;
                }
                m_maxFrameCount = MathFunctions.LeastCommonMultiple(childCounts);
            }

            return m_maxFrameCount;
        }
    }

    MusicTrackDataContainer m_musicData;
    /// <summary>
    /// Cached on first read from MusicTrackDataContainer.musicTrackData.
    /// </summary>
    public MusicTrackDataContainer musicData {
        get {
            if (m_musicData == null) {
                m_musicData = MusicTrackDataContainer.musicTrackData;
            }
            return m_musicData;
        }
    }

    private float m_deltaTimeSinceStartup;
    /// <summary>
    /// Real seconds since RestartTimer or Play last stored the startup time;
    /// Time.realtimeSinceStartup ignores Time.timeScale.
    /// </summary>
    public float currentTime {
        get {
            return Time.realtimeSinceStartup - m_deltaTimeSinceStartup;
        }
    }

    private float m_bpm;
    /// <summary>
    /// In play mode this reads the AudioManager tempo, and m_bpm is only returned in edit mode.
    /// Setting it restarts the timer before storing the value.
    /// </summary>
    public float bpm {
        get {
            if (Application.isPlaying)
                return Singleton<AudioManager>.Instance.Bpm;
            else
                return m_bpm;
        }

        set {
            RestartTimer();
            m_bpm = value;
        }
    }

    /// <summary>
    /// Seconds per beat from the AudioManager; every animation duration in this class is a multiple
    /// of it.
    /// </summary>
    public float TimePerBeat {
        get {
            return Singleton<AudioManager>.Instance.TimePerBeat;
        }
    }

    public int CurrentSubBeat { get; private set; }

    /// <summary>
    /// Gates Beat's raising of OnBeat; SetBeatBehaviour sets this, sendLocalBeatEvent,
    /// stepFrameOnBeat and handleFirstBeat together.
    /// </summary>
    private bool sendBeatEvent = false;
    private bool sendLocalBeatEvent = false;
    /// <summary>
    /// Copied from the level data in SetLevelId and also switched by SetBeatBehaviour; while set,
    /// each beat after the first advances CurrentFrame through Beat.
    /// </summary>
    private bool stepFrameOnBeat = false;
    /// <summary>
    /// While set, beat markers advance CurrentFrame and Beat skips its own stepping, although it
    /// still sends beat events.
    /// </summary>
    private bool stepFrameOnBeatMarker = false;
    /// <summary>
    /// Lets HandleOnFirstBeat reset the frame to 0 and re-enable beat behaviour; it is cleared when
    /// disassembling starts.
    /// </summary>
    private bool handleFirstBeat = false;
    /// <summary>
    /// Objects placed through PlaceObject, detached and hidden again by CleanUpEditorObjects.
    /// </summary>
    private List<LevelObject> objectsPlacedInEditMode = new List<LevelObject>();
    /// <summary>
    /// Frame GameObjects created by AddFrame, destroyed by CleanUpEditorTimelinesAndFrames.
    /// </summary>
    private List<GameObject> framesPlacedInEditMode = new List<GameObject>();

    /// <summary>
    /// Fixed global frame count for user-generated levels; zero or less falls back to the least
    /// common multiple of the timelines' frame counts.
    /// </summary>
    public int timelineLength;

    /// <summary>
    /// Counts wraps of CurrentFrame from the last frame back to 0; Init does not reset it.
    /// </summary>
    private int cycles;
    public int Cycles {
        get {
            return cycles;
        }
    }

    private int m_currentFrame;
    /// <summary>
    /// Any negative value becomes MaxFrameCount - 1, and any value at or above MaxFrameCount
    /// becomes 0 and increments Cycles. Each active timeline then shows frame value modulo its own
    /// frame count, so global frame 5 on a 4-frame timeline shows frame 1.
    /// </summary>
    public int CurrentFrame {
        get {
            return m_currentFrame;
        }
        set {
            if(value < 0) {
                value = MaxFrameCount - 1;
            }
            else if(value >= MaxFrameCount) {
                value = 0;
                cycles++;
            }
            m_currentFrame = value;
            int transformChildCount, targetChild;
            foreach (var pair in TimelinesDict) {
                if(pair.Value.gameObject.activeSelf) {
                    // With the state system on, outside hub levels and before endless mode is
                    // running, timelines not listed in the current state are not stepped even if
                    // their GameObject is active; in endless mode every active segment steps.
                    if(levelData.type != LevelData.LevelType.hub && levelData.useStateSystem && !endlessModeInitialized && !CurrentLevelState.activeTimelineIds.Contains(pair.Key))
                        continue;

                    transformChildCount = pair.Value.transform.childCount;

                    // A timeline with zero or one frame never switches, so it is skipped.
                    if(transformChildCount <= 1) {
                        continue;
                    }

                    // Once a non-looping timeline has settled on its last frame, it is skipped on
                    // every later step until Init clears the flag.
                    if(pair.Value.AlreadyOnLastFrame == false) {
                        // Marks the cycle complete once the global frame reaches the timeline's
                        // last frame index: with 4 frames, any value of 3 or more sets it, and
                        // only Init clears it.
                        if ((float)value / (transformChildCount - 1) >= 1) {
                            pair.Value.CompletedCycle = true;
                        }

                        if(UseOptimizedSystem || !Application.isPlaying) {
                            // Before any LevelObject is registered the dictionary is null, and the
                            // setter returns here, so later timelines and the physics sync below
                            // are skipped too.
                            if (timelinesFramesObjectsDict == null)
                                return;
                            // cachedFramesDict is a shared field reused as the out target for each
                            // timeline's frame map.
                            if (timelinesFramesObjectsDict.TryGetValue(pair.Key, out cachedFramesDict)) {

                                // A DontLoop timeline that has completed its cycle is pinned to
                                // its last frame and flagged so the check above skips it from then
                                // on.
                                if (pair.Value.DontLoop && pair.Value.CompletedCycle) {
                                    targetChild = transformChildCount - 1;
                                    pair.Value.AlreadyOnLastFrame = true;
                                }
                                else {
                                    // Frames are chosen by modulo of the frame count,
                                    // e.g. global frame 7 on a 3-frame timeline shows frame 1.
                                    targetChild = value % transformChildCount;
                                }
                                // Keys are the FrameId values objects registered with, compared to
                                // the target child index. Objects of the target frame are switched
                                // on and all others off, and SetActiveOnFrame is called only when
                                // an object's state actually changes.
                                foreach (var childPair in cachedFramesDict) {
                                    if (childPair.Key == targetChild) {
                                        foreach (LevelObject levelObj in childPair.Value) {
                                            if (levelObj.ActiveOnFrame == false)
                                                levelObj.SetActiveOnFrame(true);
                                        }
                                    }
                                    else {
                                        foreach (LevelObject levelObj in childPair.Value) {
                                            if (levelObj.ActiveOnFrame)
                                                levelObj.SetActiveOnFrame(false);
                                        }
                                    }
                                }
                            }
                        }
                        else {
                            // Activates exactly one frame child per timeline and deactivates every
                            // other frame child.
                            for (int i = 0; i < transformChildCount; i++) {
                                if (pair.Value.DontLoop && pair.Value.CompletedCycle) {
                                    pair.Value.transform.GetChild(i).gameObject.SetActive(i == transformChildCount - 1);
                                }
                                else {
                                    pair.Value.transform.GetChild(i).gameObject.SetActive(i == (value % transformChildCount));
                                }
                            }
                        }
                    }
                }
            }
            
            
            //      Timelines haven't transform sync checkboxes enabled.  
            //      This line syncs Physic Engine with Transform changes for object relying on Unity Physic Engine. Notably The Player.
            Physics.SyncTransforms();

        }
    }

    private Dictionary<int, SerializableTimeline> timelinesDict;
    /// <summary>
    /// Built lazily from the SerializableTimeline components on the children of timelineParent and
    /// keyed by their Id; children without the component are skipped, and two timelines with the
    /// same Id make Dictionary.Add throw.
    /// </summary>
    public Dictionary<int, SerializableTimeline> TimelinesDict {
        get {
            if (timelinesDict == null) {
                timelinesDict = new Dictionary<int, SerializableTimeline>();
                foreach (System.Object timeline in timelineParent) {
                    var timelineScript = ((Transform)timeline).gameObject.GetComponent<SerializableTimeline>();
                    if(timelineScript != null) {
                        timelinesDict.Add(timelineScript.Id, timelineScript);
                    }
                }
            }
            return timelinesDict;
        }
        set {
            timelinesDict = value;
        }
    }

    /// <summary>
    /// Call after adding or removing timeline GameObjects so TimelinesDict is rebuilt on its next
    /// read.
    /// </summary>
    public void RefreshTimelinesDict() {
        timelinesDict = null;
    }

    /// <summary>
    /// Drops the cached list so AllLevelObjectsOfCurrentState is rebuilt from current timeline
    /// flags; CurrentLevelStateId calls this after switching timelines.
    /// </summary>
    public void RefreshObjectsOfState() {
        allLevelObjectsOfCurrentState = null;
    }

    /// <summary>
    /// With the state system on, only state membership counts; otherwise the timeline GameObject's
    /// active flag decides, and an id with no timeline counts as active.
    /// </summary>
    public bool IsTimelineActive(int timelineId) {
        if(levelData.useStateSystem) {
            return CurrentLevelState.activeTimelineIds.Contains(timelineId);
        }
        else if (TimelinesDict.TryGetValue(timelineId, out var timeline)) {
            return TimelinesDict[timelineId].gameObject.activeSelf;
        }
        return true;
    }

    /// <summary>
    /// Filled in the same enumeration order as TimelineIds, so index i in both arrays refers to one
    /// timeline as long as TimelinesDict is unchanged between the reads.
    /// </summary>
    public string[] TimelineNames {
        get {
            string[] names = new string[TimelinesDict.Count];
            int index = 0;
            foreach(var pair in TimelinesDict) {
                names[index] = pair.Value.name;
                index++;
            }
            return names;
        }
    }

    public int[] TimelineIds {
        get {
            int[] ids = new int[TimelinesDict.Count];
            int index = 0;
            foreach (var pair in TimelinesDict) {
                ids[index] = pair.Key;
                index++;
            }
            return ids;
        }
    }

    // endless mode
    private bool endlessModeInitialized;
    public bool EndlessModeInitialized {
        get => endlessModeInitialized;
    }

    /// <summary>
    /// Segment the player came from; GetSegmentIdByConnectionType avoids drawing it, and
    /// RemoveOldSegments hides it on the next crossing.
    /// </summary>
    private int prevSegmentId;
    /// <summary>
    /// Segment the player is in; connector triggers belonging to it are ignored.
    /// </summary>
    private int currentSegmentId;
    private int nextSegmentId;
    private List<int> nextSegmentIds; // segments set up beside the current one
    /// <summary>
    /// Segment ids entered, in order, starting with the initial state.
    /// </summary>
    private Queue<int> segmentHistory;
    public GameObject[] allObjectsOfLevel { get; private set; }
    /// <summary>
    /// Timeline id → frame id → objects registered in that frame, filled by RegisterLevelObject; it
    /// is null until the first registration.
    /// </summary>
    Dictionary<int, Dictionary<int, List<LevelObject>>> timelinesFramesObjectsDict;

    /// <summary>
    /// Filled by InitEndlessMode with one entry per connector that has an in connection, so a state
    /// with several matching connectors is drawn more often.
    /// </summary>
    private Dictionary<int, List<int>> endlessModeInDict; // key = type of connection, value = state ids
    /// <summary>
    /// Holds one entry per out connector, so the random first direction in InitEndlessMode favours
    /// types that occur more often in the initial segment.
    /// </summary>
    private Dictionary<int, List<int>> endlessModeOutListDict; // key = layoutId, value = type of possible outConnections
    private Dictionary<int, List<EndlessModeConnectorTrigger>> endlessModeConnectorDict; // key = layoutId, value = list of connectors
    /// <summary>
    /// Lets the trigger handler tell which segment a crossed connector belongs to; a connector
    /// reached through the timelines of two states would make Add throw.
    /// </summary>
    private Dictionary<EndlessModeConnectorTrigger, int> endlessModeConnectorSegmentIdDict; // key = connector, value = layoutId
    /// <summary>
    /// Seeded from GameManager.Seed in InitEndlessMode, so the same seed and the same crossings
    /// yield the same segment sequence.
    /// </summary>
    private System.Random random;

    private int endlessModeRandomSeed {
        get => Singleton<GameManager>.Instance.Seed;
    }

    List<LevelObject> allLevelObjectsOfCurrentState;
    public List<LevelObject> AllLevelObjects {
        get => allLevelObjects;
    }

    /// <summary>
    /// Built lazily from the registered objects of every timeline whose CurrentlyActiveInState is
    /// set; it enumerates timelinesFramesObjectsDict, so at least one object must be registered
    /// first.
    /// </summary>
    public List<LevelObject> AllLevelObjectsOfCurrentState {
        get {
            if (allLevelObjectsOfCurrentState == null) {
                allLevelObjectsOfCurrentState = new List<LevelObject>();
                foreach (var timelineFramePair in timelinesFramesObjectsDict) {
                    if (TimelinesDict[timelineFramePair.Key].CurrentlyActiveInState == false)
                        continue;
                    foreach (var pair in timelineFramePair.Value) {
                        foreach (var levelObj in pair.Value) {
                            allLevelObjectsOfCurrentState.Add(levelObj);
                        }
                    }
                }
            }
            return allLevelObjectsOfCurrentState;
        }
    }

    /// <summary>
    /// Resolved from levelData on every read, so it follows CurrentLevelStateId immediately.
    /// </summary>
    public LevelData.LevelState CurrentLevelState { get => levelData.GetState(CurrentLevelStateId); }
    private int currentLevelStateId;
    [ShowInInspector]
    public int CurrentLevelStateId {
        get {
            return currentLevelStateId;
        }
        set {
            var newLevelState = levelData.GetState(value);
            if (newLevelState == null) {
                Debug.LogErrorFormat("Target state with id {0} does not exist.", value);
                return;
            }
            
            currentLevelStateId = value;

            // Activate only specified timelines and deactivate the rest
            #region timeline on/off
            LevelData.SerializedGameProgression[] progressionArray = null;
            bool progressionFound = false;
            LevelData.SerializedGameProgression.AffectedTimeline affectedTimeline = null;
            foreach (var kvp in TimelinesDict) {
                // Timelines with progression requirements can be overridden by save data in play
                // mode; in edit mode they use the state's own list.
                if (levelData.HasFlagRequirement(kvp.Key, ref progressionArray)) {
                    if (Application.isPlaying) {
                        progressionFound = false;
                        // Walks the requirements from last to first, so the last-listed met
                        // requirement that names this timeline decides; progressionFound makes
                        // every later match be ignored.
                        for (int j = progressionArray.Length - 1; j >= 0; j--) {
                            if (progressionArray[j].IsRequirementMet(SaveDataHandler.saveData) && progressionFound == false) {
                                // if you found and met a requirement, check if the timeline is affected
                                if (progressionArray[j].GetAffectedTimeline(kvp.Key, ref affectedTimeline)) {
                                    // if it is affectd, set the timeline to the given state
                                    kvp.Value.gameObject.SetActive(affectedTimeline.targetState);
                                    kvp.Value.CurrentlyActiveInState = kvp.Value.gameObject.activeSelf;
                                    // and break because you found the first affected timeline for the most recently met progression requirement
                                    progressionFound = true;
                                }
                            }
                        }
                        // if no requirement state was found, use the default state
                        if (progressionFound == false) {
                            kvp.Value.gameObject.SetActive(newLevelState.activeTimelineIds.Contains(kvp.Key));
                            kvp.Value.CurrentlyActiveInState = kvp.Value.gameObject.activeSelf;
                        }
                    }
                    else {
                        kvp.Value.gameObject.SetActive(newLevelState.activeTimelineIds.Contains(kvp.Key));
                        kvp.Value.CurrentlyActiveInState = kvp.Value.gameObject.activeSelf;
                    }
                }
                else {
                    kvp.Value.gameObject.SetActive(newLevelState.activeTimelineIds.Contains(kvp.Key));
                    kvp.Value.CurrentlyActiveInState = kvp.Value.gameObject.activeSelf;
                }
            }
            // The initial state hides the level's initially disabled timelines until a trigger shows them.
            if (value == levelData.initialState) {
                // Runs after the loop, so it overrides any progression-based activation of these
                // timelines; SetTimelineState leaves CurrentlyActiveInState as the loop set it.
                foreach (var timelineId in levelData.initiallyDisabledTimelines) {
                    SetTimelineState(timelineId, false);
                }
            }

            #endregion

            // Passes the new state's musicProgression to the AudioManager "progression" parameter.
            Singleton<AudioManager>.Instance.SetParameter("progression", newLevelState.musicProgression, false);
            RefreshObjectsOfState();
            // Setting m_currentFrame to -1 and then assigning the saved frame runs the
            // CurrentFrame setter on the same frame, so newly enabled timelines show it at once.
            int frame = m_currentFrame;
            m_currentFrame = -1;
            CurrentFrame = frame;
        }
    }

    /// <summary>
    /// Each listener is removed before being added, so repeated calls, including the one at the end
    /// of LevelAssemble, never register a handler twice.
    /// </summary>
    public void OnEnable() {
        AudioManager.OnBeat.RemoveListener(HandleBeatDelegate);
        AudioManager.OnBeat.AddListener(HandleBeatDelegate);
        AudioManager.OnOffBeat.RemoveListener(HandleOffBeatDelegate);
        AudioManager.OnOffBeat.AddListener(HandleOffBeatDelegate);
        AudioManager.OnBeatMarker.RemoveListener(HandleBeatMarkerDelegate);
        AudioManager.OnBeatMarker.AddListener(HandleBeatMarkerDelegate);
        AudioManager.OnFirstBeat.RemoveListener(HandleOnFirstBeat);
        AudioManager.OnFirstBeat.AddListener(HandleOnFirstBeat);
        AudioManager.OnMarker.RemoveListener(AudioManager_OnMarker);
        AudioManager.OnMarker.AddListener(AudioManager_OnMarker);
        EndlessModeConnectorTrigger.OnTrigger -= EndlessModeConnectorTrigger_OnTrigger;
        EndlessModeConnectorTrigger.OnTrigger += EndlessModeConnectorTrigger_OnTrigger;
    }

    /// <summary>
    /// Also stops any assemble or disassemble coroutine running on this component.
    /// </summary>
    public void OnDisable() {
        AudioManager.OnBeat.RemoveListener(HandleBeatDelegate);
        AudioManager.OnOffBeat.RemoveListener(HandleOffBeatDelegate);
        AudioManager.OnBeatMarker.RemoveListener(HandleBeatMarkerDelegate);
        AudioManager.OnFirstBeat.RemoveListener(HandleOnFirstBeat);
        AudioManager.OnMarker.RemoveListener(AudioManager_OnMarker);
        EndlessModeConnectorTrigger.OnTrigger -= EndlessModeConnectorTrigger_OnTrigger;
        StopAllCoroutines();
    }

    /// <summary>
    /// Connectors of the current or previous segment are ignored, so walking back and forth near
    /// the seam does nothing. Entering a new segment hides the previous one, shifts the ids, hides
    /// the other prepared neighbours and prepares neighbours of the new segment.
    /// </summary>
    private void EndlessModeConnectorTrigger_OnTrigger(EndlessModeConnectorTrigger connector, PlayerBehavior player) {
        if (EndlessModeInitialized == false)
            return;
        if(endlessModeConnectorSegmentIdDict.TryGetValue(connector, out int connectorSegmentId)) {
            // check if the connector belongs to the current segment
            if (connectorSegmentId == currentSegmentId)
                return;
            if (connectorSegmentId == prevSegmentId)
                return;

            RemoveOldSegments();

            prevSegmentId = currentSegmentId;
            currentSegmentId = connectorSegmentId;
            segmentHistory.Enqueue(connectorSegmentId);
            // The other segments set up beside the one just left are hidden.
            foreach (var nextId in nextSegmentIds) {
                if (nextId != currentSegmentId) {
                    SetLevelStateActive(nextId, false);
                }
            }
            nextSegmentIds.Clear();
            // Connection types 0 to 3 are the candidates; SetupNextSegments only prepares
            // connectors of the new segment whose out type is still in this list, so the crossed
            // connector's out type is never set up again.
            List<int> remainingTypes = new List<int>() { 0, 1, 2, 3 };
            // A connector with no out connection (none) removes nothing.
            remainingTypes.Remove((int)connector.OutConnection);
            SetupNextSegments(connectorSegmentId, remainingTypes.ToArray());
        }
    }

    /// <summary>
    /// Beat is only reached while stepFrameOnBeat is set, so with it off no OnBeat or OnBeatLocal
    /// events are raised from here either.
    /// </summary>
    private void HandleBeatDelegate(AudioManager.TimelineInfo timelineInfo) {
        if (initialBeatDelay == false && stepFrameOnBeat ) {
            Beat(timelineInfo);
        }

        if(stepFrameOnBeat) {
            initialBeatDelay = false;
        }
    }

    private void HandleOffBeatDelegate(AudioManager.TimelineInfo timelineInfo) {
        OnOffBeat.Invoke(timelineInfo);
    }

    /// <summary>
    /// Advances one frame per marker after the first, without calling Beat, so no beat events are
    /// sent from here.
    /// </summary>
    private void HandleBeatMarkerDelegate(AudioManager.TimelineInfo timelineInfo) {
        if (initialBeatDelay == false && stepFrameOnBeatMarker) {
            CurrentFrame++;
        }

        if (stepFrameOnBeatMarker) {
            initialBeatDelay = false;
        }
    }

    /// <summary>
    /// Ignored while the game is editing or when handleFirstBeat is off; otherwise it snaps back to
    /// frame 0 and turns every beat flag on.
    /// </summary>
    private void HandleOnFirstBeat(AudioManager.TimelineInfo timelineInfo) {
        if (Singleton<GameManager>.Instance.CurrentState == GameManager.GameState.editing)
            return;

        if (handleFirstBeat == false)
            return;
        CurrentFrame = 0;
        Debug.LogFormat("First beat. Resetting frame to {0} and re-enabling beat behaviour", CurrentFrame);
        SetBeatBehaviour(true);
    }

    private void AudioManager_OnMarker(AudioManager.TimelineInfo timelineInfo) {
    }

    /// <summary>
    /// Binds the handler to a level by copying the id, data, stepping flags and fixed timeline
    /// length, then renames the GameObject to "Level_" plus the id.
    /// </summary>
    public void SetLevelId(LevelData _levelData)
    {
        levelId = _levelData.id;
        levelData = _levelData;
        stepFrameOnBeat = levelData.stepFrameOnBeat;
        stepFrameOnBeatMarker = levelData.stepFrameOnBeatMarker;
        timelineLength = levelData.timelineLength;
        gameObject.name = "Level_" + levelId;
    }

    /// <summary>
    /// Sets up the level
    /// </summary>
    /// <param name="animateIn">Determines  whether apply animate in animation or not</param>
    public void Init(bool animateIn = true) {
        // Forces MaxFrameCount to be recomputed and restarts at frame 0 with the first-beat delay
        // armed.
        m_maxFrameCount = -1;
        m_currentFrame = 0;
        initialBeatDelay = true;

        // Clears per-timeline progress so non-looping timelines play again from the start.
        foreach (var timelinePair in TimelinesDict)
        {
            timelinePair.Value.AlreadyOnLastFrame = false;
            timelinePair.Value.CompletedCycle = false;
            timelinePair.Value.CurrentlyActiveInState = false;
        }

        // Applying the initial state switches timelines and re-applies frame 0.
        if (levelData.useStateSystem) {
            CurrentLevelStateId = levelData.initialState;
        }

        // Cleared before InitEndlessMode, which sets it again only if it can prepare a first
        // neighbouring segment.
        endlessModeInitialized = false;
        if(levelData.type == LevelData.LevelType.endless) {
            InitEndlessMode();
        }

        // Without the animation, beat behaviour is left as it was, because LevelAssemble is what
        // turns it on. A running disassembly is stopped so the two coroutines never move objects
        // at once.
        if (playLevelStartAnimation && animateIn) {
            if(assembleAnimationCoroutine != null) {
                return;
            }
            if(disassembleAnimationCoroutine != null) {
                StopCoroutine(disassembleAnimationCoroutine);
                disassembleAnimationCoroutine = null;
            }
            assembleAnimationCoroutine = StartCoroutine(LevelAssemble());
        }
    }

    /// <summary>
    /// Unloads level
    /// </summary>
    /// <param name="returnToPool">False: LevelObject setActive set to false | True: LevelObject setActive false and returned to LevelObject Object Pool</param>
    public void Unload(bool returnToPool = false)
    {
        // A second Unload while disassembling is ignored, and an assembly in progress is cut
        // short.
        if (disassembleAnimationCoroutine != null) {
            return;
        }
        if (assembleAnimationCoroutine != null) {
            StopCoroutine(assembleAnimationCoroutine);
            assembleAnimationCoroutine = null;
        }
        disassembleAnimationCoroutine = StartCoroutine(LevelDisassemble(returnToPool));
    }

    /// <summary>
    /// Turns every beat reaction on or off together; stepFrameOnBeatMarker is not part of this set.
    /// </summary>
    public void SetBeatBehaviour(bool state) {
        sendBeatEvent = state;
        sendLocalBeatEvent = state;
        stepFrameOnBeat = state;
        handleFirstBeat = state;
    }

    

    /// <summary>
    /// Scans the timeline transforms instead of TimelinesDict, so it works before the dictionary is
    /// built; it returns -1 when no timeline carries a SerializableTimeline.
    /// </summary>
    public int GetHighestTimelineID() {
        int highestID = -1;
        foreach (Transform timeline in timelineParent) {
            var timelineScript = timeline.gameObject.GetComponent<SerializableTimeline>();
            if (timelineScript != null && timelineScript.Id > highestID) {
                highestID = timelineScript.Id;
            }
        }
        return highestID;
    }

    /// <summary>
    /// Destroys the TriggerTimelineBase components themselves, not their GameObjects, whose target
    /// is not a key of TimelinesDict; DestroyImmediate acts at once, so this also works in edit
    /// mode.
    /// </summary>
    public void CleanUpDeadTriggers() {
        var triggers = GetComponentsInChildren<TriggerTimelineBase>();
        foreach (var trigger in triggers) {
            if (!TimelinesDict.ContainsKey(trigger.TargetTimelineIndex)) {
                DestroyImmediate(trigger);
            }
        }
    }

    // Gets called on Respawn
    public void ResetInitialState() {
        // Re-applies the initial state, which switches timelines and re-shows the current frame,
        // before the players are moved.
        CurrentLevelStateId = levelData.initialState;

        foreach (var player in Singleton<PlayerManager>.Instance.GetAllPlayers()) {
            // Places each player one unit above the level origin plus the state's player offset.
            player.MovePlayerToPosition(transform.position + CurrentLevelState.playerPositionOffset + Vector3.up, false, false);
            player.RestoreRespawnPosition();
            player.ReturnPickups();
        }

        // Make sure all respawn points are returned to their initial state
        RespawnPoint.OnRespawnActivated?.Invoke(null, null);

        // make sure checkpoints are reset
        foreach (var levelObject in AllLevelObjects) {
            if (levelObject.Type == 44) {
                levelObject.ActiveSelf = true;
            }
        }
    }

    /// <summary>
    /// Only toggles the GameObject; CurrentlyActiveInState is left as it was, so
    /// AllLevelObjectsOfCurrentState does not follow this change.
    /// </summary>
    public void SetTimelineState(int timelineId, bool targetState) {
        if (!TimelinesDict.ContainsKey(timelineId)) {
            Debug.LogErrorFormat("TimelinesDict does not contain timeline with ID: {0}", timelineId);
            return;
        }
        TimelinesDict[timelineId].gameObject.SetActive(targetState);
    }

    public void ToggleTimelineState(int timelineId) {
        if (!TimelinesDict.ContainsKey(timelineId)) {
            Debug.LogErrorFormat("TimelinesDict does not contain timeline with ID: {0}", timelineId);
            return;
        }
        TimelinesDict[timelineId].gameObject.SetActive(!TimelinesDict[timelineId].gameObject.activeSelf);
    }

    /// <summary>
    /// Files the object under its TimelineId and FrameId, creating the nested entries on first use;
    /// registering the same object twice lists it twice, and the cached
    /// AllLevelObjectsOfCurrentState is not refreshed here.
    /// </summary>
    public void RegisterLevelObject(LevelObject levelObject) {
        allLevelObjects.Add(levelObject);

        if(timelinesFramesObjectsDict == null) {
            timelinesFramesObjectsDict = new Dictionary<int, Dictionary<int, List<LevelObject>>>();
        }


        if (!timelinesFramesObjectsDict.TryGetValue(levelObject.TimelineId, out var frameDict)) {
            frameDict = new Dictionary<int, List<LevelObject>>();
            timelinesFramesObjectsDict.Add(levelObject.TimelineId, frameDict);
        }

        if(!frameDict.TryGetValue(levelObject.FrameId, out var frameLevelObjs)) {
            frameLevelObjs = new List<LevelObject>();
            frameDict.Add(levelObject.FrameId, frameLevelObjs);
        }
        frameLevelObjs.Add(levelObject);
    }

    /// <summary>
    /// Removes one occurrence from each list, while emptied frame lists and timeline entries stay
    /// in the dictionary; the dictionary must already exist.
    /// </summary>
    public void UnregisterLevelObject(LevelObject levelObject) {
        allLevelObjects.Remove(levelObject);
        if (timelinesFramesObjectsDict.TryGetValue(levelObject.TimelineId, out var frameDict)) {
            if(frameDict.TryGetValue(levelObject.FrameId, out var list)) {
                if (list.Contains(levelObject)) {
                    list.Remove(levelObject);
                }
            }
        }
    }

    /// <summary>
    /// Replaces the bound level data with an empty user-generated level; levelId keeps its old
    /// value.
    /// </summary>
    public LevelData CreateNewLevel(string name = "New Level") {
        levelData = new LevelData();
        levelData.name = name;
        levelData.type = LevelData.LevelType.UserGenerated;
        return levelData;
    }

    /// <summary>
    /// Walks the list backwards, hiding each object and detaching it from this handler, then clears
    /// the list.
    /// </summary>
    public void CleanUpEditorObjects() {
        for (int i = objectsPlacedInEditMode.Count - 1; i >= 0; i--) {
            objectsPlacedInEditMode[i].SetActiveOnFrame(false);
            objectsPlacedInEditMode[i].LevelObjectHandler = null;
        }
        objectsPlacedInEditMode.Clear();
    }

    public void CleanUpEditorTimelinesAndFrames() {
        for (int i = framesPlacedInEditMode.Count - 1; i >= 0; i--) {
            DestroyImmediate(framesPlacedInEditMode[i]);
        }
        framesPlacedInEditMode.Clear();
    }

    #region editing the level

    /// <summary>
    /// Rotates every direct child and every timeline object about the vertical axis through
    /// rotationPoint, then resets its local rotation and snaps its position, so only positions
    /// turn. CameraGravityPoint is disabled during the move and re-enabled after.
    /// </summary>
    public void RotateLevelAroundPoint(Vector3 rotationPoint, float rotationDegrees) {
        CameraGravityPoint cameraGravity;
        foreach (GameObject g in GetAllGameObjectsOfLevel()) {
            // check if current object has the camera gravity script
            cameraGravity = g.GetComponent<CameraGravityPoint>();
            if (cameraGravity != null) {
                cameraGravity.enabled = false;
            }
            // rotate object
            g.transform.RotateAround(rotationPoint, Vector3.up, rotationDegrees);
            g.transform.localRotation = Quaternion.identity;
            g.transform.RoundPosition();
            // renable camera gravity
            if (cameraGravity != null) {
                cameraGravity.enabled = true;
            }
        }
    }

    /// <summary>
    /// Offsets each object by direction in local space and snaps it to the grid.
    /// </summary>
    public void MoveLevel(Vector3 direction) {
        foreach (GameObject g in GetAllGameObjectsOfLevel()) {
            g.transform.localPosition += direction;
            g.transform.RoundPosition();
        }
    }

    /// <summary>
    /// Rejects negative arguments. Timeline n counts from 1 and means child n - 1 of Timelines;
    /// with fewer timeline children the object goes on the level root, and a frame index beyond the
    /// timeline ends the call without placing anything.
    /// </summary>
    public void PlaceObject(int typeId, Vector3 localPosition, int timeline = 0, int frame = 0, int[] lockedTimelines = null) {
        if(typeId < 0 || timeline < 0 || frame < 0) { return; }
        localPosition.RoundPosition();
        // Check if something can be placed at the given position
        if (timeline == 0 && GetGameObjectAtPosition(localPosition) != null) return;
        if (timeline > 0) {
            if (GetGameObjectAtPositionOnTimeline(localPosition, timeline, frame) != null) return;
            if (GetGameObjectAtPosition(localPosition) != null) return;
        }

        // Check if placing is locked in any of the lockedTimelines
        if(lockedTimelines != null) {
            for(int i = 0; i < lockedTimelines.Length; i++) {
                if (GetGameObjectAtPositionOnTimeline(localPosition, lockedTimelines[i], frame) != null) return;
            }
        }

        GameObject newObj = Singleton<GameManager>.Instance.GetObjectFromPool(typeId);
        Transform parent = this.transform;
        if (timeline > 0 && timelineParent.childCount >= timeline) {
            parent = timelineParent.GetChild(timeline - 1);
            if (parent.childCount > frame) {
                parent = parent.GetChild(frame);
            }
            else {
                return;
            }
        }
        newObj.transform.SetParent(parent);
        newObj.transform.localPosition = localPosition;

        // Links the object to this handler and shows it in the scene, then records it so
        // CleanUpEditorObjects can release it.
        var levelObject = newObj.GetComponent<LevelObject>();
        levelObject.SetTimelineAndFrame(timeline, frame);
        levelObject.LevelObjectHandler = this;
        levelObject.SetTimelineAndFrame(timeline, frame);
        levelObject.SetActiveInScene(true);
        objectsPlacedInEditMode.Add(levelObject);
    }

    /// <summary>
    /// Fills the box between the two corners with one object per grid position returned by
    /// MathFunctions; occupied spots are skipped by PlaceObject.
    /// </summary>
    public void PlaceObjects(int typeId, Vector3 localPositionFrom, Vector3 localPositionTo, int timeline = 0, int frame = 0, int[] lockedTimelines = null) {
        var positions = MathFunctions.GetWorldPositionsInVolume(localPositionFrom, localPositionTo, true);
        for(int i = 0; i < positions.Length; i++) {
            PlaceObject(typeId, positions[i], timeline, frame, lockedTimelines);
        }
    }

    /// <summary>
    /// Pastes a selection from SelectObjects by adding localPosition to each stored offset;
    /// objectPositions needs at least as many entries as objectIds.
    /// </summary>
    public void PlaceObjects(int[] objectIds, Vector3[] objectPositions, Vector3 localPosition, int timeline = 0, int frame = 0, int[] lockedTimelines = null) {
        for(int i = 0; i < objectIds.Length; i++) {
            PlaceObject(objectIds[i], objectPositions[i] + localPosition, timeline, frame, lockedTimelines);
        }
    }

    /// <summary>
    /// Looks on the level root for timeline 0 and otherwise on that timeline's frame, wrapped by
    /// its frame count. The object found is detached from this handler and the edit-mode list, and
    /// an empty spot does nothing.
    /// </summary>
    public void RemoveObject(Vector3 localPosition, int timeline = 0, int frame = 0) {
        if(timeline < 0 || frame < 0) { return; }
        localPosition.RoundPosition();

        GameObject g;
        if(timeline == 0) {
            g = GetGameObjectAtPosition(localPosition);
        }
        else {
            g = GetGameObjectAtPositionOnTimeline(localPosition, timeline, frame);
        }
        if(g == null) {
            return;
        }
        var levelObject = g.GetComponent<LevelObject>();
        objectsPlacedInEditMode.Remove(levelObject);
        levelObject.LevelObjectHandler = null;
    }

    public void RemoveObjects(Vector3 localPositionFrom, Vector3 localPositionTo, int timeline = 0, int frame = 0) {
        var positions = MathFunctions.GetWorldPositionsInVolume(localPositionFrom, localPositionTo, true);
        for (int i = 0; i < positions.Length; i++) {
            RemoveObject(positions[i], timeline, frame);
        }
    }

    /// <summary>
    /// Collects the type id and offset of each occupied position in the box, with offsets taken
    /// from the "to" corner, so pasting at p puts that corner at p. An object at (2,0,1) with to =
    /// (3,0,3) is stored as (-1,0,-2).
    /// </summary>
    public void SelectObjects(Vector3 from, Vector3 to, out int[] objectIds, out Vector3[] objectPositions, int timeline = 0, int frame = 0) {
        var positions = MathFunctions.GetWorldPositionsInVolume(from, to, true);
        List<int> typeIds = new List<int>();
        List<Vector3> positionVectors = new List<Vector3>();
        GameObject g;
        for (int i = 0; i < positions.Length; i++) {
            if(timeline > 0) {
                g = GetGameObjectAtPositionOnTimeline(positions[i], timeline, frame);
            }
            else {
                g = GetGameObjectAtPosition(positions[i]);
            }
            if (g == null) {
                continue;
            }
            var levelObject = g.GetComponent<LevelObject>();
            typeIds.Add(levelObject.Type);
            positionVectors.Add(positions[i] - to);
        }
        objectIds = typeIds.ToArray();
        objectPositions = positionVectors.ToArray();
    }

    /// <summary>
    /// Appends an empty frame to the timeline with this Id, names it by its sibling index, places
    /// an object of type 14 at its origin through PlaceObject, and forces MaxFrameCount to be
    /// recomputed.
    /// </summary>
    public void AddFrame(int currentTimeline) {
        if (!TimelinesDict.TryGetValue(currentTimeline, out var timeline)) {
            return;
        }

        GameObject newFrame = new GameObject();
        newFrame.transform.parent = timeline.transform;
        newFrame.transform.localPosition = Vector3.zero;
        newFrame.name = "Frame " + newFrame.transform.GetSiblingIndex();
        framesPlacedInEditMode.Add(newFrame);
        PlaceObject(14, Vector3.zero, currentTimeline, newFrame.transform.GetSiblingIndex());
        // Make sure the frame count is reset
        m_maxFrameCount = -1;
    }

    /// <summary>
    /// Frame 0 can't be removed. Objects in the frame are hidden and detached before the frame
    /// GameObject is destroyed, and later frames move down one sibling index.
    /// </summary>
    public void RemoveFrame(int currentTimeline, int currentFrame) {
        if(currentFrame <= 0) {
            Debug.LogWarningFormat("Cannot remove all frames of timeline");
            return;
        }
        if (!TimelinesDict.TryGetValue(currentTimeline, out var timeline)) {
            return;
        }
        Transform frame = timeline.transform.GetChild(currentFrame);
        if (frame == null) {
            Debug.LogErrorFormat("Could not remove frame {0} because it could not be found", currentFrame);
            return;
        }
        // set inactive and remove link to frame parents
        foreach(var levelObject in frame.GetComponentsInChildren<LevelObject>()) {
            levelObject.SetActiveOnFrame(false);
            levelObject.LevelObjectHandler = null;
        }
        if (framesPlacedInEditMode.Contains(frame.gameObject)) {
            framesPlacedInEditMode.Remove(frame.gameObject);
        }
        DestroyImmediate(frame.gameObject);
        // Make sure the frame count is reset
        m_maxFrameCount = -1;
    }

    /// <summary>
    /// Wraps the current frame plus the offset by MaxFrameCount, then by each timeline's number of
    /// registered frames: frame 5 with 3 registered frames checks key 2. Positions are compared
    /// with Unity's approximate Vector3 equality.
    /// </summary>
    public GameObject GetGameObjectAtPositionOnTimelines(Vector3 position, int frameOffset = 0, bool onlyActiveTimelines = true) {
        int frame = (CurrentFrame + frameOffset) % MaxFrameCount;
        foreach (var timelineFramePair in timelinesFramesObjectsDict) {
            if (levelData.useStateSystem && onlyActiveTimelines && !CurrentLevelState.activeTimelineIds.Contains(timelineFramePair.Key))
                continue;
            if (timelineFramePair.Value.TryGetValue(frame % timelineFramePair.Value.Count, out var frameObjects)) {
                foreach (var levelObj in frameObjects) {
                    if (levelObj.transform.localPosition == position) {
                        return levelObj.gameObject;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// timelineIndex counts from 1 and picks child timelineIndex - 1 of Timelines; the frame wraps
    /// by that timeline's frame count, and a timeline without frames finds nothing.
    /// </summary>
    public GameObject GetGameObjectAtPositionOnTimeline(Vector3 position, int timelineIndex, int frame) {
        if (timelineIndex <= 0) {
            return null;
        }
        Transform timeline = timelineParent.GetChild(timelineIndex - 1);
        if (timeline.childCount > 0) {
            Transform frameTransform = timeline.GetChild(frame % timeline.childCount);
            for (int i = 0; i < frameTransform.childCount; i++) {
                if (frameTransform.GetChild(i).localPosition == position) {
                    return frameTransform.GetChild(i).gameObject;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Only direct children of the level root are checked; the Timelines container itself is
    /// excluded.
    /// </summary>
    public GameObject GetGameObjectAtPosition(Vector3 position) {
        foreach (Transform child in transform) {
            if (child != timelineParent && child.localPosition == position) {
                return child.gameObject;
            }
        }
        return null;
    }
    #endregion

    /// <summary>
    /// With an overridden track the frame simply advances by one; otherwise it is derived from the
    /// audio position, so any drift between frames and music is corrected on each beat.
    /// </summary>
    public void Beat(AudioManager.TimelineInfo timelineInfo) {
        // A level that steps on beat markers steps there instead, but still sends its beat events.
        if (stepFrameOnBeat && !stepFrameOnBeatMarker) {
            if (Singleton<AudioManager>.Instance.OverrideTrackId) {
                CurrentFrame++;
            }
            else {
                CurrentFrame = GetResyncedFrame(timelineInfo);
            }
        }
        if (sendBeatEvent) {
            OnBeat?.Invoke(timelineInfo);
        }
        if (sendLocalBeatEvent) {
            OnBeatLocal?.Invoke(timelineInfo);
        }
    }

    /// <summary>
    /// Scratch field that receives each timeline's frame map inside the CurrentFrame setter.
    /// </summary>
    Dictionary<int, List<LevelObject>> cachedFramesDict;

    #region beat sync helper

    int GetResyncedFrame(AudioManager.TimelineInfo timelineInfo) {
        int newFrame = CurrentFrame + 1;
        // Before the track has looped, the result is currentBeat - 1 wrapped by the frame count, e.g. beat 5 with 6 frames gives frame 4.
        if (timelineInfo.loopedOnce < 1) {
            int offset = newFrame + 1 - timelineInfo.currentBeat;
            return (newFrame - offset) % MaxFrameCount;
        }
        // Once looped, beats from earlier loops are added: beat 3 with loopCount 2 on a 16-beat
        // track and 12 frames gives (2 + 32) % 12 = 10.
        return (timelineInfo.currentBeat - 1 + timelineInfo.loopCount * timelineInfo.maxBeats) % MaxFrameCount;
    }

    /// <summary>
    /// RestartTimer and Play both store the startup time that currentTime counts from.
    /// </summary>
    private void RestartTimer() {
        m_deltaTimeSinceStartup = Time.realtimeSinceStartup;
    }

    private void Play() {
        m_deltaTimeSinceStartup = Time.realtimeSinceStartup;
    }

    #endregion

    #region level assemble and disassemble
    
    /// <summary>
    /// Positions every registered object above its resting spot and shows it, then lerps each one
    /// down during its own delayed slot, yielding every maxObjectsPerFrame objects and once per
    /// pass. Finally it snaps all objects home, shows frame-0 objects only, re-subscribes to audio
    /// events, enables beat behaviour and raises OnLevelAssembled.
    /// </summary>
    private IEnumerator LevelAssemble() {
        IsActive = true;
        int currentObjectCount = 0;

        float t = 0f;
        float tMax = LevelStartAnimationTimeAbsolute;
        float individualDurationAbsolute = this.individualDurationAbsolute;

        // The array copy below must not run while the hub sort is still reordering allLevelObjects
        // on its thread.
        if(sortingThread != null) {
            while(sortingThread.IsAlive) yield return null;
        }
        LevelObject[] levelObjects = allLevelObjects.ToArray();

        float[] initialDelay = new float[levelObjects.Length];
        Vector3[] targetPositions = new Vector3[levelObjects.Length];

        for (int i = 0; i < levelObjects.Length; i++) {
            levelObjects[i].transform.localPosition = levelObjects[i].InitialLocalPositionInLevel;
            targetPositions[i] = levelObjects[i].InitialLocalPositionInLevel;
            // Delays spread linearly over tMax minus one object's duration: with 5 objects, tMax 4
            // s and 1 s each, delays are 0, 0.75, 1.5, 2.25 and 3 s.
            initialDelay[i] = (float)i / (levelObjects.Length - 1) * (tMax - individualDurationAbsolute);
            levelObjects[i].transform.localPosition += Vector3.up * yOffsetAssemble;
            levelObjects[i].SetActiveInScene(true);

            if (++currentObjectCount % maxObjectsPerFrame == 0) {
                yield return null;
                // Time only advances across yields, so t follows real elapsed time even while the
                // work is split over frames.
                t += Time.deltaTime;
            }
        }

        while (t <= tMax) {
            currentObjectCount = 0;

            for (int i = 0; i < levelObjects.Length; i++) {
                // progress is negative before an object's slot and above 1 after it; Vector3.Lerp
                // clamps both, and because it lerps from the current position, each pass closes
                // that fraction of the remaining gap.
                var progress = (t - initialDelay[i]) / (individualDurationAbsolute);

                // Objects outside frame 0 are snapped home at once instead of animated.
                if(levelObjects[i].FrameId == 0 && t < tMax) {
                    levelObjects[i].transform.localPosition = Vector3.Lerp(levelObjects[i].transform.localPosition, targetPositions[i], progress);
                }
                else {
                    levelObjects[i].transform.localPosition = targetPositions[i];
                }

                if (++currentObjectCount % maxObjectsPerFrame == 0) {
                    yield return null;
                    t += Time.deltaTime;
                }
            }
            yield return null;
            t += Time.deltaTime;
        }

        currentObjectCount = 0;

        for (int i = 0; i < levelObjects.Length; i++) {
            levelObjects[i].transform.localPosition = targetPositions[i];
            // Shows only objects registered on frame 0, matching the frame Init reset to.
            levelObjects[i].SetActiveOnFrame(levelObjects[i].FrameId == 0);

            if (++currentObjectCount % maxObjectsPerFrame == 0) {
                yield return null;
                t += Time.deltaTime;
            }
        }

        // Re-subscribes to the audio events before beat behaviour is turned on.
        OnEnable();
        SetBeatBehaviour(true);
        Physics.SyncTransforms();
        OnLevelAssembled?.Invoke(levelId);
        // Starts the currentTime clock at the moment the level is ready.
        Play();
        assembleAnimationCoroutine = null;
    }

    /// <summary>
    /// Mirrors LevelAssemble: beat behaviour goes off first, objects rise by yOffsetDisassemble on
    /// the same staggered schedule, and then they are hidden.
    /// </summary>
    private IEnumerator LevelDisassemble(bool returnToPool = false) {
        Debug.LogFormat("LevelDisassemble started: {0}", levelId);
        SetBeatBehaviour(false);
        int currentObjectCount = 0;

        float t = 0f;
        float tMax = LevelEndAnimationTimeAbsolute;
        float individualDurationAbsolute = this.individualDurationAbsolute;

        if (sortingThread != null) {
            while (sortingThread.IsAlive) yield return null;
        }

        LevelObject[] levelObjects = allLevelObjects.ToArray();

        float[] initialDelay = new float[levelObjects.Length];
        Vector3[] targetPositions = new Vector3[levelObjects.Length];

        for (int i = 0; i < levelObjects.Length; i++) {
            // Every object is first reset to its resting position, so the level rises from its
            // initial layout wherever objects had moved.
            levelObjects[i].transform.localPosition = levelObjects[i].InitialLocalPositionInLevel;
            targetPositions[i] = levelObjects[i].InitialLocalPositionInLevel;
            initialDelay[i] = (float)i / (levelObjects.Length - 1) * (tMax - individualDurationAbsolute);

            targetPositions[i] += Vector3.up * yOffsetDisassemble;


            if (++currentObjectCount % maxObjectsPerFrame == 0) {
                yield return null;
                t += Time.deltaTime;
            }
        }

        while (t <= tMax) {
            currentObjectCount = 0;

            for (int i = 0; i < levelObjects.Length; i++) {
                var progress = (t - initialDelay[i]) / (individualDurationAbsolute);
                // Objects flagged IgnoreDuringDisassembleAnimation are never moved in this loop;
                // the others are snapped to the raised position once t reaches tMax within a pass,
                // unless DontAutoReturnToPool is set.
                if (!levelObjects[i].IgnoreDuringDisassembleAnimation && t < tMax) {
                    levelObjects[i].transform.localPosition = Vector3.Lerp(levelObjects[i].transform.localPosition, targetPositions[i], progress);
                }
                else if (!levelObjects[i].DontAutoReturnToPool && !levelObjects[i].IgnoreDuringDisassembleAnimation) {
                    levelObjects[i].transform.localPosition = targetPositions[i];
                }
                    

                if (++currentObjectCount % maxObjectsPerFrame == 0) {
                    yield return null;
                    t += Time.deltaTime;
                }
            }
            yield return null;
            t += Time.deltaTime;
        }

        currentObjectCount = 0;

        // With returnToPool each object is detached from this handler; otherwise non-ignored
        // objects are left at the raised position.
        for (int i = 0; i < levelObjects.Length; i++) {
            levelObjects[i].SetActiveInScene(false);
            if (returnToPool) {
                levelObjects[i].LevelObjectHandler = null;
            }
            else if (!levelObjects[i].IgnoreDuringDisassembleAnimation) { // just ignore the objects that are supposed to move during the disassemble animation -> they will move back when entering the level again
                levelObjects[i].transform.localPosition = targetPositions[i];
            }

            if (++currentObjectCount % maxObjectsPerFrame == 0) {
                yield return null;
                t += Time.deltaTime;
            }
        }

        OnLevelDisassembled?.Invoke(levelId, returnToPool);
        
        // For hub levels, allLevelObjects is then sorted on a background thread relative to the
        // main player's position in level space, and the next assemble or disassemble waits for
        // that thread.
        if(levelData.type == LevelData.LevelType.hub) {
            if (sortingThread != null) {
                while (sortingThread.IsAlive) yield return null;
            }
            var playerPositionInLevelSpace = Singleton<PlayerManager>.Instance.MainPlayer.transform.position - transform.position;
            // The lambda locks the list during the sort; the coroutines do not take the lock but
            // wait for IsAlive to turn false before reading it.
            sortingThread = new Thread(() => {
                lock (allLevelObjects) {
                    allLevelObjects.SortByDistanceToPosition(playerPositionInLevelSpace, true);
                }
            });
            sortingThread.Start();
        }
        IsActive = false;
        disassembleAnimationCoroutine = null;
    }

    /// <summary>
    /// Collects the direct children except the one named "Timelines", plus every object in every
    /// frame of every timeline; frame GameObjects themselves are not included.
    /// </summary>
    private GameObject[] GetAllGameObjectsOfLevel() {
        List<GameObject> allObj = new List<GameObject>();
        // get all children layers
        for (int i = 0; i < transform.childCount; i++) {
            if (transform.GetChild(i).name != "Timelines")
                allObj.Add(transform.GetChild(i).gameObject);
        }
        // get all timeline objects
        for (int i = 0; i < timelineParent.childCount; i++) {
            var timeline = timelineParent.GetChild(i);
            for (int frameIndex = 0; frameIndex < timeline.childCount; frameIndex++) {
                var frame = timeline.GetChild(frameIndex);
                for (int objectIndex = 0; objectIndex < frame.childCount; objectIndex++) {
                    allObj.Add(frame.GetChild(objectIndex).gameObject);
                }
            }
        }
        return allObj.ToArray();
    }

    /// <summary>
    /// Flattens the objects of all frames of one timeline into one array, frame by frame.
    /// </summary>
    private GameObject[] GetAllObjectsOfTimeline(Transform timeline) {
        List<GameObject> allObj = new List<GameObject>();
        for (int frameIndex = 0; frameIndex < timeline.childCount; frameIndex++) {
            var frame = timeline.GetChild(frameIndex);
            for (int objectIndex = 0; objectIndex < frame.childCount; objectIndex++) {
                allObj.Add(frame.GetChild(objectIndex).gameObject);
            }
        }
        return allObj.ToArray();
    }

    private GameObject[] GetAllObjectsOfFrame(Transform frame) {
        List<GameObject> allObj = new List<GameObject>();
        for (int objectIndex = 0; objectIndex < frame.childCount; objectIndex++) {
            allObj.Add(frame.GetChild(objectIndex).gameObject);
        }
        return allObj.ToArray();
    }

    /// <summary>
    /// Sorts the array in place under a lock on it, comparing playerPosition.sqrMagnitude minus
    /// each object's local sqrMagnitude; asc false swaps the comparer's parameters to reverse the
    /// order, and the same array is returned.
    /// </summary>
    private LevelObject[] SortByDistanceToPosition(LevelObject[] objects, Vector3 playerPosition, bool asc = true) {
        lock (objects) {
            if (asc) {
                System.Array.Sort(objects, delegate (LevelObject x, LevelObject y) {
                    return (playerPosition.sqrMagnitude - x.transform.localPosition.sqrMagnitude)
                    .CompareTo(playerPosition.sqrMagnitude - y.transform.localPosition.sqrMagnitude);
                });
            }
            else {
                System.Array.Sort(objects, delegate (LevelObject y, LevelObject x) {
                    return (playerPosition.sqrMagnitude - x.transform.localPosition.sqrMagnitude)
                    .CompareTo(playerPosition.sqrMagnitude - y.transform.localPosition.sqrMagnitude);
                });
            }

            return objects;
        }
    }
    #endregion

    #region endless mode

    /// <summary>
    /// Rebuilds the endless-mode lookups from the registered objects of each state's active
    /// timelines, seeds the random generator and prepares neighbours of the initial state.
    /// endlessModeInitialized stays false when the initial state has no out connector or the drawn
    /// segment id is not positive.
    /// </summary>
    private void InitEndlessMode() {
        segmentHistory = new Queue<int>();
        nextSegmentIds = new List<int>();
        endlessModeInDict = new Dictionary<int, List<int>>();
        endlessModeOutListDict = new Dictionary<int, List<int>>();
        endlessModeConnectorDict = new Dictionary<int, List<EndlessModeConnectorTrigger>>();
        endlessModeConnectorSegmentIdDict = new Dictionary<EndlessModeConnectorTrigger, int>();
        // list in type connectors and save ids by state
        foreach(LevelData.LevelState state in levelData.levelStates) {

            for(int i = 0; i < state.activeTimelineIds.Length; i++) {
                if(timelinesFramesObjectsDict.TryGetValue(state.activeTimelineIds[i], out var frames)) {

                    foreach (var framePair in frames) {
                        foreach (var obj in framePair.Value) {
                            // Each object of type 65 contributes its EndlessModeConnectorTrigger,
                            // which is filed under the state and mapped back to it.
                            if (obj.Type == 65) {
                                if (!endlessModeConnectorDict.ContainsKey(state.id)) {
                                    endlessModeConnectorDict.Add(state.id, new List<EndlessModeConnectorTrigger>());
                                }
                                var connector = obj.GetComponent<EndlessModeConnectorTrigger>();
                                endlessModeConnectorDict[state.id].Add(connector);
                                endlessModeConnectorSegmentIdDict.Add(connector, state.id);
                            }
                        }
                    }
                }
            }
        }
        // using the list of connectors, fill out and in dict
        foreach(var entry in endlessModeConnectorDict) {
            foreach(var connector in entry.Value) {
                if(connector.HasOutConnection) {
                    if (!endlessModeOutListDict.ContainsKey(entry.Key)) {
                        endlessModeOutListDict.Add(entry.Key, new List<int>());
                    }
                    endlessModeOutListDict[entry.Key].Add((int)connector.OutConnection);
                }
                if (connector.HasInConnection) {
                    if (!endlessModeInDict.ContainsKey((int)connector.InConnection)) {
                        endlessModeInDict.Add((int)connector.InConnection, new List<int>());
                    }
                    endlessModeInDict[(int)connector.InConnection].Add(entry.Key);
                }
            }
        }

        random = new System.Random(endlessModeRandomSeed);


        // pick starting tile from dict
        prevSegmentId = -1;
        currentSegmentId = levelData.initialState;
        // setup level
        if (endlessModeOutListDict.TryGetValue(currentSegmentId, out var connectionTypes)) {
            // One out type is drawn at random from the initial segment's list, and only connectors
            // of that type are set up below.
            int connectionType = connectionTypes[random.Next(connectionTypes.Count)];
            EndlessModeConnectorTrigger targetInConnector;
            int firstNextSegmentId = GetSegmentIdByConnectionType(connectionType, out targetInConnector);
            if (firstNextSegmentId > 0) {
                segmentHistory.Enqueue(currentSegmentId);
                SetupNextSegments(currentSegmentId, connectionType);
                Singleton<AudioManager>.Instance.ResetTempo();
                endlessModeInitialized = true;
            }
        }
        
    }

    /// <summary>
    /// Hides the previous segment's timelines and sets its objects of type 44 back to active.
    /// </summary>
    private void RemoveOldSegments() {
        SetLevelStateActive(prevSegmentId, false);
        SetLevelObjectsActive(prevSegmentId, 44, true);
    }

    /// <summary>
    /// An empty allowed list prepares every connector of the segment; otherwise only connectors
    /// whose out type is listed are prepared.
    /// </summary>
    private void SetupNextSegments(int currentSegment, params int[] allowedOutConnectorTypes) {
        if(endlessModeConnectorDict.TryGetValue(currentSegment, out var connectorList)) {
            foreach (var connector in connectorList) {
                if (allowedOutConnectorTypes.Length == 0 || allowedOutConnectorTypes.Contains((int)connector.OutConnection)) {
                    SetupNextSegment(currentSegment, connector);
                }
            }
        }
    }

    /// <summary>
    /// Draws a segment with a matching in connector and shifts its timelines by the out connector's
    /// position minus the in connector's, plus one unit in the connection direction. With out at
    /// (4,0,10), in at (0,0,0) and up, the offset is (4,0,11). The segment is then activated and
    /// recorded as a neighbour.
    /// </summary>
    private void SetupNextSegment(int currentSegment, EndlessModeConnectorTrigger outConnector) {
        if(outConnector.HasOutConnection == false) {
            Debug.LogErrorFormat("Connector does not have an out connection");
            return;
        }

        Debug.Log($"Current Segment: {GetCurrentSegmentStateId(outConnector)}");

        EndlessModeConnectorTrigger targetInConnector;
        var nextSegmentRandomId = GetSegmentIdByConnectionType(outConnector.OutConnection, out targetInConnector);
        Debug.Log($"New Segment: {nextSegmentRandomId}");
        if (targetInConnector == null) {
            Debug.LogErrorFormat("No segment found for connection type {0}", outConnector.OutConnection);
            return;
        }

        var offsetPosition = (outConnector.transform.position - targetInConnector.transform.position);
        Debug.Log($"{outConnector.transform.position} - {targetInConnector.transform.position} = {offsetPosition}");
        switch (outConnector.OutConnection) {
            case EndlessModeConnectorTrigger.EndlessModeConnectionType.down:
            offsetPosition += Vector3.back;
            break;
            case EndlessModeConnectorTrigger.EndlessModeConnectionType.up:
            offsetPosition += Vector3.forward;
            break;
            case EndlessModeConnectorTrigger.EndlessModeConnectionType.left:
            offsetPosition += Vector3.left;
            break;
            case EndlessModeConnectorTrigger.EndlessModeConnectionType.right:
            offsetPosition += Vector3.right;
            break;
            case EndlessModeConnectorTrigger.EndlessModeConnectionType.none:
            break;
        }

        SetTimelinePositions(nextSegmentRandomId, offsetPosition, true);
        SetLevelStateActive(nextSegmentRandomId, true);
        nextSegmentIds.Add(nextSegmentRandomId);
    }

    /// <summary>
    /// With relative, the offset is added to each timeline's local position; otherwise it replaces
    /// it. Timelines missing from TimelinesDict are skipped.
    /// </summary>
    private void SetTimelinePositions(int stateId, Vector3 position, bool relative = false) {
        LevelData.LevelState targetState = levelData.GetState(stateId);
        if(targetState == null) {
            Debug.LogErrorFormat("Target state with id {0} does not exist.", stateId);
            return;
        }
        foreach (var timelineId in targetState.activeTimelineIds) {
            if (TimelinesDict.TryGetValue(timelineId, out var timeline)) {
                if (relative) {
                    timeline.gameObject.transform.localPosition += position;
                }
                else {
                    timeline.gameObject.transform.localPosition = position;
                }
            }
        }
    }

    private int GetCurrentSegmentStateId(EndlessModeConnectorTrigger connector) {
        if(endlessModeConnectorSegmentIdDict.TryGetValue(connector, out var stateId)) {
            return stateId;
        }
        return -1;
    }
    private int GetSegmentIdByConnectionType(EndlessModeConnectorTrigger.EndlessModeConnectionType currentOutConnectionType, out EndlessModeConnectorTrigger inConnector) {
        return GetSegmentIdByConnectionType((int)currentOutConnectionType, out inConnector);
    }

    /// <summary>
    /// Redraws while the pick equals the current or previous segment, and after 101 rejected draws
    /// falls back to the previous segment. It returns the first connector of that segment whose in
    /// type matches, or -1 with a null connector when none matches or no segment accepts the type.
    /// </summary>
    private int GetSegmentIdByConnectionType(int outConnectionType, out EndlessModeConnectorTrigger inConnector) {
        if (endlessModeInDict.TryGetValue(outConnectionType, out var segmentIds)) {

            int targetSegmentId = 0 ;
            int tryCount = 0;
            do {
                if (tryCount > 100) {
                    Debug.LogError("Could not find an unsued tile after 100 tries");
                    targetSegmentId = prevSegmentId;
                    break;
                }
                targetSegmentId = segmentIds[random.Next(segmentIds.Count)];
                tryCount++;
            } while(targetSegmentId == currentSegmentId || targetSegmentId == prevSegmentId);

            if(endlessModeConnectorDict.TryGetValue(targetSegmentId, out var connectorSegmentList)) {
                foreach (var segmentConnector in connectorSegmentList) {
                    if((int)segmentConnector.InConnection == outConnectionType) {
                        inConnector = segmentConnector;
                        return targetSegmentId;
                    }
                }
            }
        }

        inConnector = null;
        return -1;
    }

    /// <summary>
    /// Switches every timeline of the state on or off and keeps CurrentlyActiveInState in step; an
    /// unknown state id only logs an error.
    /// </summary>
    private void SetLevelStateActive(int stateId, bool active) {
        LevelData.LevelState targetState = levelData.GetState(stateId);
        if (targetState == null) {
            Debug.LogErrorFormat("Target state with id {0} does not exist.", stateId);
            return;
        }
        foreach (var timelineId in targetState.activeTimelineIds) {
            if (TimelinesDict.TryGetValue(timelineId, out var timeline)) {
                timeline.gameObject.SetActive(active);
                timeline.CurrentlyActiveInState = active;
            }
        }
    }

    /// <summary>
    /// Sets ActiveSelf on every registered object of the given type in the state's active
    /// timelines; an unknown state id only logs an error.
    /// </summary>
    private void SetLevelObjectsActive(int stateId, int levelObjectTypeId, bool active) {
        LevelData.LevelState targetState = levelData.GetState(stateId);
        if (targetState == null) {
            Debug.LogErrorFormat("Target state with id {0} does not exist.", stateId);
            return;
        }
        for (int i = 0; i < targetState.activeTimelineIds.Length; i++) {
            if (timelinesFramesObjectsDict.TryGetValue(targetState.activeTimelineIds[i], out var frames)) {
                foreach (var framePair in frames) {
                    foreach (var obj in framePair.Value) {
                        if(obj.Type == levelObjectTypeId) {
                            obj.ActiveSelf = active;
                        }
                    }
                }
            }
        }
    }
    #endregion

}
