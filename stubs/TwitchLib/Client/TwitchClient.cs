// Stand-in for TwitchLib.Client.TwitchClient
using System;
using System.Collections.Generic;
using TwitchLib.Client.Events;
using TwitchLib.Client.Models;
using UnityEngine;

namespace TwitchLib.Client
{
    /// <summary>A chat client on an in-process stand-in of the chat server: Connect joins the channel given to
    /// Initialize, PostChatMessage delivers a line to every client there, sent messages print to stdout.</summary>
    public class TwitchClient
    {
        private static readonly Dictionary<string, List<TwitchClient>> channels = new Dictionary<string, List<TwitchClient>>();
        private readonly List<JoinedChannel> joinedChannels = new List<JoinedChannel>();
        private string channel;

        static TwitchClient()
        {
            Engine.OnReset += () =>
            {
                lock (channels)
                    channels.Clear();
            };
        }

        public IReadOnlyList<JoinedChannel> JoinedChannels => joinedChannels;
        public event EventHandler<OnMessageReceivedArgs> OnMessageReceived;

        public void Connect()
        {
            if (channel == null)
                return;
            lock (channels)
            {
                string name = channel.ToLowerInvariant();
                if (!channels.TryGetValue(name, out List<TwitchClient> clients))
                    channels[name] = clients = new List<TwitchClient>();
                // The client joins at once, so JoinedChannels is filled when Connect returns; the
                // library joins only after its connection is up.
                clients.Add(this);
            }
            joinedChannels.Add(new JoinedChannel(channel));
        }

        public void Disconnect()
        {
            lock (channels)
            {
                foreach (JoinedChannel joined in joinedChannels)
                    channels[joined.Channel.ToLowerInvariant()].Remove(this);
            }
            joinedChannels.Clear();
        }

        public void Initialize(ConnectionCredentials credentials, string channel, char chatCommandIdentifier, char whisperCommandIdentifier, bool autoReListenOnExceptions)
        {
            // The credentials, command identifiers and re-listen flag are dropped here, while the
            // library logs in with the credentials.
            this.channel = channel;
        }

        public void SendMessage(JoinedChannel channel, string message)
        {
            // This only prints the line; the library sends it to the chat server.
            Console.WriteLine("Twitch> " + channel.Channel + ": " + message);
        }

        /// <summary>Host-facing: a chat line from user in channel, raised as OnMessageReceived on every client connected there.</summary>
        public static void PostChatMessage(string channel, string user, string message)
        {
            TwitchClient[] clients;
            lock (channels)
            {
                channels.TryGetValue(channel.ToLowerInvariant(), out List<TwitchClient> joined);
                clients = joined == null ? new TwitchClient[0] : joined.ToArray();
            }
            foreach (TwitchClient client in clients)
                client.RaiseMessageReceived(new OnMessageReceivedArgs { ChatMessage = new ChatMessage(user, message) });
        }

        internal virtual void RaiseMessageReceived(OnMessageReceivedArgs args)
        {
            OnMessageReceived?.Invoke(this, args);
        }
    }
}
