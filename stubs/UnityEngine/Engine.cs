// Stand-in for the Unity player itself: the host (example/) drives frames, keys, scenes and paths through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<Object> s_Objects = new List<Object>();
        static readonly List<Component> s_Components = new List<Component>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> s_DestroyQueue = new List<(Object, double)>();
        static readonly List<(AsyncOperation op, int buildIndex, int frame)> s_SceneLoads = new List<(AsyncOperation, int, int)>();
        static readonly Dictionary<int, (string name, string path, Action build)> s_Scenes = new Dictionary<int, (string, string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly MainThreadContext s_Context = new MainThreadContext();
        static int s_Defer;
        internal static int s_WebRequestsInFlight;
        internal static Scene s_ActiveScene = new Scene("", "");

        /// <summary>Registers the code that builds the scene at this build index (what the scene file holds in Unity).</summary>
        public static void RegisterScene(int buildIndex, string name, string path, Action build) { s_Scenes[buildIndex] = (name, path, build); }

        /// <summary>Loads a scene at once, as LoadSceneMode.Single: the objects of the loaded scene go, the builder runs,
        /// then everything it made active gets Awake and OnEnable in creation order.</summary>
        public static void LoadScene(int buildIndex)
        {
            EnsureContext();
            if (!s_Scenes.TryGetValue(buildIndex, out var scene))
            {
                Debug.LogError("Scene with build index: " + buildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (Object obj in s_Objects.ToArray())
            {
                if (obj is GameObject go && !go.m_IsAsset && go.m_Transform.m_Parent == null)
                {
                    DestroyNow(go);
                }
            }
            Compact();
            s_ActiveScene = new Scene(scene.name, scene.path);
            Time.s_LevelLoadTime = Time.s_Time;
            s_Defer++;
            try
            {
                // The new scene is built within this call, while Unity's SceneManager.LoadScene
                // finishes loading only in the next frame.
                scene.build();
            }
            finally
            {
                s_Defer--;
            }
            FlushDeferred();
        }

        /// <summary>Runs one frame: time, input edges, Start, Update, coroutines, LateUpdate, end-of-frame destroys.</summary>
        public static void Step()
        {
            EnsureContext();
            Time.Advance();
            Input.NextFrame();
            Guard(EarlyUpdate);
            s_Context.RunPending();
            int count = s_Components.Count;
            for (int i = 0; i < count; i++)
            {
                Component c = s_Components[i];
                if (c.m_EnabledSent && !c.m_Started && !c.m_Destroyed)
                {
                    c.m_Started = true;
                    Send(c, "Start");
                }
            }
            RunMessage("Update");
            ResumeCoroutines(false);
            RunMessage("LateUpdate");
            // No FixedUpdate is sent and nothing is rendered, so coroutines waiting for end of
            // frame resume right after LateUpdate rather than after rendering as in Unity.
            ResumeCoroutines(true);
            // Due destroys run after the end-of-frame coroutines, while Unity destroys before
            // rendering, so in Unity those coroutines would no longer see the object.
            for (int i = 0; i < s_DestroyQueue.Count; i++)
            {
                if (s_DestroyQueue[i].due <= Time.s_Time)
                {
                    Object obj = s_DestroyQueue[i].obj;
                    s_DestroyQueue.RemoveAt(i--);
                    DestroyNow(obj);
                }
            }
            for (int i = 0; i < s_SceneLoads.Count; i++)
            {
                var load = s_SceneLoads[i];
                if (load.frame < Time.s_FrameCount)
                {
                    load.op.progress = 0.9f;
                    if (load.op.allowSceneActivation)
                    {
                        s_SceneLoads.RemoveAt(i--);
                        LoadScene(load.buildIndex);
                        load.op.Complete();
                    }
                }
            }
            Compact();
        }

        /// <summary>True while a web request waits for its answer.</summary>
        public static bool WebRequestsInFlight { get => Volatile.Read(ref s_WebRequestsInFlight) > 0; }

        /// <summary>The keys held from the next frame on; Input.GetKeyDown/Up see the edges.</summary>
        public static void SetHeldKeys(IEnumerable<KeyCode> keys) { Input.s_Held = new HashSet<KeyCode>(keys); }

        /// <summary>The touches on the screen from the next frame on, each with its phase and position.</summary>
        public static void SetTouches(params Touch[] touches) { Input.s_Touches = touches; }

        /// <summary>Application.dataPath (the Assets folder) and Application.persistentDataPath.</summary>
        public static void SetPaths(string dataPath, string persistentDataPath)
        {
            Application.s_DataPath = dataPath;
            Application.s_PersistentDataPath = persistentDataPath;
        }

        /// <summary>A prefab asset: outside every scene, gets no messages, not found by Find; Instantiate clones it into the scene.</summary>
        public static GameObject NewPrefab(string name)
        {
            GameObject prefab = new GameObject(name);
            prefab.m_IsAsset = true;
            return prefab;
        }

        /// <summary>Runs each frame after the input edges are set and before Update (input libraries poll here).</summary>
        internal static event Action EarlyUpdate;

        /// <summary>Runs in Reset, so other stand-ins drop their state too.</summary>
        internal static event Action OnReset;

        /// <summary>Destroys every object and scene registration and sets time, input and quit state back, so a test can start anew.</summary>
        public static void Reset()
        {
            foreach (Component c in s_Components.ToArray())
            {
                if (c.m_Awoken && !c.m_Destroyed && c.m_GameObject.ActiveInScene)
                {
                    Send(c, "OnApplicationQuit");
                }
            }
            foreach (Object obj in s_Objects.ToArray())
            {
                if (obj is GameObject go && go.m_Transform.m_Parent == null || obj is ScriptableObject)
                {
                    DestroyNow(obj);
                }
            }
            foreach (Object obj in s_Objects)
            {
                obj.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Components.Clear();
            s_Coroutines.Clear();
            s_DestroyQueue.Clear();
            s_SceneLoads.Clear();
            s_Scenes.Clear();
            s_Context.Clear();
            s_Defer = 0;
            s_ActiveScene = new Scene("", "");
            Time.ResetClock();
            Input.ResetKeys();
            Resources.ClearCache();
            Guard(OnReset);
        }

        static void Guard(Action action)
        {
            try
            {
                action?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static void EnsureContext()
        {
            if (SynchronizationContext.Current != s_Context)
            {
                SynchronizationContext.SetSynchronizationContext(s_Context);
            }
        }

        internal static void Register(Object obj) { s_Objects.Add(obj); }
        internal static void RegisterComponent(Component component) { s_Components.Add(component); }

        /// <summary>Live objects in creation order.</summary>
        internal static IEnumerable<Object> LiveObjects()
        {
            int count = s_Objects.Count;
            for (int i = 0; i < count; i++)
            {
                if (!s_Objects[i].m_Destroyed)
                {
                    yield return s_Objects[i];
                }
            }
        }

        /// <summary>What FindObjectOfType sees: objects of active scene objects, and loaded non-scene objects.</summary>
        internal static bool IsLoadedActive(Object obj)
        {
            switch (obj)
            {
                case GameObject go: return go.ActiveInScene;
                case Component c: return c.m_GameObject.ActiveInScene;
                default: return true;
            }
        }

        static void Compact()
        {
            s_Objects.RemoveAll(o => o.m_Destroyed);
            s_Components.RemoveAll(c => c.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // ---- messages ----

        static MethodInfo FindMessage(Type type, string name)
        {
            if (s_Messages.TryGetValue((type, name), out MethodInfo method))
            {
                return method;
            }
            for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
            }
            s_Messages[(type, name)] = method;
            return method;
        }

        /// <summary>Calls the message method if the object's class has one; an exception is logged, as Unity does.</summary>
        internal static void Send(Object target, string message)
        {
            MethodInfo method = FindMessage(target.GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
                // Any message that returns an IEnumerator on a MonoBehaviour starts a coroutine
                // here, while Unity runs Start and some event messages this way but refuses Awake
                // and Update as coroutines.
                if (result is IEnumerator routine && target is MonoBehaviour behaviour)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static void RunMessage(string message)
        {
            int count = s_Components.Count;
            for (int i = 0; i < count; i++)
            {
                Component c = s_Components[i];
                if (c.m_EnabledSent && c.m_Started && !c.m_Destroyed)
                {
                    Send(c, message);
                }
            }
        }

        static bool IsEnabled(Component c) { return !(c is Behaviour b) || b.m_Enabled; }

        /// <summary>Awake (once) and OnEnable for a component whose object is active in a scene; deferred while a scene builds.</summary>
        internal static void Activate(Component c)
        {
            if (c.m_Destroyed || !c.m_GameObject.ActiveInScene)
            {
                return;
            }
            if (!c.m_Awoken)
            {
                if (s_Defer > 0)
                {
                    return;
                }
                c.m_Awoken = true;
                Send(c, "Awake");
                if (c.m_Destroyed || !c.m_GameObject.ActiveInScene)
                {
                    return;
                }
            }
            if (!c.m_EnabledSent && IsEnabled(c))
            {
                c.m_EnabledSent = true;
                Send(c, "OnEnable");
            }
        }

        static void Deactivate(Component c)
        {
            if (c is MonoBehaviour behaviour)
            {
                StopCoroutines(behaviour);
            }
            if (c.m_EnabledSent)
            {
                c.m_EnabledSent = false;
                Send(c, "OnDisable");
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.m_Awoken || !b.m_GameObject.ActiveInScene)
            {
                return;
            }
            if (b.m_Enabled && !b.m_EnabledSent)
            {
                b.m_EnabledSent = true;
                Send(b, "OnEnable");
            }
            else if (!b.m_Enabled && b.m_EnabledSent)
            {
                b.m_EnabledSent = false;
                Send(b, "OnDisable");
            }
        }

        /// <summary>After SetActive or a new parent: messages for the hierarchy if it went in or out of the active scene.</summary>
        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            bool now = go.ActiveInScene;
            if (now != wasActive)
            {
                ChangeHierarchy(go, now);
            }
        }

        static void ChangeHierarchy(GameObject go, bool activate)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (activate)
                {
                    Activate(c);
                }
                else
                {
                    Deactivate(c);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf && child.m_GameObject.ActiveInScene == activate)
                {
                    ChangeHierarchy(child.m_GameObject, activate);
                }
            }
        }

        /// <summary>Awake and OnEnable, in creation order, for what was made while messages were deferred.</summary>
        internal static void FlushDeferred()
        {
            if (s_Defer > 0)
            {
                return;
            }
            for (int i = 0; i < s_Objects.Count; i++)
            {
                Object obj = s_Objects[i];
                if (obj.m_Awoken || obj.m_Destroyed)
                {
                    continue;
                }
                if (obj is Component c)
                {
                    Activate(c);
                }
                else if (obj is ScriptableObject so)
                {
                    AwakeAsset(so);
                }
            }
        }

        /// <summary>Awake and OnEnable of a ScriptableObject, unless deferred.</summary>
        internal static void AwakeAsset(ScriptableObject so)
        {
            if (s_Defer > 0 || so.m_Awoken)
            {
                return;
            }
            so.m_Awoken = true;
            Send(so, "Awake");
            if (!so.m_Destroyed)
            {
                so.m_EnabledSent = true;
                Send(so, "OnEnable");
            }
        }

        /// <summary>Holds Awake/OnEnable back until the matching EndDefer, as while a scene builder runs.</summary>
        internal static void BeginDefer() { s_Defer++; }

        internal static void EndDefer()
        {
            s_Defer--;
            FlushDeferred();
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float t)
        {
            if ((object)obj != null && !obj.m_Destroyed)
            {
                s_DestroyQueue.Add((obj, Time.s_Time + t));
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed || obj.m_Dying)
            {
                return;
            }
            obj.m_Dying = true;
            switch (obj)
            {
                case GameObject go:
                    List<GameObject> all = new List<GameObject>();
                    Collect(go, all);
                    foreach (GameObject g in all)
                    {
                        g.m_Dying = true;
                        foreach (Component c in g.m_Components.ToArray())
                        {
                            c.m_Dying = true;
                            Deactivate(c);
                        }
                    }
                    foreach (GameObject g in all)
                    {
                        foreach (Component c in g.m_Components.ToArray())
                        {
                            if (c.m_Awoken)
                            {
                                Send(c, "OnDestroy");
                            }
                        }
                    }
                    if (go.m_Transform.m_Parent != null)
                    {
                        go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
                    }
                    foreach (GameObject g in all)
                    {
                        g.m_Destroyed = true;
                        foreach (Component c in g.m_Components)
                        {
                            c.m_Destroyed = true;
                        }
                    }
                    break;
                case Transform t:
                    t.m_Dying = false;
                    Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    break;
                case Component c:
                    Deactivate(c);
                    if (c.m_Awoken)
                    {
                        Send(c, "OnDestroy");
                    }
                    c.m_GameObject.m_Components.Remove(c);
                    c.m_Destroyed = true;
                    break;
                case ScriptableObject so:
                    if (so.m_EnabledSent)
                    {
                        so.m_EnabledSent = false;
                        Send(so, "OnDisable");
                    }
                    if (so.m_Awoken)
                    {
                        Send(so, "OnDestroy");
                    }
                    so.m_Destroyed = true;
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
            {
                Collect(child.m_GameObject, all);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(owner, routine);
            s_Coroutines.Add(coroutine);
            Advance(coroutine);
            // A routine that ends within its first step gives no Coroutine, as in Unity.
            return coroutine.m_Done ? null : coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in s_Coroutines)
            {
                if (ReferenceEquals(coroutine.m_Owner, owner))
                {
                    coroutine.m_Done = true;
                }
            }
        }

        /// <summary>Runs the coroutine to its next yield; nested routines run inside it.</summary>
        static void Advance(Coroutine coroutine)
        {
            while (!coroutine.m_Done)
            {
                IEnumerator top = coroutine.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    coroutine.m_Done = true;
                    return;
                }
                if (coroutine.m_Done)
                {
                    return;
                }
                if (!more)
                {
                    coroutine.m_Stack.Pop();
                    if (coroutine.m_Stack.Count == 0)
                    {
                        coroutine.m_Done = true;
                        ResumeWaiters(coroutine);
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    coroutine.m_Stack.Push(nested);
                    continue;
                }
                coroutine.m_Waiting = yielded;
                coroutine.m_WaitFrame = Time.s_FrameCount;
                if (yielded is WaitForSeconds wait)
                {
                    coroutine.m_WaitUntil = Time.time + wait.m_Seconds;
                }
                return;
            }
        }

        /// <summary>Coroutines that yielded this one go on as soon as it ends.</summary>
        static void ResumeWaiters(Coroutine finished)
        {
            for (int i = 0; i < s_Coroutines.Count; i++)
            {
                if (!s_Coroutines[i].m_Done && s_Coroutines[i].m_Waiting == finished)
                {
                    Advance(s_Coroutines[i]);
                }
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            int count = s_Coroutines.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine coroutine = s_Coroutines[i];
                if (coroutine.m_Done)
                {
                    continue;
                }
                object waiting = coroutine.m_Waiting;
                bool ready;
                if (endOfFrame)
                {
                    ready = waiting is WaitForEndOfFrame;
                }
                else if (waiting is WaitForEndOfFrame || coroutine.m_WaitFrame >= Time.s_FrameCount)
                {
                    ready = false;
                }
                else
                {
                    switch (waiting)
                    {
                        case WaitForSeconds _: ready = Time.time >= coroutine.m_WaitUntil; break;
                        case Coroutine other: ready = other.m_Done; break;
                        case AsyncOperation op: ready = op.isDone; break;
                        // Every other yielded value, null included, resumes after Update one frame
                        // later, while Unity resumes a WaitForFixedUpdate after the physics step
                        // instead.
                        default: ready = true; break;
                    }
                }
                if (ready)
                {
                    Advance(coroutine);
                }
            }
        }

        // ---- scenes ----

        internal static AsyncOperation LoadSceneAsync(int buildIndex)
        {
            AsyncOperation op = new AsyncOperation();
            s_SceneLoads.Add((op, buildIndex, Time.s_FrameCount));
            return op;
        }

        /// <summary>Runs posted callbacks (task continuations, finished web requests) on the frame loop's thread.</summary>
        sealed class MainThreadContext : SynchronizationContext
        {
            readonly Queue<(SendOrPostCallback callback, object state)> m_Queue = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (m_Queue)
                {
                    m_Queue.Enqueue((d, state));
                }
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Current == this)
                {
                    d(state);
                    return;
                }
                using (ManualResetEventSlim done = new ManualResetEventSlim())
                {
                    Post(s =>
                    {
                        try
                        {
                            d(s);
                        }
                        finally
                        {
                            done.Set();
                        }
                    }, state);
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy() { return this; }

            internal void RunPending()
            {
                int count;
                lock (m_Queue)
                {
                    count = m_Queue.Count;
                }
                for (int i = 0; i < count; i++)
                {
                    (SendOrPostCallback callback, object state) item;
                    lock (m_Queue)
                    {
                        item = m_Queue.Dequeue();
                    }
                    try
                    {
                        item.callback(item.state);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }

            internal void Clear()
            {
                lock (m_Queue)
                {
                    m_Queue.Clear();
                }
            }
        }
    }
}
