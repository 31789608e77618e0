// Stand-in for UnityEngine.Events.UnityAction<T0>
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

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);
}
