/*
 * Models a user-generated level from the web API: LightLevel holds summary fields and makes
 * requests through its APIState, and Level adds the full level payload. Setting API passes the
 * same state to the nested creator users so they can make requests too. Preload turns a level into
 * LevelData, caching it and scheduling preloading on the first call.
 */
using System;
using System.Threading.Tasks;
using Sirenix.OdinInspector;

namespace Vectronom.API.Schema
{
    [Serializable]
    public class LightLevel : IDObject, IAPIObject
    {

        protected APIState m_API;
        public string title;
        public string avatar;
        public int index;
        public string created_at;

        public bool saved;
        public User creator;
        public User original_creator;

        public APIState API
        {
            get => m_API;
            // The state is copied into each non-null creator; a missing creator is skipped rather
            // than failing.
            set
            {
                m_API = value;
                if (creator != null) 
                    creator.API = API;
                if (original_creator != null)
                    original_creator.API = API;
            }
        }

        public Task<Level> Get()
        {
            return API.GetLevel(id);
        }

        /// <summary>
        /// Save, Unsave and Fork send a PUT with an empty NullObject body, and the action is in the
        /// path: for id 42 Save targets "levels/42/save".
        /// </summary>
        [Button]
        public Task<PlainResponse> Save()
        {
            return API.Put<NullObject, PlainResponse>("levels/" + id + "/save", new NullObject());
        }

        [Button]
        public Task<PlainResponse> Unsave()
        {
            return API.Put<NullObject, PlainResponse>("levels/" + id + "/unsave", new NullObject());
        }
        
        [Button]
        public Task<IdResponse> Fork()
        {
            // Unlike Save and Unsave, the reply is an IdResponse, which carries an id field.
            return API.Put<NullObject, IdResponse>("levels/" + id + "/fork", new NullObject());
        }

        public Task<PlainResponse> UpdateWith(LevelDef newDef)
        {
            // Sends the whole LevelDef as a PUT to the level path itself, with no action suffix.
            return API.Put<LevelDef, PlainResponse>("levels/" + id, newDef);
        }

        public string GetLevelId()
        {
            // For id 42 this gives "user-generated-42", the key Preload looks up in the level data
            // cache.
            return "user-generated-" + id;
        }

        public async Task<LevelData> Preload()
        {
            var levelId = GetLevelId();
            
            // On a cache hit the stored LevelData is returned and no request is made.
            if (LevelDataHandler.LevelDataDict.TryGetValue(levelId, out var levelData)) return levelData;
            
            // On a miss the full Level is fetched and wrapped in a new LevelData.
            levelData = new LevelData(await Get());

            // Stored under the LevelData's own id, the same id that preloading is then scheduled
            // for.
            LevelDataHandler.LevelDataDict.Add(levelData.id, levelData);
            
            
            GameManager.Instance.SchedulePreloading(levelData.id);
            
            return levelData;
        }

        /// <summary>
        /// Lets a LightLevel be passed wherever an int id is expected, such as a playlist's
        /// AddLevel.
        /// </summary>
        public static implicit operator int(LightLevel level) => level.id;
    }

    
    [Serializable]
    public class Level : LightLevel
    {
        public UserLevelData level;

        /// <summary>
        /// Copies only title, avatar and payload; id, creators and API stay unset until assigned.
        /// </summary>
        public Level(LevelDef levelDef)
        {
            title = levelDef.title;
            avatar = levelDef.avatar;
            level = levelDef.level;
        }
    }
}
