/*
 * Holds one level's metadata and content as a serializable record: public fields carry XML element
 * names, defaults come from the parameterless constructor, and a second constructor fills the
 * record from an API `Level`. `SerializeSceneObjects` walks a level's scene hierarchy. It turns
 * timelines, frames and blocks into flat `SerializedLevelObject` entries, then appends the objects
 * outside the timelines. `SimplifyGround` merges runs of adjacent ground blocks into single
 * entries whose data holds a box size. `levelExits` and `connectedLevels` are parallel lists kept
 * the same length by `UpdateNumberOfExits`, and they are read by `GetTargetSceneId` and by the
 * reachability search in `ConnectsToLevel` and `ConnectsToLevelRecursive`. Edits are stamped
 * through `OnChange`.
 */
using Moments;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Events;
using Vectronom.API.Schema;
using Rewired;
using Sirenix.OdinInspector;
using Debug = UnityEngine.Debug;

/// <summary>
/// Fields without an Xml attribute (`progression`, `nonLoopingTimelines`, `timelineLength`) are
/// still written by XmlSerializer, under their field names.
/// </summary>
[Serializable, XmlRoot("LevelData")]
public class LevelData : GenericJsonClass<LevelData, UnityFileStorage>, ISerializationCallbackReceiver
{
	#region Enums
	/// <summary>
	/// Numbered from 1, so a default value of 0 matches no member; new levels start at
	/// `workInProgress`.
	/// </summary>
	public enum LevelStatus
	{
		workInProgress = 1,
		pendingReview = 2,
		alpha = 3,
		beta = 4,
		final = 5,
		readyToUpload = 6,
	}
	/// <summary>
	/// `hub` matters to the connection search, which never steps into a hub level; `UserGenerated`
	/// is the type the API-based constructor assigns.
	/// </summary>
	public enum LevelType
	{
		level = 1,
		hub = 2,
		menu = 3,
		other = 4,
		test = 5,
		UserGenerated = 6,
		Template = 7,
		credits = 8,
		endless = 9,
	}
    /// <summary>
    /// Read only by `SimplifyGround`: `DontOptimize` returns at once, `OptimizeYOnly` merges
    /// vertical runs only, and `OptimizeXYZ` then also merges along X and then Z.
    /// </summary>
    public enum OptimizationMode
    {
        DontOptimize,
        OptimizeYOnly,
        OptimizeXYZ
    }

    #endregion

    #region Variables

	//properties
	[XmlElement("id")]
	public string id;
	[XmlElement("name")]
	public string name;
	[XmlElement("author")]
	public string author;
	[XmlElement("version")]
	public int version;
	[XmlElement("type")]
	public LevelType type;
	[XmlElement("status")]
	public LevelStatus status;
	[XmlElement("creationDate")]
	public string creationDateString;
    /// <summary>
    /// The getter reparses the string on every read and falls back to the current time when parsing
    /// fails, so an empty or broken string gives a different value on each read. The setter writes
    /// the round-trip "O" format, which TryParse reads back with milliseconds intact.
    /// </summary>
    [XmlIgnore]
    public DateTime CreationDate
    {
        get
        {
            DateTime t;
            if (DateTime.TryParse(creationDateString, out t))
            {
                return t;
            }
            return DateTime.Now;
        }
        private set => creationDateString = value.ToString("O");
    }
	[XmlElement("lastModified")]
	public string lastModifiedString;
	[XmlElement]
	public string lastModifiedBy;
    /// <summary>
    /// Works like `CreationDate`: parsed on each read, current time on failure, written in "O"
    /// format.
    /// </summary>
    [XmlIgnore]
    public DateTime LastModified
    {
        get
        {
            DateTime t;
            if (DateTime.TryParse(lastModifiedString, out t))
            {
                return t;
            }
            return DateTime.Now;
        }
        private set => lastModifiedString = value.ToString("O");
    }

	//level data
	[XmlElement("scenePath")]
	public string scenePath;
	/// <summary>
	/// Index i here pairs with index i of `connectedLevels`, which names the level that exit i
	/// leads to; `UpdateNumberOfExits` removes and pads both lists together to keep that pairing.
	/// </summary>
	[XmlArray("levelExits"), XmlArrayItem("exitObjectId")]
	public List<Vector3> levelExits;
    [XmlArray("connectedLevels"), XmlArrayItem("levelId")]
    public List<string> connectedLevels;
    [XmlElement("musicTrackId")]
    public string musicTrackId;
    [XmlArray("initialMusicParameters"), XmlArrayItem("parameter")]
    public List<SerializedParameter> initialMusicParameters;
    [XmlElement("musicTrackIndex")]
	public int musicTrackIndex;
	[XmlElement("stepFrameOnBeat")]
	public bool stepFrameOnBeat;
    [XmlElement("stepFrameOnBeatMarker")]
    public bool stepFrameOnBeatMarker;
    [XmlElement("splitAngle")]
	public float splitAngle;
    /// <summary>
    /// The XML element name is `spliePalettes`, not the field name, so stored data must use that
    /// exact element name to load.
    /// </summary>
    [XmlArray("spliePalettes"), XmlArrayItem("palette")]
    public List<SerializedParameter> splitPalettes;
    [XmlElement("colorScheme")]
    public int colorSchemeIndex;//this one is deprecated. The basePalette is to be used instead
    [XmlElement("basePalette")]
    public string basePaletteName;//this is the new color palette system
    [XmlElement("darkPalette")]
    public string darkPaletteName;//this is the new color palette system
    [XmlElement("preserveBasePalette")]
    public bool preserveBasePalette;//this is the new color palette system
    [XmlElement("colorSplit")]
	public Vector4 colorSplitInfo;
	[XmlElement("overrideCameraSize")]
	public bool overrideCameraSize;
	[XmlElement("startCameraSize")]
	public float startCameraSize;
    [XmlElement("cameraPlayerWeight")]
    public float cameraPlayerWeight;
    /// <summary>
    /// The element name is spelled `overrideGloablBackgroundSettings`; data must match it to load.
    /// </summary>
    [XmlElement("overrideGloablBackgroundSettings")]
    public bool overrideGlobalBackgroundSettings;
	[XmlElement("backgroundSettings")]
	public CameraBehavior.CameraBackgroundSettings cameraBackgroundSettings;
	[XmlElement("numberOfPickups")]
	public int numberOfPickups;
	[XmlElement("difficulty")]
	public int difficulty;
    [XmlElement("overrideLightSetup")]
    public bool overrideLightSetup;
    [XmlElement("lightSetup")]
    public LightSetup lightSetup;
    [XmlElement("anchorPoint")]
	public Vector3 anchorPoint;
    /// <summary>
    /// Filled by `SerializeSceneObjects` with the ids of timelines whose own GameObject was
    /// inactive, each id at most once.
    /// </summary>
    [XmlArray("initiallyDisabledTimelines")]
    public List<int> initiallyDisabledTimelines;
    [XmlArray("serializedLevelObjects"), XmlArrayItem("levelObject")]
	public List<SerializedLevelObject> serializedLevelObjects;
	[XmlArray("serializedTimelines"), XmlArrayItem("timeline")]
	public List<SerializedIdNameObject> serializedTimelines;
    [XmlElement("useStateSystem")]
    public bool useStateSystem;
    [XmlArray("levelStates"), XmlArrayItem("levelState")]
    public List<LevelState> levelStates;
    [XmlArray("initialState")]
    public int initialState;
    /// <summary>
    /// Counter behind `GetNewLevelExitId`; it is saved with the level and copied by `CopyFrom`, so
    /// ids keep rising across saves.
    /// </summary>
    [XmlElement("newLevelExitId")]
    public int newLevelExitId;
	/// <summary>
	/// Each entry ties a set of save flags to timelines it switches; `HasFlagRequirement` searches
	/// it by timeline id.
	/// </summary>
	public SerializedGameProgression[] progression;
	public List<int> nonLoopingTimelines;
    public int timelineLength;
    #endregion

