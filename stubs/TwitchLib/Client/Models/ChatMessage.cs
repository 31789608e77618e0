// Stand-in for TwitchLib.Client.Models.ChatMessage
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
    public class ChatMessage
    {
        public ChatMessage(string username, string message)
        {
            Username = username;
            Message = message;
        }

        public string Message { get; }
        public string Username { get; }
    }
}
