/*
 * Runs a Twitch chat bot through TwitchLib and turns '!'-prefixed chat messages into TwitchCommand
 * events raised through the static OnTwitchCommand delegate. The client's message handler queues
 * incoming chat messages, and Update parses one per frame, so OnTwitchCommand listeners run from
 * Unity's frame loop. Some commands are answered in chat, either instead of being raised or as
 * well as being raised. Idle kicks reported by PlayerManager are announced in the joined channel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TwitchLib.Client;
using TwitchLib.Client.Models;
using TwitchLib.Client.Events;

public class TwitchClient : MonoBehaviour
{
    /// <summary>
    /// Called with the command, its argument string and the sender's username. Listeners only ever
    /// receive commands other than None.
    /// </summary>
    public static System.Action<TwitchCommand, string, string> OnTwitchCommand;

    /// <summary>
    /// Command kinds forwarded to listeners. None marks messages that are handled here or are not
    /// recognized.
    /// </summary>
    public enum TwitchCommand
    {
        None,
        Bpm,
        Move,
        Join,
        Leave,
        PlaceObject,
        RemoveObject
    }

    /// <summary>
    /// Filled by Client_OnMessageReceived and drained by Update, one message per frame.
    /// </summary>
    private Queue<ChatMessage> messageQueue = new Queue<ChatMessage>();

    public TwitchLib.Unity.Client client;
    public string username = "examplebot";
    [SerializeField]
    private string channelName = "examplechannel";
    public KeyCode debugKeyCodeSend = KeyCode.Alpha1;
    public string debugMessageSend = "Hello everyone, I am the Vectronom Bot talking to you straight from the game.";
    public KeyCode debugKeyCodeReceive = KeyCode.Alpha2;
    public string debugMessageReceive = "!simonsays yolo";

    [Header("Settings")]
    public int bpmStep = 4;

    void OnEnable()
    {
        ConnectionCredentials credentials = new ConnectionCredentials(username, TwitchSecrets.BotAccessToken);
        client = new TwitchLib.Unity.Client();
        client.Initialize(credentials, channelName, '!', '!', true);

        // Subscribing before Connect means messages received once the client is connected reach
        // the queue.
        client.OnMessageReceived += Client_OnMessageReceived;

        client.Connect();

        // Removing before adding keeps a single subscription when the component is enabled more
        // than once.
        PlayerManager.OnKickAfterIdle -= HandleOnKickAfterIdle;
        PlayerManager.OnKickAfterIdle += HandleOnKickAfterIdle;
    }

    private void OnDisable()
    {
        client.Disconnect();
        PlayerManager.OnKickAfterIdle -= HandleOnKickAfterIdle;
    }

    private void Update()
    {
        // Only one message is handled per frame, so a burst of chat is spread over several frames.
        if (messageQueue.Count > 0)
        {
            ParseMessage(messageQueue.Dequeue());
        }
    }

    private void Client_OnMessageReceived(object sender, OnMessageReceivedArgs e)
    {
        lock (messageQueue)
        {
            messageQueue.Enqueue(e.ChatMessage);
        }
    }

    private void HandleOnKickAfterIdle(string username)
    {
        // Replies go to the first channel in the client's joined list.
        client.SendMessage(client.JoinedChannels[0], $"@{username} got kicked from the game due to inactivity.");
    }

    private void ParseMessage(ChatMessage chatMessage)
    {
        // Messages from the bot's own account are skipped, so its chat replies are never parsed as
        // commands.
        if (chatMessage.Username == username)
        {
            return;
        }

        string message = chatMessage.Message;

        Debug.LogFormat("{0}: {1}", chatMessage.Username, chatMessage.Message);

        ParseMessage(message, chatMessage.Username);
    }

    private void ParseMessage(string message, string username)
    {
        // Only messages whose first character is '!' are treated as commands. Other messages are
        // just logged.
        if (message[0] == '!')
        {
            // For "!simonsays yolo" the command is "simonsays", and Remove(0, 1 + 9 + 1) drops the
            // '!', the command and one space, leaving the value "yolo". For "!faster" the length 7
            // is not greater than 6 + 1, so the value stays empty.
            string command = message.TrimStart('!').Split(' ')[0];

            string value = "";
            if (message.Length > command.Length + 1)
            {
                value = message.Remove(0, 1 + command.Length + 1);
            }


            TwitchCommand twitchCommand = TwitchCommand.None;
            // Commands match regardless of case, while the value keeps its original case.
            command = command.ToLower();
            switch (command)
            {
                // Echoed straight to chat and never raised, because twitchCommand stays None.
                case "simonsays":
                    if (!string.IsNullOrEmpty(value))
                        client.SendMessage(client.JoinedChannels[0], "simon says: " + value);
                    break;
                case "faster":
                    twitchCommand = TwitchCommand.Bpm;
                    value = bpmStep.ToString();
                    break;
                case "slower":
                    twitchCommand = TwitchCommand.Bpm;
                    value = (-1 * bpmStep).ToString();
                    break;
                // Each direction word and its one-letter alias becomes Move, with a fixed
                // direction word as the value.
                case "left":
                case "l":
                    twitchCommand = TwitchCommand.Move;
                    value = "left";
                    break;
                case "right":
                case "r":
                    twitchCommand = TwitchCommand.Move;
                    value = "right";
                    break;
                case "up":
                case "u":
                    twitchCommand = TwitchCommand.Move;
                    value = "up";
                    break;
                case "down":
                case "d":
                    twitchCommand = TwitchCommand.Move;
                    value = "down";
                    break;
                case "wait":
                case ".":
                    twitchCommand = TwitchCommand.Move;
                    value = "wait";
                    break;
                // The arguments pass through unchanged, so "!move l r" raises Move with the value
                // "l r" for listeners to split.
                case "move":
                    twitchCommand = TwitchCommand.Move;
                    break;
                case "join":
                    // The chat reply is sent in addition to raising Join, and the sender's name
                    // becomes the value.
                    if (PlayerManager.Instance.HasJoined(username))
                    {
                        client.SendMessage(client.JoinedChannels[0], $"Sorry, @{username}, but you already joined this session");
                    }
                    twitchCommand = TwitchCommand.Join;
                    value = username;
                    break;
                case "leave":
                    if (!PlayerManager.Instance.HasJoined(username))
                    {
                        client.SendMessage(client.JoinedChannels[0], $"Hey @{username}, it looks like you did not join in on the fun yet. Type !join to, well, join.");
                    }
                    twitchCommand = TwitchCommand.Leave;
                    value = username;
                    break;
                // Place and remove forward the raw argument string as typed.
                case "place":
                case "+":
                    twitchCommand = TwitchCommand.PlaceObject;
                    break;
                case "remove":
                case "-":
                    twitchCommand = TwitchCommand.RemoveObject;
                    break;
            }

            // Nothing is raised when no listener is attached or when the command stayed None,
            // which also covers unknown commands.
            if (OnTwitchCommand != null && twitchCommand != TwitchCommand.None)
                OnTwitchCommand(twitchCommand, value, username);
        }
    }
}
