// Stand-in for TwitchLib.Client.TwitchClient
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

namespace TwitchLib.Client
{
    public class TwitchClient
    {
        public IReadOnlyList<JoinedChannel> JoinedChannels { get; }
        public event EventHandler<OnMessageReceivedArgs> OnMessageReceived;
        public void Connect() { throw new System.NotImplementedException(); }
        public void Disconnect() { throw new System.NotImplementedException(); }
        public void Initialize(ConnectionCredentials credentials, string channel = null, char chatCommandIdentifier = '!', char whisperCommandIdentifier = '!', bool autoReListenOnExceptions = true) { throw new System.NotImplementedException(); }
        public void SendMessage(JoinedChannel channel, string message, bool dryRun = false) { throw new System.NotImplementedException(); }
    }
}