    #region Constructors
    /// <summary>
    /// Sets every default so that no list is null. The order matters: `CreationDate` must be set
    /// before `id` is built from it, and `author` must be set before `lastModifiedBy` copies it.
    /// </summary>
    public LevelData() : base()
	{
		//general
		scenePath = "";
		name = "";
		author = GetAuthor();
		lastModifiedBy = author;
		version = 0;
		type = LevelType.level;
		status = LevelStatus.workInProgress;
		// `CreationDate` and `LastModified` each read `DateTime.Now` separately, so they can
		// differ by a few ticks.
		CreationDate = DateTime.Now;
		LastModified = DateTime.Now;
		musicTrackId = "event:/music";
		initialMusicParameters = new List<SerializedParameter>();
		musicTrackIndex = 0;
		stepFrameOnBeat = true;
        stepFrameOnBeatMarker = false;
        colorSchemeIndex = 20;
		splitAngle = 0;
        splitPalettes = new List<SerializedParameter>();
		overrideCameraSize = false;
		startCameraSize = -1;
        overrideGlobalBackgroundSettings = false;
        cameraBackgroundSettings = new CameraBehavior.CameraBackgroundSettings();
        overrideLightSetup = false;
        lightSetup = new LightSetup();
        //gameplay
        numberOfPickups = 0;
        difficulty = 0;
		levelExits = new List<Vector3>();
        connectedLevels = new List<string>();
		initiallyDisabledTimelines = new List<int>();
		serializedLevelObjects = new List<SerializedLevelObject>();
		// `id` combines a millisecond timestamp (pattern yyyy-MM-dd-HH-mm-ss-fff-) with the
		// author. Two levels created by the same user in the same millisecond would get the same
		// id, and an empty author leaves the id ending in "-".
		id = CreationDate.ToString("yyyy-MM-dd-HH-mm-ss-fff-") + author;
		serializedTimelines = new List<SerializedIdNameObject>();
        useStateSystem = true;
        // A single state with id 0, matching `initialState` 0, so `GetState(initialState)` finds a
        // state on a fresh level.
        levelStates = new List<LevelState>
        {
            new LevelState(0)
        };
        initialState = 0;
        newLevelExitId = 0;
        nonLoopingTimelines = new List<int>();
        progression = new SerializedGameProgression[0];
        timelineLength = 4;
    }

	/// <summary>
	/// Runs the parameterless constructor first, so every list exists and unset fields keep their
	/// defaults. A null `creator` gives an empty author.
	/// </summary>
	public LevelData(Level level) : this()
	{
		id = level.GetLevelId();
		name = level.title;
		author = level.creator != null ? level.creator.nick : "";
		lastModifiedBy = author;
		version = 0;
		type = LevelType.UserGenerated;
		// Both dates are parsed from `created_at`. When parsing fails, they keep the current-time
		// values the default constructor set.
		if (DateTime.TryParse(level.created_at, out DateTime creationDate))
		{
			CreationDate = creationDate;
		}
		if (DateTime.TryParse(level.created_at, out DateTime lastModifiedDate))
		{
			LastModified = lastModifiedDate;
		}
		status = level.level.status;
		// The default constructor leaves this list empty, so these become the only entries, and
		// `GetMusicLevelIndex` and `GetMusicProgression` find them.
		initialMusicParameters.Add(new SerializedParameter("level_index", level.level.musicLevelIndex));
		initialMusicParameters.Add(new SerializedParameter("progression", level.level.musicProgressionIndex));
		basePaletteName = level.level.basePaletteName;
		anchorPoint = level.level.anchorPoint;
		// Both target lists are empty here, so inserting at index 0 leaves them holding exactly
		// the source's items in order.
		serializedLevelObjects.InsertRange(0, level.level.serializedLevelObjects);
		serializedTimelines.InsertRange(0, level.level.serializedTimelines);
        useStateSystem = true;
        initialState = 0;
        // Replaces the default state with one named "Default State" that activates timelines 0, 1
        // and 2.
        levelStates = new List<LevelState>
        {
            new LevelState(0) { name = "Default State", activeTimelineIds = new int[] { 0, 1, 2 } }
        };
        timelineLength = level.level.timelineLength;
    }
	#endregion

