// Stand-in for FMODUnity.RuntimeManager
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    /// <summary>Banks load at once; the events of bank "Master" and their markers come from Master.bank.json in the streaming assets, if there
    /// is one. Events are handles with no sound.</summary>
    public class RuntimeManager : UnityEngine.MonoBehaviour
    {
        private static readonly HashSet<string> loadedBanks = new HashSet<string>();
        private static readonly Dictionary<string, EventData> events = new Dictionary<string, EventData>();

        static RuntimeManager()
        {
            Engine.OnReset += loadedBanks.Clear;
            Engine.OnReset += events.Clear;
        }

        public static EventInstance CreateInstance(string path)
        {
            events.TryGetValue(path, out EventData data);
            return EventInstance.Create(data);
        }

        public static bool HasBankLoaded(string loadedBank) { return loadedBanks.Contains(loadedBank); }

        public static void LoadBank(string bankName, bool loadSamples = false)
        {
            loadedBanks.Add(bankName);
            string path = Path.Combine(Application.streamingAssetsPath, bankName + ".bank.json");
            if (!File.Exists(path))
                return;
            foreach (EventData data in JsonSerializer.Deserialize<List<EventData>>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true }))
                events[data.path] = data;
        }

        /// <summary>Fire and forget: with no sound to play, nothing is kept.</summary>
        public static void PlayOneShot(string path, Vector3 position = new Vector3()) { }
    }
}
