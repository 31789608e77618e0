using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using UnityEngine.SceneManagement;

/// <summary>
/// Static cache of loaded levels, keyed by level id; bundled levels are read from StreamingAssets
/// and player-made ones from the save folder.
/// </summary>
public static class LevelDataHandler {
    static Thread loadingThread = null;

    public static string levelThumbnailFolder = "Resources/Images/LevelThumbnails";
    public static readonly string levelDataFolderPath = "Data/LevelData";
    public static readonly string ugcLevelDataFolderPath = "Creations/Levels";
    public static string LevelDataFolderPath => Path.Combine(Application.streamingAssetsPath, levelDataFolderPath);
    public static string UgcLevelDataFolderPath => Path.Combine(SaveDataHandler.SaveDataPath, ugcLevelDataFolderPath);

    #region Fields
    /// <summary>
    /// Created lazily by LevelDataHandler.LevelDataDict; RefreshAll sets it back to null so the
    /// next access starts empty.
    /// </summary>
    static Dictionary<string, LevelData> m_levelDataDict = null;
    static LevelData m_currentLevelData = null;
    static string[] levelIds;
    /// <summary>
    /// Cached on first read and not rebuilt when the dictionary changes, so ids or labels added
    /// later are missing until RefreshAll resets these.
    /// </summary>
    static string[] levelLabels;
    #endregion

    #region Properties
    public static bool AllDataLoaded { get; private set; }

    public static Dictionary<string, LevelData> LevelDataDict {
        get {
            if (m_levelDataDict == null) {
                m_levelDataDict = new Dictionary<string, LevelData>();
            }
            return m_levelDataDict;
        }
    }

    public static LevelData CurrentLevelData
    {
        get { return GetLevelData(GameManager.Instance.CurrentLevelId); }
    }

    /// <summary>
    /// Snapshot of the keys taken on first access; if it is read before loading finishes, it stays
    /// short.
    /// </summary>
    public static string[] LevelIds {
        get {
            if( levelIds == null ) {
                lock (LevelDataDict) {
                    levelIds = new string[LevelDataDict.Count];
                    LevelDataDict.Keys.CopyTo(levelIds, 0);
                }
            }
            return levelIds;
        }
    }

    public static string[] LevelLabels {
        get {
            if( levelLabels == null ) {
                // Returns null until a full folder load has completed, so callers must handle
                // null.
                if( !AllDataLoaded ) {
                    return null;
                }
                levelLabels = new string[LevelIds.Length];
                for( int i = 0; i < levelLabels.Length; i++ ) {
                    levelLabels[i] = LevelDataDict[LevelIds[i]].name;
                }
            }
            return levelLabels;
        }
    }
    #endregion

    #region Events
    public static event Action<LevelData> OnLevelDataLoaded;
    public static event Action OnAllLevelDataLoaded;
    #endregion

    #region Methods
    /// <summary>
    /// Clears the level cache and the cached id and label arrays.
    /// </summary>
    public static void RefreshAll() {
        m_levelDataDict = null;
        m_currentLevelData = null;
        levelIds = null;
        levelLabels = null;
    }

    /// <summary>
    /// Check if a particular scene has a LevelData saved in game data
    /// </summary>
    /// <param name="_scene"></param>
    /// <returns></returns>
    public static bool ContainsScene(Scene _scene) {
        return GetLevelData(_scene) != null;
    }

    public static LevelData GetLevelDataOfCurrentScene() {
        return GetLevelData(SceneManager.GetActiveScene());
    }

