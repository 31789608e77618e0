/*
 * Serializable request and response shapes for the web API. IDObject gives its subclasses equality
 * based on id alone. User builds its endpoint paths from that id and sends them through its
 * APIState. LevelDef can be built from a local LevelData.
 */
using System.Threading.Tasks;

namespace Vectronom.API.Schema
{
    [System.Serializable]
    public class IDObject: System.IEquatable<IDObject>
    {
        public int id;

        /// <summary>
        /// A null left side is equal only to null. Otherwise the comparison goes to Equals.
        /// </summary>
        public static bool operator == (IDObject a, IDObject b) {
            if (a is null) {
                return b is null;
            }
            return a.Equals(b);
        }

        public static bool operator != (IDObject a, IDObject b) {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IDObject);
        }

        public bool Equals(IDObject other)
        {
            // other != null goes through the overloaded operators and ends at a plain reference
            // check, so it does not recurse forever. Only the id is compared, so a User with id 3
            // equals any IDObject with id 3.
            return other != null &&
                   id == other.id;
        }

        public override int GetHashCode()
        {
            // The hash depends only on id, which keeps it consistent with Equals.
            return 1877310944 + id.GetHashCode();
        }
    }

    [System.Serializable]
    public class UserDef
    {
        public string nick;
        public string avatar;

        public UserDef(string nick, string avatar)
        {
            this.nick = nick;
            this.avatar = avatar;
        }
    }

    [System.Serializable]
    internal class AuthDef {
        /// <summary>
        /// The user and login parts are stored as given, with no checks.
        /// </summary>
        public UserDef user;
        public IAuthInfo login;

        public AuthDef(UserDef user, IAuthInfo login)
        {
            this.user = user;
            this.login = login;
        }
    }

    [System.Serializable]
    public class SearchDef
    {
        public string search;

        public SearchDef(string search)
        {
            this.search = search;
        }
    }

    [System.Serializable]
    public class User: IDObject, IAPIObject
    {
        public string nick;
        public string avatar;

        /// <summary>
        /// API must be set before any Get call below, because each call dereferences it.
        /// </summary>
        public APIState API { get; set; }

        public Task<PlaylistIndexResponse> GetCreatedPlaylists()
        {
            // For id 42 the path is "users/42/playlists/created"; the other three methods follow
            // the same pattern.
            return API.Get<PlaylistIndexResponse>("users/" + id + "/playlists/created");
        }

        public Task<PlaylistIndexResponse> GetSavedPlaylists()
        {
            return API.Get<PlaylistIndexResponse>("users/" + id + "/playlists/saved");
        }

        public Task<LevelIndexResponse> GetCreatedLevels()
        {
            return API.Get<LevelIndexResponse>("users/" + id + "/levels/created");
        }

        public Task<LevelIndexResponse> GetSavedLevels()
        {
            return API.Get<LevelIndexResponse>("users/" + id + "/levels/saved");
        }
    }

    [System.Serializable]
    public class LevelDef: GenericJsonClass<LevelDef, UnityFileStorage>
    {
        public string title;
        public string avatar;
        public UserLevelData level;

        public LevelDef(string title, string avatar, UserLevelData level)
        {
            this.title = title;
            this.avatar = avatar;
            this.level = level;
        }

        /// <summary>
        /// Builds the upload shape from a local level. The title comes from the level name, and the
        /// avatar stays null.
        /// </summary>
        public LevelDef(LevelData data)
        {
            title = data.name;
            level = new UserLevelData(data);
            avatar = null;
        }
    }

    [System.Serializable]
    public class PlaylistDef
    {
        public string title;

        public PlaylistDef(string title)
        {
            this.title = title;
        }
    }
}
