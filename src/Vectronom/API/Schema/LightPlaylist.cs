/*
 * Models playlists from the web API: LightPlaylist holds summary fields and sends save, unsave,
 * add and remove requests through its APIState, and Playlist adds the contained levels. Assigning
 * API passes it down to the creator and, in Playlist, to every level, so each LightLevel in a
 * fetched playlist can make its own requests.
 */
using System;
using System.Threading.Tasks;
using Sirenix.OdinInspector;

namespace Vectronom.API.Schema
{
    [Serializable]
    public class LightPlaylist : IDObject, IAPIObject
    {
        protected APIState m_API;

        public string title;
        public string created_at;

        public bool saved;
        public User creator;
        
        /// <summary>
        /// Virtual so that Playlist can extend the passing of state to its levels.
        /// </summary>
        public virtual APIState API
        {
            get => m_API;
            set
            {
                m_API = value;
                if (creator != null)
                    creator.API = API;
            }
        }

        public virtual Task<Playlist> Get()
        {
            return API.GetPlaylist(id);
        }

        [Button]
        public Task<PlainResponse> Save()
        {
            return API.Put<NullObject, PlainResponse>("playlists/" + id + "/save", new NullObject());
        }

        [Button]
        public Task<PlainResponse> Unsave()
        {
            return API.Put<NullObject, PlainResponse>("playlists/" + id + "/unsave", new NullObject());
        }

        /// <summary>
        /// Adds by level id; a LightLevel converts implicitly to that int.
        /// </summary>
        [Button]
        public Task<PlainResponse> AddLevel(int levelId)
        {
            return API.Put<NullObject, PlainResponse>("playlists/" + id + "/add/" + levelId, new NullObject());
        }

        /// <summary>
        /// Removal takes a position, not a level id: index 2 gives the path
        /// "playlists/{id}/remove/2".
        /// </summary>
        [Button]
        public Task<PlainResponse> RemoveLevel(int index)
        {
            return API.Put<NullObject, PlainResponse>("playlists/" + id + "/remove/" + index, new NullObject());
        }

        public static implicit operator int(LightPlaylist list) => list.id;
    }
    

    [Serializable]
    public class Playlist : LightPlaylist
    {
        public LightLevel[] levels;
        
        public override APIState API
        {
            get => m_API;
            set
            {
                m_API = value;
                if (creator != null)
                    creator.API = API;

                // The levels array must be set before API is assigned; each element receives the
                // same state.
                foreach (var level in levels)
                {
                    level.API = API;
                }
            }
        }
    }
}