    /// <summary>
    /// Get all LevelData of a specific type
    /// </summary>
    public static List<LevelData> GetLevelDataByType(LevelData.LevelType type) {
        var list = new List<LevelData>();
        lock (LevelDataDict) {
            foreach (var keyval in LevelDataDict) {
                if (keyval.Value.type == type) {
                    list.Add(keyval.Value);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Get LevelData json file with levelId ID
    /// </summary>
    /// <returns></returns>
    public static LevelData GetLevelData(string levelId) {
        // Null or empty ids return null without touching the disk.
        if (string.IsNullOrEmpty(levelId))
            return null;
        LevelData levelData;
        lock (LevelDataDict) {
            if (LevelDataDict.TryGetValue(levelId, out levelData)) {
                return levelData;
            }
        }

        // Not in the cache, so the file named after the id is read; for example, id "a" gives
        // LevelDataFolderPath/a.<FileExtension>.
        LevelData data = GenericJsonClass<LevelData, UnityFileStorage>.Load(Path.Combine(LevelDataFolderPath, levelId + "." + GenericJsonClass<LevelData, UnityFileStorage>.FileExtension));
        if (data == null)
            return null;

        // Locks on the field directly, which only works because LevelDataDict above has already
        // created it.
        lock (m_levelDataDict) {
            // The stored key is the id from the file, which may differ from the requested levelId.
            if (!m_levelDataDict.ContainsKey(data.id)) {
                m_levelDataDict.Add(data.id, data);
            }
        }

        // Fires on every disk load, even when an entry with that id was already present.
        OnLevelDataLoaded?.Invoke(data);
        return data;
    }

    /// <summary>
    /// Load the levels with these IDs
    /// </summary>
    public static void LoadLevelData(params string[] levelIds) {
        foreach (var levelId in levelIds) {
            GetLevelData(levelId);
        }
    }

    /// <summary>
    /// Only one loading thread runs at a time; a second call while it is alive does nothing.
    /// </summary>
    public static void LoadAllLevelDataInThread() {
        if (loadingThread != null && loadingThread.IsAlive) {
            return;
        }
        
        // The paths are read here on the main thread because Application paths are Unity API calls
        // and the lambda runs on a worker thread.
        var mainLevelDataPath = LevelDataFolderPath;
        var ugcLevelDataPath = UgcLevelDataFolderPath;
        Debug.LogFormat("Starting loading thread at paths:\n{0}\n{1}", mainLevelDataPath, ugcLevelDataPath);

        // Only the bundled folder is loaded; the player-made path is computed and logged but not
        // passed to the thread.
        loadingThread = new Thread(() => {
            LoadAllLevelData(mainLevelDataPath);
        });
        loadingThread.Start();
    }

    /// <summary>
    /// Searching by value is linear in the number of levels; removal is then done by the level's
    /// own id.
    /// </summary>
    public static void RemoveLevelData(LevelData levelData) {
        lock (LevelDataDict) {
            if (LevelDataDict.ContainsValue(levelData)) {
                LevelDataDict.Remove(levelData.id);
            }
        }
    }

    /// <summary>
    /// Load all LevelData into m_levelDataDict
    /// </summary>
    public static void LoadAllLevelData() {
        LoadAllLevelData(LevelDataFolderPath);
    }

    public static void LoadAllUGCLevelData() {
        LoadAllLevelData(UgcLevelDataFolderPath, true);
    }

    /// <summary>
    /// Load all LevelData into m_levelDataDict
    /// </summary>
    public static LevelData[] LoadAllLevelData(string path, bool userGenerated = false) {
        // Reset at the start, so AllDataLoaded is false during any load, including one started
        // from GetLevelData(Scene).
        AllDataLoaded = false;

        Debug.LogFormat("Started loading files at path: {0}", path);

        // A missing or empty folder returns null. It still ends the load, so Preloader goes on.
        if (!Directory.Exists(path)) {
            Debug.LogWarningFormat("Directory {0} does not exist. No data to be loaded.", path);
            AllDataLoaded = true;
            OnAllLevelDataLoaded?.Invoke();
            return null;
        }

        var files = Directory.GetFiles(path, string.Concat("*.", GenericJsonClass<LevelData, UnityFileStorage>.FileExtension), SearchOption.AllDirectories);

        if (files.Length == 0) {
            AllDataLoaded = true;
            OnAllLevelDataLoaded?.Invoke();
            return null;
        }

        var list = new List<LevelData>();
        foreach (var filePath in files) {
            LevelData data;

            // Player-made files use the API level schema and are converted; their id comes from
            // the file name rather than the file contents.
            if (userGenerated) {
                var levelDef = GenericJsonClass<Vectronom.API.Schema.LevelDef, UnityFileStorage>.Load(filePath);
                if (levelDef == null)
                    continue;
                data = new LevelData(new Vectronom.API.Schema.Level(levelDef));
                data.id = Path.GetFileNameWithoutExtension(filePath);
            } else {
                data = GenericJsonClass<LevelData, UnityFileStorage>.Load(filePath);
            }
            // A file that is not a level is skipped, so the rest still load.
            if (data == null)
                continue;

            list.Add(data);  

            // The first file loaded with a given id wins; later duplicates are still returned in
            // the array but are not cached.
            bool added;
            lock (LevelDataDict) {
                added = LevelDataDict.TryAdd(data.id, data);
            }
            if (added) {
                OnLevelDataLoaded?.Invoke(data);
            }
        }

        // Listeners run on the loading thread when this is started from LoadAllLevelDataInThread.
        AllDataLoaded = true;
        OnAllLevelDataLoaded?.Invoke();

        Debug.LogFormat("Finished loading files at path: {0}", path);

        return list.ToArray();
    }

    /// <summary>
    /// Load LevelData with proper id for a particular scene
    /// </summary>
    static LevelData GetLevelData(Scene _scene) {
        // Find the level data with that scenePath
        string levelId;
        if (LevelDataIndex.CurrentLevelDataIndex != null && 
            LevelDataIndex.CurrentLevelDataIndex.GetLevelId(_scene.path, out levelId)) {
            return GetLevelData(levelId);
        }

        // If we could not find the level data with the index, check already-loaded levels
        lock (LevelDataDict) {
            foreach (var keyval in LevelDataDict) {
                if (keyval.Value.scenePath == _scene.path) {
                    return keyval.Value;
                }
            }
        }

        // If we could not find the level data by scene path, check all levels
        LoadAllLevelData();
        lock (LevelDataDict) {
            foreach (var keyval in LevelDataDict) {
                if (keyval.Value.scenePath == _scene.path) {
                    return keyval.Value;
                }
            }
        }

        return null;
    }
    #endregion
}
