// Stand-in for the Unity player itself: the host (example/) drives frames, keys, scenes and paths through this class.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Registers the code that builds the scene at this build index (what the scene file holds in Unity).</summary>
        public static void RegisterScene(int buildIndex, string name, string path, Action build) { throw new System.NotImplementedException(); }

        /// <summary>Loads a scene at once, as LoadSceneMode.Single: the objects of the loaded scene go, the builder runs,
        /// then everything it made active gets Awake and OnEnable in creation order.</summary>
        public static void LoadScene(int buildIndex) { throw new System.NotImplementedException(); }

        /// <summary>Runs one frame: time, input edges, Start, Update, coroutines, LateUpdate, end-of-frame destroys.</summary>
        public static void Step() { throw new System.NotImplementedException(); }

        /// <summary>The keys held from the next frame on; Input.GetKeyDown/Up see the edges.</summary>
        public static void SetHeldKeys(IEnumerable<KeyCode> keys) { throw new System.NotImplementedException(); }

        /// <summary>Application.dataPath (the Assets folder) and Application.persistentDataPath.</summary>
        public static void SetPaths(string dataPath, string persistentDataPath) { throw new System.NotImplementedException(); }

        /// <summary>A prefab asset: outside every scene, gets no messages, not found by Find; Instantiate clones it into the scene.</summary>
        public static GameObject NewPrefab(string name) { throw new System.NotImplementedException(); }

        /// <summary>Runs each frame after the input edges are set and before Update (input libraries poll here).</summary>
        internal static event Action EarlyUpdate;

        /// <summary>Runs in Reset, so other stand-ins drop their state too.</summary>
        internal static event Action OnReset;

        /// <summary>Destroys every object and scene registration and sets time, input and quit state back, so a test can start anew.</summary>
        public static void Reset() { throw new System.NotImplementedException(); }
    }
}
