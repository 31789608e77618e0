// Stand-in for FMODUnity.RuntimeManager
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    /// <summary>Banks are names that load at once; events are handles with no sound.</summary>
    public class RuntimeManager : UnityEngine.MonoBehaviour
    {
        private static readonly HashSet<string> loadedBanks = new HashSet<string>();

        static RuntimeManager()
        {
            Engine.OnReset += loadedBanks.Clear;
        }

        public static EventInstance CreateInstance(string path) { return EventInstance.Create(); }
        public static bool HasBankLoaded(string loadedBank) { return loadedBanks.Contains(loadedBank); }
        public static void LoadBank(string bankName, bool loadSamples = false) { loadedBanks.Add(bankName); }

        /// <summary>Fire and forget: with no sound to play, nothing is kept.</summary>
        public static void PlayOneShot(string path, Vector3 position = new Vector3()) { }
    }
}
