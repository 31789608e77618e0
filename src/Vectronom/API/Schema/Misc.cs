/*
 * Defines request and response shapes for the web API: an empty request body, small success and id
 * replies, and index responses that wrap arrays of levels, playlists or users. Each index response
 * passes any API state it receives to every non-null element of its array.
 */
using System;

namespace Vectronom.API.Schema
{
    /// <summary>
    /// Used as an empty body for PUT calls whose action is carried entirely by the path.
    /// </summary>
    [Serializable]
    public class NullObject
    {
        
    }

    [Serializable]
    public class IdResponse : IAPIObject
    {
        public int id;
        public APIState API { get; set; }
    }
    
    [Serializable]
    public class PlainResponse : IAPIObject
    {
        public bool success;
        public APIState API { get; set; }
    }

    [Serializable]
    public class LevelIndexResponse : IAPIObject
    {
        private APIState m_API;
        
        public LightLevel[] levels;
        
        public APIState API {
            get => m_API;
            // Null entries are skipped, but the array itself must be set before API is assigned.
            set
            {
                m_API = value;
                foreach (var level in levels)
                {
                    if (level != null)
                        level.API = value;
                }
            }
        }
    }

    [Serializable]
    public class PlaylistIndexResponse : IAPIObject
    {
        private APIState m_API;
        
        public LightPlaylist[] playlists;
        
        public APIState API {
            get => m_API;
            set
            {
                // The state is kept here and also copied to each non-null playlist, which passes
                // it on to its creator.
                m_API = value;
                foreach (var list in playlists)
                {
                    if (list != null)
                        list.API = value;
                }
            }
        }
    }

    [Serializable]
    public class UserIndexResponse : IAPIObject
    {
        public User[] users;
        
        public APIState API {
            // Only a setter: the state is passed to the users and not stored on the response.
            set
            {
                foreach (var user in users)
                {
                    if (user != null)
                        user.API = value;
                }
            }
        }
    }
}
