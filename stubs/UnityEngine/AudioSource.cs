// Stand-in for UnityEngine.AudioSource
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
    /// <summary>Holds its clip; plays no sound.</summary>
    public sealed class AudioSource : UnityEngine.Behaviour
    {
        [field: SerializeField] public AudioClip clip { get; set; }
        public void PlayOneShot(AudioClip clip) { }
    }
}
