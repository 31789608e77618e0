// Stand-in for TwitchLib.Client.Models.ConnectionCredentials
namespace TwitchLib.Client.Models
{
    public class ConnectionCredentials
    {
        public ConnectionCredentials(string twitchUsername, string twitchOAuth, string twitchWebsocketURI = "wss://irc-ws.chat.twitch.tv:443", bool disableUsernameCheck = false)
        {
            TwitchUsername = twitchUsername;
            TwitchOAuth = twitchOAuth;
            TwitchWebsocketURI = twitchWebsocketURI;
        }

        public string TwitchUsername { get; }
        public string TwitchOAuth { get; }
        public string TwitchWebsocketURI { get; }
    }
}