	/// <summary>
	/// Linear scan in list order. Returns a new array, which is empty when nothing matches.
	/// </summary>
	public SerializedLevelObject[] GetAllLevelObjectsOfType(int typeId)
	{
		List<SerializedLevelObject> result = new List<SerializedLevelObject>();
		foreach (SerializedLevelObject item in serializedLevelObjects)
		{
			if (item.typeId == typeId)
			{
				result.Add(item);
			}
		}
		return result.ToArray();
	}

	/// <summary>
	/// Exit objects have type id 4 and store their exit id as the data string. `int.Parse` throws
	/// on data that is not a plain integer, unlike the `TryParse` that `ConnectsToLevel` uses on
	/// the same objects.
	/// </summary>
	public int[] GetAllExitIds()//exits lead into the next level
	{
		List<int> result = new List<int>();
		foreach(SerializedLevelObject item in GetAllLevelObjectsOfType(4))
		{
			result.Add(int.Parse(item.data));
		}
		return result.ToArray();
	}

    /// <summary>
    /// Starts at 1 and returns one past the highest id seen that is 1 or above, so id 0 alone gives
    /// 1 and ids 0 and 1 give 2.
    /// </summary>
    public int GetNewTimelineIndex()
    {
        int result = 1;
        foreach (SerializedIdNameObject item in serializedTimelines)
        {
            // Gaps are never reused: ids 1 and 5 give 6, not 2.
            if (item.id >= result)
            {
                result = item.id + 1;
            }
        }
        return result;
    }

    /// <summary>
    /// Post-increment: the first call on a fresh level returns 0 and leaves the counter at 1.
    /// </summary>
    public int GetNewLevelExitId()
    {
        return newLevelExitId++;
    }

	/// <summary>
	/// Lists with simple values are copied item by item. serializedTimelines, levelStates,
	/// nonLoopingTimelines, progression and cameraBackgroundSettings are assigned by reference, so the
	/// copy shares them with source. id, author, lastModifiedBy, the dates, version, scenePath and the
	/// objects (with the anchorPoint and initiallyDisabledTimelines written along with them) are not
	/// copied.
	/// </summary>
	public void CopyFrom(LevelData source)
	{
		// The suffix is appended with no space, so "Forest" becomes "Forest(Copy)".
		name = source.name + "(Copy)";
		type = source.type;
		status = source.status;
        musicTrackId = source.musicTrackId;
        // Clearing first makes a copy into a reused instance replace the old entries instead of
        // appending to them. New `SerializedParameter` objects keep later value edits on either
        // side from reaching the other.
        initialMusicParameters.Clear();
		foreach (SerializedParameter item in source.initialMusicParameters)
		{
            initialMusicParameters.Add(new SerializedParameter(item.name,item.value));
		}
		musicTrackIndex = source.musicTrackIndex;
		stepFrameOnBeat = source.stepFrameOnBeat;
        stepFrameOnBeatMarker = source.stepFrameOnBeatMarker;
        colorSchemeIndex = source.colorSchemeIndex;
        basePaletteName = source.basePaletteName;
        darkPaletteName = source.darkPaletteName;
        preserveBasePalette = source.preserveBasePalette;
		splitAngle = source.splitAngle;
        splitPalettes.Clear();
        foreach (SerializedParameter item in source.splitPalettes)
        {
            splitPalettes.Add(new SerializedParameter(item.name, item.value));
        }
        colorSplitInfo = source.colorSplitInfo;
		overrideCameraSize = source.overrideCameraSize;
		startCameraSize = source.startCameraSize;
        cameraPlayerWeight = source.cameraPlayerWeight;
        overrideGlobalBackgroundSettings = source.overrideGlobalBackgroundSettings;
        cameraBackgroundSettings = source.cameraBackgroundSettings;
        overrideLightSetup = source.overrideLightSetup;
        // Goes through the copy constructor, so the copy's light settings can change without
        // touching the source.
        lightSetup = new LightSetup(source.lightSetup);
		numberOfPickups = source.numberOfPickups;
		difficulty = source.difficulty;
        levelExits.Clear();
		foreach (Vector3 item in source.levelExits)
		{
			levelExits.Add(item);
		}
        connectedLevels.Clear();
		foreach (string item in source.connectedLevels)
		{
			connectedLevels.Add(item);
		}
		// Because these members are shared, adding a state or timeline through one instance also
		// shows up in the other.
		serializedTimelines = source.serializedTimelines;
        useStateSystem = source.useStateSystem;
        levelStates = source.levelStates;
        initialState = source.initialState;
        newLevelExitId = source.newLevelExitId;
        nonLoopingTimelines = source.nonLoopingTimelines;
        progression = source.progression;
        timelineLength = source.timelineLength;
	}

	/// <summary>
	/// True once `SerializeSceneObjects` or the API constructor has placed at least one object.
	/// </summary>
	public bool HasSerializedLevelData()
	{
		return serializedLevelObjects.Count > 0;
	}

	public bool HasSerializedTimelines()
	{
		return serializedTimelines.Count > 0;
	}

	/// <summary>
	/// Overwrites `name` with the scene name as well as storing the path.
	/// </summary>
	public void SetScene(UnityEngine.SceneManagement.Scene _scene)
	{
		scenePath = _scene.path;
		name = _scene.name;
	}

	/// <summary>
	/// The stored float is truncated by the cast. A missing parameter yields -1 from
	/// `GetMusicParameter`.
	/// </summary>
	public int GetMusicLevelIndex()
	{
		return (int)GetMusicParameter("level_index");
	}

	/// <summary>
	/// Updates the existing `level_index` entry, or adds one when it is absent.
	/// </summary>
	public void SetMusicLevelIndex(int index)
	{
		SetMusicMusicParameter("level_index", index);
	}

	public float GetMusicProgression()
	{
		return GetMusicParameter("progression");
	}

	public void SetMusicProgression(float value)
	{
		SetMusicMusicParameter("progression", value);
	}

    /// <summary>
    /// Returns the first state with a matching id, or null when none matches, so callers must check
    /// for null.
    /// </summary>
    public LevelState GetState(int stateId)
    {
        foreach(LevelState state in levelStates)
        {
            if(state.id == stateId)
            {
                return state;
            }
        }
        return null;
    }

