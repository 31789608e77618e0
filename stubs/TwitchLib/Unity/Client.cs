// Stand-in for TwitchLib.Unity.Client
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

namespace TwitchLib.Unity
{
    public class Client : TwitchLib.Client.TwitchClient
    {
        public Client() { }
    }
}
