// Stand-in for UnityEngine.ParticleSystem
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
    /// <summary>Counts the particles it emits; draws none.</summary>
    public sealed class ParticleSystem : UnityEngine.Component
    {
        public int particleCount { get; private set; }
        public void Emit(int count) { particleCount += count; }
    }
}
