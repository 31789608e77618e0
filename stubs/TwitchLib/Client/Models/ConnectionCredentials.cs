// Stand-in for TwitchLib.Client.Models.ConnectionCredentials
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using TwitchLib.Client;
using TwitchLib.Client.Events;
using TwitchLib.Client.Models;
using TwitchLib.Unity;
using UnityEngine;
using UnityEngine.Events;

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
