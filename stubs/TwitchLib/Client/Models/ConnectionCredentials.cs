// Stand-in for TwitchLib.Client.Models.ConnectionCredentials
namespace TwitchLib.Client.Models
{
    public class ConnectionCredentials
    {
        /// <summary>
        /// Both arguments are ignored here, while the library keeps them as the login username and
        /// OAuth token.
        /// </summary>
        public ConnectionCredentials(string twitchUsername, string twitchOAuth)
        {
        }
    }
}