    /// <summary>
    /// False when `levelStates` is empty; otherwise true as soon as any state lists the id.
    /// </summary>
    public bool IsTimelineActiveInAnyState(int timelineId)
    {
        foreach(LevelState state in levelStates)
        {
            if (state.activeTimelineIds.Contains(timelineId))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// When `progression` is null, returns false without assigning `conditions`, so the caller's
    /// array stays as it was. Otherwise `conditions` always receives a new array of every matching
    /// entry, which is empty when the result is false.
    /// </summary>
    public bool HasFlagRequirement(int timelineId, ref SerializedGameProgression[] conditions)
	{
		if(progression == null)
		{
			return false;
		}
		List<SerializedGameProgression> foundConditions = new List<SerializedGameProgression>();
		bool found = false;
		for(int i = 0; i < progression.Length; i++)
		{
			if (progression[i].ContainsTimeline(timelineId))
            {
                foundConditions.Add(progression[i]);
                found = true;
            }
		}
		conditions = foundConditions.ToArray();
		return found;
	}

	/// <summary>
	/// Returns all children of the specified parent in a list sorted by sibling index
	/// </summary>
	protected List<Transform> GetSortedChildTransforms(Transform parent)
	{
		List<Transform> tmpTransforms = new List<Transform>(parent.childCount);
		for (int j = 0; j < parent.childCount; j++)
		{
			tmpTransforms.Add(parent.GetChild(j));
		}
		tmpTransforms.Sort((a, b) => a.GetSiblingIndex().CompareTo(b.GetSiblingIndex()));
		return tmpTransforms;
	}

	/// <summary>
	/// Rebuilds the object, timeline, disabled-timeline and non-looping lists from scratch. It
	/// requires `levelParent` to carry a `LevelObjectHandler` and a direct child named "Timelines".
	/// Triggers whose target timeline cannot be found are destroyed in the scene as a side effect.
	/// </summary>
	public void SerializeSceneObjects(GameObject levelParent, Vector3 _anchorPoint, OptimizationMode optimizationMode)
	{
        // Counts distinct pickup ids, including those on inactive children, so pickups with ids 3,
        // 3 and 5 count as 2.
        numberOfPickups = levelParent.GetComponentsInChildren<CollectablePickup>(true).Select((CollectablePickup pickup) => pickup.pickupId).Distinct().Count();
		anchorPoint = _anchorPoint;
		serializedLevelObjects.Clear();
		initiallyDisabledTimelines.Clear();
		serializedTimelines.Clear();
        nonLoopingTimelines.Clear();
		LevelBlocks levelBlocks = GameManager.Instance.levelBlocks;
		LevelObjectHandler levelObjectHandler = levelParent.GetComponent<LevelObjectHandler>();
		Transform timelinesParent = levelParent.transform.Find("Timelines");
		// New ids are pre-incremented from the highest existing id, so with a highest id of 7 the
		// first timeline without a component gets 8.
		int nextTimelineId = levelObjectHandler.GetHighestTimelineID();
		//set ids for all timelines first
		for (int k = 0; k < timelinesParent.childCount; k++)
		{
			Transform timeline = timelinesParent.GetChild(k);
			if (timeline.gameObject.GetComponent<SerializableTimeline>() == null)
            {
				timeline.gameObject.AddComponent<SerializableTimeline>().Id = ++nextTimelineId;
			}
		}
		// Called after every timeline has an id and before any `TimelinesDict` lookup below, so
		// those lookups see the refreshed dictionary.
		levelObjectHandler.RefreshTimelinesDict();
		//now add all timelines with the according id
		for (int i = 0; i < timelinesParent.childCount; i++)
        {
            Transform timeline = timelinesParent.GetChild(i);
			// The child index is only a fallback; when the timeline has a `SerializableTimeline`,
			// its `Id` is what every entry records as its timeline.
			int owningTimeline = i;
			bool dontLoop = false;
			SerializableTimeline serializableTimeline = timeline.gameObject.GetComponent<SerializableTimeline>();
			if (serializableTimeline != null)
            {
				owningTimeline = serializableTimeline.Id;
				dontLoop = serializableTimeline.DontLoop;
			}
			else
			{
				serializableTimeline = timeline.gameObject.AddComponent<SerializableTimeline>();
				serializableTimeline.Id = ++nextTimelineId;
				serializableTimeline.DontLoop = false;
			}
			// Uses `activeSelf`, the timeline's own flag, so a timeline is listed only when it is
			// itself switched off, not when a parent is inactive.
			if (!timeline.transform.gameObject.activeSelf && !initiallyDisabledTimelines.Contains(owningTimeline))
			{
				initiallyDisabledTimelines.Add(owningTimeline);
			}
			// `j` is the frame index, stored as `frame` on every entry from this child.
			for (int j = 0, l = timeline.childCount; j < l; j++)
			{
				Transform frame = timeline.GetChild(j);
				List<SerializedLevelObject> currentFrameObjects = new List<SerializedLevelObject>();
                //prefabs are assigned according to their id
                foreach (Transform levelBlock in GetSortedChildTransforms(frame))
				{
					// Counts the triggers kept on this block. A block with at least one valid
					// trigger is written only as trigger entries and never as a block.
					int numberTriggers = 0;
					foreach (TriggerTimelineBase currentTrigger in levelBlock.gameObject.GetComponents<TriggerTimelineBase>())
					{
						// Trigger subtypes map to type ids 6 (on), 7 (off) and 8 (toggle); any
						// other `TriggerTimelineBase` stays at -1.
						int typeId = -1;
						if(currentTrigger is TriggerTimelineOn)
						{
							typeId = 6;
						}
						if (currentTrigger is TriggerTimelineOff)
						{
							typeId = 7;
						}
						if (currentTrigger is TriggerTimelineToggle)
						{
							typeId = 8;
						}
						// A trigger is dropped and its component destroyed in two cases: its
						// target index is missing from `TimelinesDict`, or the index maps to null.
						if (levelObjectHandler.TimelinesDict.ContainsKey(currentTrigger.TargetTimelineIndex))
						{
							if (levelObjectHandler.TimelinesDict[currentTrigger.TargetTimelineIndex] != null)
							{
								// Triggers go straight into `serializedLevelObjects` rather than
								// the frame list, so they skip ground merging and come before the
								// frame's block entries.
								serializedLevelObjects.Add(new SerializedLevelObject(typeId, owningTimeline, j, levelBlock.position, currentTrigger.GetData()));
								numberTriggers++;
							}
							else
							{
								Debug.LogFormat("TargetTimelineIndex {0} no longer exists. Cleaning up by removing component", currentTrigger.TargetTimelineIndex);
								UnityEngine.Object.DestroyImmediate(currentTrigger);
							}	
						}
						else
						{
							Debug.LogFormat("TargetTimelineIndex {0} no longer exists. Cleaning up by removing component", currentTrigger.TargetTimelineIndex);
							UnityEngine.Object.DestroyImmediate(currentTrigger);
						}
					}
					// The data string comes from `ISerializableLevelObject.GetData` and is empty
					// when the block has no such component.
					ISerializableLevelObject levelObject = levelBlock.gameObject.GetComponent<ISerializableLevelObject>();
					string data = "";
					if (levelObject != null)
					{
						data = levelObject.GetData();
					}
					if (numberTriggers == 0)
					{
                        // The `SerializedLevelObject` constructor truncates the position to
                        // integers, so x 2.9 becomes 2 and -0.5 becomes 0.
                        currentFrameObjects.Add(new SerializedLevelObject(levelBlocks.GetBlockId(levelBlock.gameObject), owningTimeline, j, levelBlock.position, data));
                    }
                }
				//find all ground blocks on the same height, same x and same y
				SimplifyGround(currentFrameObjects, optimizationMode);
				// Merging runs on each frame's list separately, so ground blocks from different
				// frames or timelines never join into one run.
				serializedLevelObjects.AddRange(currentFrameObjects);
				// An empty frame still leaves one entry, of type 14, at the frame's position.
				if (frame.childCount == 0)
				{
					serializedLevelObjects.Add(new SerializedLevelObject(14, owningTimeline, j, frame.position, ""));
				}
			}
			// Each timeline is recorded by its id together with its GameObject name.
			serializedTimelines.Add(new SerializedIdNameObject(owningTimeline, timeline.name));
			if (dontLoop && !nonLoopingTimelines.Contains(owningTimeline))
			{
				nonLoopingTimelines.Add(owningTimeline);
			}
		}
		//sky layer objects after timelines to prevent errors loading onlyshowontimeline objects
		List<SerializedLevelObject> skyObjects = new List<SerializedLevelObject>();
		// Covers the direct children of `levelParent` other than "Timelines". They are written
		// with timeline -1 and frame 0, and the kept triggers again bypass merging.
		foreach (Transform layerObject in GetSortedChildTransforms(levelParent.transform))
        {
			int numberTriggers = 0;
			if (layerObject.name == "Timelines")
			{
				continue;
			}
			foreach (TriggerTimelineBase currentTrigger in layerObject.gameObject.GetComponents<TriggerTimelineBase>())
			{
				int typeId = -1;
				if (currentTrigger is TriggerTimelineOn)
				{
					typeId = 6;
				}
				if (currentTrigger is TriggerTimelineOff)
				{
					typeId = 7;
				}
				if (currentTrigger is TriggerTimelineToggle)
				{
					typeId = 8;
				}
				if (levelObjectHandler.TimelinesDict.ContainsKey(currentTrigger.TargetTimelineIndex))
				{
					if (levelObjectHandler.TimelinesDict[currentTrigger.TargetTimelineIndex] != null)
					{
						serializedLevelObjects.Add(new SerializedLevelObject(typeId, -1, 0, layerObject.position, currentTrigger.GetData()));
						numberTriggers++;
					}
					else
					{
						Debug.LogFormat("TargetTimelineIndex {0} no longer exists. Cleaning up by removing component", currentTrigger.TargetTimelineIndex);
						UnityEngine.Object.DestroyImmediate(currentTrigger);
					}
				}
				else
				{
					Debug.LogFormat("TargetTimelineIndex {0} no longer exists. Cleaning up by removing component", currentTrigger.TargetTimelineIndex);
					UnityEngine.Object.DestroyImmediate(currentTrigger);
				}
			}
			if (numberTriggers == 0)
			{
				// Only objects without kept triggers get a block id and a merged ground pass.
				int typeId = levelBlocks.GetBlockId(layerObject.gameObject);
				ISerializableLevelObject levelObject = layerObject.gameObject.GetComponent<ISerializableLevelObject>();
				string data = "";
				if (levelObject != null)
				{
					data = levelObject.GetData();
				}
				skyObjects.Add(new SerializedLevelObject(typeId, -1, 0, layerObject.position, data));
			}
		}
		// Sky objects are merged among themselves and appended last, after every timeline entry.
		SimplifyGround(skyObjects, optimizationMode);
		serializedLevelObjects.AddRange(skyObjects);
		Debug.Log("Serialized " + serializedLevelObjects.Count + " level objects");
	}

    /// <summary>
    /// Sets one field of a '|'-separated size string; null or empty data starts as "1|1|1". For
    /// example, ("1|1|1", 1, 4) returns "1|4|1". Data with fewer than index+1 fields throws.
    /// </summary>
    private string replaceNthInt(string oldValue, int index, int newValue)
    {
        string[] data = (string.IsNullOrEmpty(oldValue) ? "1|1|1" : oldValue).Split('|');
        data[index] = newValue.ToString();
        return string.Join("|", data);
    }

    /// <summary>
    /// Affects only entries of type 0 and removes merged entries from `objects` in place. The first
    /// block of each run keeps its position and gets the run length in its data: field 1 for Y,
    /// field 0 for X, field 2 for Z.
    /// </summary>
    private void SimplifyGround(List<SerializedLevelObject> objects, OptimizationMode mode)
    {
        if(mode == OptimizationMode.DontOptimize)
        {
            return;
        }
        // Y-Simplification
        var groups = objects.Where(o => o.typeId == 0).OrderBy(o => o.y).GroupBy(o => new { x = o.x, z = o.z }).Where(o => o.Count() > 1);
        HashSet<SerializedLevelObject> toRemove = new HashSet<SerializedLevelObject>();
        foreach (var group in groups)
        {
            int continuousY = 0;
            SerializedLevelObject last = null;
            foreach (var obj in group)
            {
                // Trace for a column at y 0, 1, 2 and 5: y0 starts a run; y1 (0+1) and y2 (0+2)
                // are removed and the count reaches 3. y5 is not 0+3, so y0 gets "1|3|1" and y5
                // starts a new run.
                if (last == null || obj.y != last.y + continuousY)
                {
                    if (continuousY > 1)
                    {
                        last.data = replaceNthInt(last.data, 1, continuousY);
                    }
                    last = obj;
                    continuousY = 1;
                }
                else
                {
                    toRemove.Add(obj);
                    continuousY++;
                }
            }
			// Writes the final run even when its length is 1, so the last run's first block always
			// ends up with a size string.
			last.data = replaceNthInt(last.data, 1, continuousY);
		}
        objects.RemoveAll(o => toRemove.Contains(o));

        if(mode == OptimizationMode.OptimizeXYZ)
        {
            // X-Simplification
            toRemove.Clear();
            // Grouping includes `data`, so only columns of equal height merge; two "1|3|1" columns
            // at x 4 and 5 become a single "2|3|1" at x 4. A block that was alone in its column
            // keeps its original data and only groups with identical data strings.
            var groupsX = objects.Where(o => o.typeId == 0).OrderBy(o => o.x).GroupBy(o => new { z = o.z, y = o.y, data = o.data }).Where(o => o.Count() > 1);
            foreach (var group in groupsX)
            {
                int continuousX = 0;
                SerializedLevelObject last = null;
                foreach (var obj in group)
                {
                    if (last == null || obj.x != last.x + continuousX)
                    {
                        if (continuousX > 1)
                        {
                            last.data = replaceNthInt(last.data, 0, continuousX);
                        }
                        last = obj;
                        continuousX = 1;
                    }
                    else
                    {
                        toRemove.Add(obj);
                        continuousX++;
                    }
                }
                last.data = replaceNthInt(last.data, 0, continuousX);
            }
            objects.RemoveAll(o => toRemove.Contains(o));
            // Z-Simplification
            toRemove.Clear();
            // Same walk along Z, grouped by x, y and the size string from the earlier passes, so
            // only equal X-by-Y slabs merge.
            var groupsZ = objects.Where(o => o.typeId == 0).OrderBy(o => o.z).GroupBy(o => new { x = o.x, y = o.y, data = o.data }).Where(o => o.Count() > 1);
            foreach (var group in groupsZ)
            {
                int continuousZ = 0;
                SerializedLevelObject last = null;
                foreach (var obj in group)
                {
                    if (last == null || obj.z != last.z + continuousZ)
                    {
                        if (continuousZ > 1)
                        {
                            last.data = replaceNthInt(last.data, 2, continuousZ);
                        }
                        last = obj;
                        continuousZ = 1;
                    }
                    else
                    {
                        toRemove.Add(obj);
                        continuousZ++;
                    }
                }
                last.data = replaceNthInt(last.data, 2, continuousZ);
            }
            objects.RemoveAll(o => toRemove.Contains(o));
        }
    }

    /// <summary>
    /// During play mode this only logs a warning, and the timestamp and editor name stay as they
    /// were.
    /// </summary>
    public void OnChange()
	{
		if(Application.isPlaying)
		{
			Debug.LogWarning("Don't change during play mode");
			return;
		}
		LastModified = DateTime.Now;
		lastModifiedString = LastModified.ToString("O");
		// The editor is taken from the current OS user, cleaned the same way as at creation.
		lastModifiedBy = GetAuthor();
	}

	/// <summary>
	/// Trace: exits [A,B,C] with connections [a,b,c] and a new list [A,C,D]. B and b are removed,
	/// giving [A,C] and [a,c]. D is appended, and `connectedLevels` is padded with this level's own
	/// id, giving [a,c,id]. `OnChange` runs only when something changed.
	/// </summary>
	public void UpdateNumberOfExits(List<Vector3> listOfExits)
	{
		bool changed = false;
		for(int i = 0; i < levelExits.Count; i++)
		{
			// Removal is by shared index, so `connectedLevels` must be at least as long as
			// `levelExits` here or `RemoveAt` throws. The `i--` re-checks the element that shifted
			// into the removed slot.
			if(!listOfExits.Contains(levelExits[i]))
			{
				levelExits.RemoveAt(i);
				connectedLevels.RemoveAt(i);
                i--;
				changed = true;
			}
		}
		for (int i = 0; i < listOfExits.Count; i++)
		{
			if (!levelExits.Contains(listOfExits[i]))
			{
				levelExits.Add(listOfExits[i]);
				changed = true;
			}
		}
		// A newly added exit first points back to this level itself until it is reassigned.
		while(connectedLevels.Count < levelExits.Count)
        {
			connectedLevels.Add(id);
            changed = true;
		}
		if(changed)
		{
			OnChange();
		}
	}

	/// <summary>
	/// Matches with Vector3 ==, which in Unity tolerates tiny differences. When nothing matches, it
	/// returns the literal text "no connection found" rather than null.
	/// </summary>
	public string GetTargetSceneId(Vector3 exitPosition)
	{
		for(int i = 0; i < levelExits.Count; i++)
		{
			if(levelExits[i] == exitPosition)
			{
				return connectedLevels[i];
			}
		}
		return "no connection found";
	}

    /// <summary>
    /// Tries each exit of this level and searches onward from the level it leads to. On success,
    /// `anchorPoint` is that exit's position. When there is no path, or no connection entry for
    /// this level, `anchorPoint` is this level's own anchor and the result is false.
    /// </summary>
    public bool ConnectsToLevel(string targetSceneId, out Vector3 anchorPoint)
    {
        List<string> visitedScenes = new List<string>();
        if(GameManager.Instance.UseLevelConnectionSystem)
        {
            // The sheet maps this level's id to a dictionary keyed by exit id. `global::` selects
            // the top-level `LevelConnection` type, not the nested class below.
            if(!GameManager.Instance.CurrentLevelConnectionSheet.ConnectionDict.TryGetValue(this.id, out Dictionary<int, global::LevelConnection> connectionDict))
            {
                anchorPoint = this.anchorPoint;
                return false;
            }
            //find all loaded sheets that contain exits to the start level
            foreach(KeyValuePair<int, global::LevelConnection> exitConnection in connectionDict)
            {
                // The visited list is reset for each exit, so levels seen while searching one exit
                // do not block the search from another.
                visitedScenes.Clear();
                if (LevelDataHandler.GetLevelData(exitConnection.Value.ToLevelId).ConnectsToLevelRecursive(targetSceneId, ref visitedScenes))
                {
                    //search through level objects of that loaded level to check if the exit is there
                    foreach (var serializedLevelObject in serializedLevelObjects)
                    {
                        // When the path exists but no exit object of type 4 carries that exit id,
                        // the loop moves on to the next connection.
                        if (serializedLevelObject.typeId == 4 && int.TryParse(serializedLevelObject.data, out int exitObjectId) && exitObjectId == exitConnection.Key)
                        {
                            anchorPoint = serializedLevelObject.GetPosition();
                            return true;
                        }
                    }
                }
            }
        }
        else
        {
            // Legacy mode relies on the parallel lists: a path through `connectedLevels[i]`
            // returns `levelExits[i]`.
            for (int i = 0; i < connectedLevels.Count; i++)
            {
                visitedScenes.Clear();
                if (LevelDataHandler.GetLevelData(connectedLevels[i]).ConnectsToLevelRecursive(targetSceneId, ref visitedScenes))
                {
                    anchorPoint = levelExits[i];
                    return true;
                }
            }
        }
        anchorPoint = this.anchorPoint;
        return false;
    }

    /// <summary>
    /// Depth-first search. A level marks itself visited before comparing ids, so cycles end with
    /// false. Hub levels are never stepped into, which means a hub target is found only when the
    /// search starts at it; for example, in A to hub to C, C is not reached from A.
    /// </summary>
    private bool ConnectsToLevelRecursive(string targetSceneId, ref List<string> alreadyVisitedScenes)
    {
        if (alreadyVisitedScenes.Contains(this.id))
        {
            return false;
        }
        alreadyVisitedScenes.Add(this.id);
        if (targetSceneId == this.id)
        {
            return true;
        }
        if (GameManager.Instance.UseLevelConnectionSystem)
        {
            // Scans every connection in the current sheet and follows those leaving this level
            // toward levels not yet visited.
            foreach(global::LevelConnection outgoingConnection in GameManager.Instance.CurrentLevelConnectionSheet.Connections)
            {
                if(outgoingConnection.FromLevelId == this.id && !alreadyVisitedScenes.Contains(outgoingConnection.ToLevelId))
                {
                    if(LevelDataHandler.GetLevelData(outgoingConnection.ToLevelId).type == LevelType.hub)
                    {
                        continue;
                    }
                    if ((LevelDataHandler.GetLevelData(outgoingConnection.ToLevelId)).ConnectsToLevelRecursive(targetSceneId, ref alreadyVisitedScenes))
                    {
                        return true;
                    }
                }
            }
        }
        else
        {
            // Follows this level's `connectedLevels` in order, with the same visited and hub
            // rules.
            for (int i = 0; i < connectedLevels.Count; i++)
            {
                if (!alreadyVisitedScenes.Contains(connectedLevels[i]))
                {
                    if (LevelDataHandler.GetLevelData(connectedLevels[i]).type == LevelType.hub)
                    {
                        continue;
                    }
                    if ((LevelDataHandler.GetLevelData(connectedLevels[i])).ConnectsToLevelRecursive(targetSceneId, ref alreadyVisitedScenes))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Falls back to "anonymous" only when the user name is null. The regex keeps word characters,
    /// dots and underscores; \w also matches umlauts, so they are stripped afterwards. For example,
    /// "ab-cü d" becomes "abcd".
    /// </summary>
    string GetAuthor()
	{
		string result = Environment.UserName ?? "anonymous";
		return System.Text.RegularExpressions.Regex.Replace(result, @"[^\w\._]", "")
			.Replace("ä", string.Empty)
			.Replace("Ä", string.Empty)
			.Replace("ö", string.Empty)
			.Replace("Ö", string.Empty)
			.Replace("ü", string.Empty)
			.Replace("Ü", string.Empty);
	}

	/// <summary>
	/// Returns the value of the first entry with that name, or -1 when there is none.
	/// </summary>
	float GetMusicParameter(string paramName)
	{
		foreach (SerializedParameter parameter in initialMusicParameters)
		{
			if (parameter.name == paramName)
			{
				return parameter.value;
			}
		}
		return -1;
	}

	/// <summary>
	/// Changes the first matching entry in place, or appends one, so repeated calls never add a
	/// duplicate name.
	/// </summary>
	void SetMusicMusicParameter(string paramName, float value)
	{
		foreach (SerializedParameter parameter in initialMusicParameters)
		{
			if (parameter.name == paramName)
			{
				parameter.value = value;
				return;
			}
		}
		initialMusicParameters.Add(new SerializedParameter(paramName, value));
	}

	#region helperclasses
	/// <summary>
	/// Pairs an exit position with a target level id; the parameterless constructor yields the zero
	/// position and an empty id.
	/// </summary>
	[Serializable]
	public class LevelConnection
	{
		[XmlElement("position")]
		public Vector3 position;
		[XmlElement("targetId")]
		public string targetId;
		public LevelConnection()
		{
			position = Vector3.zero;
			targetId = "";
		}
		public LevelConnection(Vector3 position, string targetId)
		{
			this.position = position;
			this.targetId = targetId;
		}
	}

	/// <summary>
	/// Mutable name and value pair, used for music parameters and split palettes;
	/// `SetMusicMusicParameter` edits `value` in place.
	/// </summary>
	[Serializable]
	public class SerializedParameter
	{
		[XmlElement("name")]
		public string name;
		[XmlElement("value")]
		public float value;
		public SerializedParameter()
		{
			name = "";
			value = 0f;
		}
		public SerializedParameter(string _name, float _value)
		{
			name = _name;
			value = _value;
		}
	}

	/// <summary>
	/// Written once per serialized timeline, holding its id and GameObject name.
	/// </summary>
	[Serializable]
	public class SerializedIdNameObject
	{
		[XmlElement("id")]
		public int id;
		[XmlElement("name")]
		public string name;
		public SerializedIdNameObject(int id, string name)
		{
			this.id = id;
			this.name = name;
		}
	}

    /// <summary>
    /// One progression rule: the flags it depends on and the timelines it switches on or off.
    /// </summary>
    [Serializable]
    public class SerializedGameProgression
    {
        [FlagDropdown]
        public string[] flags;
        [Serializable]
        public class AffectedTimeline
        {
            [TimelineDropdown]
            public int id;
            [Tooltip("Checked = enable timeline / unchecked = disable timeline")]
            public bool targetState;
			public AffectedTimeline(int id, bool targetState)
			{
                this.id = id;
                this.targetState = targetState;
			}
        }
        public AffectedTimeline[] affectedTimelines;

		public SerializedGameProgression(string[] flags, AffectedTimeline[] affectedTimelines)
		{
            this.flags = flags;
            this.affectedTimelines = affectedTimelines;
		}
        public SerializedGameProgression()
        {
            flags = new string[0];
            affectedTimelines = new AffectedTimeline[0];
        }
        /// <summary>
        /// True only when every flag is set in the save data, and therefore true when `flags` is
        /// empty.
        /// </summary>
        public bool IsRequirementMet(SaveData saveData)
        {
            foreach (string flag in flags)
            {
                if (!saveData.GetFlag(flag))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when any affected timeline has the id; used by `HasFlagRequirement`.
        /// </summary>
        public bool ContainsTimeline(int id)
        {
            foreach (AffectedTimeline affectedTimeline in affectedTimelines)
            {
                if (id == affectedTimeline.id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Assigns the first matching entry; on false, the caller's reference is left unchanged.
        /// </summary>
        public bool GetAffectedTimeline(int timelineId, ref AffectedTimeline affectedTimeline)
        {
            foreach (AffectedTimeline tlConfig in affectedTimelines)
            {
                if(tlConfig.id == timelineId)
                {
                    affectedTimeline = tlConfig;
                    return true;
                }
            }
            return false;
        }
    }

	/// <summary>
	/// Positions are integer grid cells. `timeline` is -1 for objects outside timelines, and for
	/// type 0 after merging, `data` holds the box size as "x|y|z".
	/// </summary>
	[Serializable]
	public class SerializedLevelObject
	{
		[XmlElement("typeId")]
		public int typeId;
		[XmlElement("timeline")]
		public int timeline;
		[XmlElement("frame")]
		public int frame;
		[XmlElement("positionX")]
		public int x;
		[XmlElement("positionY")]
		public int y;
		[XmlElement("positionZ")]
		public int z;
		[XmlElement("data")]
		public string data;

		/// <summary>
		/// Leaves `data` null and marks the type as -1.
		/// </summary>
		public SerializedLevelObject()
		{
			typeId = -1;
			timeline = 0;
			frame = 0;
			x = 0;
			y = 0;
			z = 0;
		}

		public SerializedLevelObject(int _typeId, int _timeline, int _frame, Vector3 _position, string _data)
		{
			typeId = _typeId;
			x = (int)_position.x;
			y = (int)_position.y;
			z = (int)_position.z;
			timeline = _timeline;
			frame = _frame;
			data = _data;
		}

		/// <summary>
		/// For merged ground, returns the box center: a corner at (2,0,5) with "3|1|1" gives
		/// (3,0,5). Data with fewer than three fields throws, and a field that fails to parse
		/// leaves 0, shifting that axis by -0.5.
		/// </summary>
		public Vector3 GetPosition()
		{
			if (typeId == 0 && !string.IsNullOrEmpty(data))
			{
                Vector3 size = new Vector3();
				string[] dataSegments = data.Split('|');
				float.TryParse(dataSegments[0], out size.x);
				float.TryParse(dataSegments[1], out size.y);
				float.TryParse(dataSegments[2], out size.z);
                return new Vector3(x, y, z) + (size - Vector3.one) / 2;
			}
			return new Vector3(x, y, z);
		}

        public GameObject GetGameObject()
        {
            // The block prefab is looked up in `LevelBlocks` by `typeId`.
            return SingletonScriptableObject<LevelBlocks>.Instance.blocks[typeId].prefab;
        }
	}

    [Serializable]
    public class LightSetup
    {
        public Color ambientLightColor;
        public Color sceneLightColor;
        public float sceneLightIntensity;
        public Color playerLightColor;
        public float playerLightIntensity;
        /// <summary>
        /// Defaults are white ambient and scene light at intensity 1, and a black player light at
        /// intensity 0.
        /// </summary>
        public LightSetup()
        {
            ambientLightColor = Color.white;
            sceneLightColor = Color.white;
            sceneLightIntensity = 1;
            playerLightColor = Color.black;
            playerLightIntensity = 0;
        }
        /// <summary>
        /// Color is a struct, so every field is copied by value and the new setup is independent of
        /// the source.
        /// </summary>
        public LightSetup(LightSetup source)
        {
            ambientLightColor = source.ambientLightColor;
            sceneLightColor = source.sceneLightColor;
            sceneLightIntensity = source.sceneLightIntensity;
            playerLightColor = source.playerLightColor;
            playerLightIntensity = source.playerLightIntensity;
        }
    }

    /// <summary>
    /// `id` is what `GetState` matches. `activeTimelineIds` is what `IsTimelineActiveInAnyState`
    /// searches, and it starts empty.
    /// </summary>
    [Serializable]
    public class LevelState
    {
        public string name;
        public Vector3 playerPositionOffset;
        public int[] activeTimelineIds;
        public bool overrideMusicProgression;
        public float musicProgression;
        public int id;
        public LevelState(int id)
        {
            name = "New State";
            playerPositionOffset = Vector3.zero;
            activeTimelineIds = new int [0];
            overrideMusicProgression = false;
            musicProgression = 0;
            this.id = id;
        }
    }
	#endregion
}
