// Stand-in for UnityEngine.PostProcessing.BloomModel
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

namespace UnityEngine.PostProcessing
{
    [Serializable]
    public class BloomModel : UnityEngine.PostProcessing.PostProcessingModel
    {
    }
}
