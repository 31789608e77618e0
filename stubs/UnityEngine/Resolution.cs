// Stand-in for UnityEngine.Resolution
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public struct Resolution
    {
        public int height { get; set; }
        public int refreshRate { get; set; }
        public int width { get; set; }
    }
}
