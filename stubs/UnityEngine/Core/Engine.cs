// Stand-in for Unity's player loop: script life cycle (Awake, OnEnable, Start, Update, LateUpdate, OnGUI,
// OnDisable, OnDestroy, application messages), deferred Destroy and a main-thread
// SynchronizationContext pumped every frame. The host and the tests drive it through StandIn.Engine.
// Written for this project; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    /// <summary>
    /// Reset must run first: it destroys every root, clears the static registries and installs the
    /// main-thread context on the calling thread. Each script gets a ScriptState the first time it
    /// is seen, recording whether Awake, OnEnable and Start have run. RunFrame's passes use it to
    /// call Start once, and Update, LateUpdate and OnGUI only on started, enabled scripts.
    /// Scheduled destroys wait in a pending list until their time has come and are carried out near
    /// the end of RunFrame. Messages finds message methods by reflection and caches each lookup,
    /// misses included, and TypeFinder indexes loaded types by full and short name.
    /// </summary>
    public static class Engine
    {
        private sealed class ScriptState
        {
            public bool Awoken;
            public bool Enabled;
            public bool Started;
        }

        private static readonly List<GameObject> s_Roots = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Scripts = new List<MonoBehaviour>();
        private static readonly Dictionary<MonoBehaviour, ScriptState> s_States = new Dictionary<MonoBehaviour, ScriptState>();
        private static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();
        private static readonly List<(Object obj, float time)> s_PendingDestroy = new List<(Object, float)>();
        private static readonly List<Action> s_EndOfFrameActions = new List<Action>();
        private static readonly List<Action> s_InputEvents = new List<Action>();
        private static MainThreadContext s_Context;
        private static Thread s_MainThread;
        private static DateTime s_StartTime;
        private static DateTime s_LastFrameTime;

        /// <summary>Raised at the start of every frame, before scripts run (input is applied here).</summary>
        public static event Action BeforeFrame;

        /// <summary>Raised at the end of every frame, after destruction.</summary>
        public static event Action AfterFrame;

        /// <summary>Starts a fresh engine on the calling thread: every object is gone, time starts at 0.</summary>
        public static void Reset(string dataPath, string persistentDataPath)
        {
            foreach (GameObject go in s_Roots.ToArray())
                DestroyNow(go);
            foreach (ScriptableObject so in s_ScriptableObjects.ToArray())
                so.m_Destroyed = true;
            s_Roots.Clear();
            s_Scripts.Clear();
            s_States.Clear();
            s_ScriptableObjects.Clear();
            s_PendingDestroy.Clear();
            s_EndOfFrameActions.Clear();
            s_InputEvents.Clear();
            Coroutines.Clear();
            BeforeFrame = null;
            AfterFrame = null;
            s_MainThread = Thread.CurrentThread;
            s_Context = new MainThreadContext();
            SynchronizationContext.SetSynchronizationContext(s_Context);
            s_StartTime = s_LastFrameTime = DateTime.UtcNow;
            Time.ResetClock();
            Application.ResetState(dataPath, persistentDataPath);
            PlayerPrefs.Load();
            SceneManager.ResetScenes();
            Resources.ClearCache();
            Input.ResetState();
            GUI.ResetState();
        }

        internal static float RealtimeSinceStartup => (float)(DateTime.UtcNow - s_StartTime).TotalSeconds;

        /// <summary>Runs one frame of the player loop.</summary>
        public static void RunFrame()
        {
            if (s_Context != null && SynchronizationContext.Current != s_Context)
                SynchronizationContext.SetSynchronizationContext(s_Context);
            DateTime now = DateTime.UtcNow;
            float delta = (float)(now - s_LastFrameTime).TotalSeconds;
            s_LastFrameTime = now;
            Time.Advance(Mathf.Clamp(delta, 0f, Time.maximumDeltaTime));
            BeforeFrame?.Invoke();
            s_Context?.Pump();
            Resources.UpdateRequests();
            SceneManager.UpdateLoads();
            RunStarts();
            // The event system's turn: what a touch creates is started next frame, as in Unity.
            foreach (Action input in s_InputEvents.ToArray()) Safe(input);
            s_InputEvents.Clear();
            // No FixedUpdate call or physics step runs anywhere in this loop, unlike Unity, whose
            // player loop calls FixedUpdate on a fixed timestep before Update.
            ForEachActive("Update");
            Coroutines.Step(CoroutinePhase.Update);
            Animator.UpdateAll();
            ParticleSystem.UpdateAll(Time.deltaTime);
            ForEachActive("LateUpdate");
            GUI.BeginFrame();
            ForEachActive("OnGUI");
            GUI.EndFrame();
            Coroutines.Step(CoroutinePhase.EndOfFrame);
            foreach (Action action in s_EndOfFrameActions.ToArray()) Safe(action);
            s_EndOfFrameActions.Clear();
            ProcessDestroys();
            Input.EndFrame();
            PlayerPrefs.FlushIfDirty();
            AfterFrame?.Invoke();
        }

        /// <summary>Runs frames at about 60 per second for the given time (wall clock, as on a device).</summary>
        public static void RunFor(float seconds)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            do
            {
                DateTime frameStart = DateTime.UtcNow;
                RunFrame();
                TimeSpan left = TimeSpan.FromMilliseconds(1000.0 / 60.0) - (DateTime.UtcNow - frameStart);
                if (left > TimeSpan.Zero) Thread.Sleep(left);
            } while (DateTime.UtcNow < end);
        }

        /// <summary>Runs frames until the condition holds or the time is up; returns the condition.</summary>
        public static bool RunUntil(Func<bool> condition, float timeoutSeconds)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(timeoutSeconds);
            while (!condition())
            {
                if (DateTime.UtcNow > end) return false;
                RunFor(1f / 60f);
            }
            return true;
        }

        public static void SendApplicationPause(bool paused) => SendToAll("OnApplicationPause", paused);

        public static void SendApplicationQuit()
        {
            SendToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        internal static void RunAtEndOfFrame(Action action) => s_EndOfFrameActions.Add(action);

        /// <summary>Pointer events, dispatched in the next frame before the scripts' Update.</summary>
        internal static void QueueInput(Action action) => s_InputEvents.Add(action);

        internal static void Safe(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---- registry ----

        internal static void RegisterRoot(GameObject go)
        {
            if (!s_Roots.Contains(go)) s_Roots.Add(go);
        }

        internal static void UnregisterRoot(GameObject go) => s_Roots.Remove(go);

        internal static IEnumerable<GameObject> Roots() => s_Roots.Where(r => !r.m_Destroyed && !r.m_IsAsset).ToArray();

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                return s_ScriptableObjects.Where(s => !s.m_Destroyed && type.IsInstanceOfType(s)).Cast<Object>().ToArray();
            if (type == typeof(GameObject))
                return Roots().SelectMany(r => r.Walk(includeInactive)).Cast<Object>().ToArray();
            return Roots().SelectMany(r => r.Walk(includeInactive))
                .SelectMany(go => go.m_Components)
                .Where(c => !c.m_Destroyed && type.IsInstanceOfType(c) && (includeInactive || !(c is Behaviour b) || b.isActiveAndEnabled))
                .Cast<Object>().ToArray();
        }

        internal static void OnScriptableObjectCreated(ScriptableObject so)
        {
            s_ScriptableObjects.Add(so);
            Messages.Invoke(so, "Awake", null);
            Messages.Invoke(so, "OnEnable", null);
        }

        // ---- life cycle ----

        private static ScriptState StateOf(MonoBehaviour mb)
        {
            if (!s_States.TryGetValue(mb, out ScriptState state))
            {
                state = new ScriptState();
                s_States[mb] = state;
                s_Scripts.Add(mb);
            }
            return state;
        }

        internal static void OnComponentAdded(Component component)
        {
            if (component is MonoBehaviour mb)
            {
                StateOf(mb);
                if (mb.gameObject.activeInHierarchy)
                    Activate(mb);
            }
            else if (component is Behaviour b)
            {
                Messages.Invoke(b, "Awake", null);
                Messages.Invoke(b, "OnEnable", null);
            }
        }

        /// <summary>Awake (once) then OnEnable, for a script whose object just became active.</summary>
        private static void Activate(MonoBehaviour mb)
        {
            ScriptState state = StateOf(mb);
            if (mb.m_Destroyed) return;
            if (!state.Awoken)
            {
                state.Awoken = true;
                Messages.Invoke(mb, "Awake", null);
            }
            if (!mb.m_Destroyed && mb.m_Enabled && !state.Enabled && mb.gameObject.activeInHierarchy)
            {
                state.Enabled = true;
                Messages.Invoke(mb, "OnEnable", null);
            }
        }

        private static void Deactivate(MonoBehaviour mb)
        {
            ScriptState state = StateOf(mb);
            if (state.Enabled)
            {
                state.Enabled = false;
                Messages.Invoke(mb, "OnDisable", null);
            }
        }

        internal static void OnEnabledChanged(Behaviour behaviour)
        {
            if (!(behaviour is MonoBehaviour mb) || !mb.gameObject.activeInHierarchy) return;
            if (mb.m_Enabled) Activate(mb);
            else Deactivate(mb);
        }

        internal static void OnHierarchyActivationChanged(GameObject go, bool active)
        {
            List<MonoBehaviour> scripts = go.Walk(true)
                .Where(g => g == go || g.activeSelf)
                .SelectMany(g => g.m_Components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour mb in scripts)
            {
                if (mb.m_Destroyed) continue;
                if (active)
                {
                    if (mb.gameObject.activeInHierarchy) Activate(mb);
                }
                else
                {
                    Deactivate(mb);
                    Coroutines.StopAll(mb);
                }
            }
        }

        /// <summary>Runs the life cycle of a freshly cloned tree (Awake and OnEnable of each script, in tree order).</summary>
        internal static void OnTreeInstantiated(GameObject root)
        {
            foreach (GameObject go in root.Walk(true).ToArray())
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        StateOf(mb);
                        if (go.activeInHierarchy) Activate(mb);
                    }
                    else if (c is Behaviour b && go.activeInHierarchy)
                    {
                        Messages.Invoke(b, "Awake", null);
                        Messages.Invoke(b, "OnEnable", null);
                    }
                }
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_Scripts.ToArray())
            {
                if (mb.m_Destroyed || !s_States.TryGetValue(mb, out ScriptState state)) continue;
                if (state.Started || !state.Enabled || !mb.isActiveAndEnabled) continue;
                state.Started = true;
                object result = Messages.InvokeWithResult(mb, "Start", null);
                if (result is System.Collections.IEnumerator routine && !mb.m_Destroyed)
                    mb.StartCoroutine(routine);
            }
        }

        private static void ForEachActive(string message)
        {
            foreach (MonoBehaviour mb in s_Scripts.ToArray())
            {
                if (mb.m_Destroyed || !s_States.TryGetValue(mb, out ScriptState state)) continue;
                if (!state.Started || !state.Enabled || !mb.isActiveAndEnabled) continue;
                Messages.Invoke(mb, message, null);
            }
        }

        private static void SendToAll(string message, object argument)
        {
            foreach (MonoBehaviour mb in s_Scripts.ToArray())
                if (!mb.m_Destroyed && mb.isActiveAndEnabled)
                    Messages.Invoke(mb, message, argument);
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj.m_DestroyPending) return;
            if (delay <= 0) obj.m_DestroyPending = true;
            s_PendingDestroy.Add((obj, Time.time + delay));
        }

        private static void ProcessDestroys()
        {
            foreach ((Object obj, float time) in s_PendingDestroy.ToArray())
            {
                if (time > Time.time) continue;
                s_PendingDestroy.Remove((obj, time));
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    foreach (GameObject g in go.Walk(true).Reverse().ToArray())
                        foreach (Component c in g.m_Components.ToArray())
                            DestroyComponent(c, false);
                    foreach (GameObject g in go.Walk(true).ToArray())
                        g.m_Destroyed = true;
                    Transform t = go.transform;
                    if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
                    s_Roots.Remove(go);
                    break;
                case Transform tr:
                    Debug.LogError("Destroying the transform component is not permitted.");
                    break;
                case Component component:
                    DestroyComponent(component, true);
                    break;
                case ScriptableObject so:
                    Messages.Invoke(so, "OnDisable", null);
                    Messages.Invoke(so, "OnDestroy", null);
                    so.m_Destroyed = true;
                    s_ScriptableObjects.Remove(so);
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
            obj.OnDestroyedByEngine();
        }

        private static void DestroyComponent(Component c, bool removeFromObject)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                bool awoken = s_States.TryGetValue(mb, out ScriptState state) && state.Awoken;
                Deactivate(mb);
                Coroutines.StopAll(mb);
                if (awoken) Messages.Invoke(mb, "OnDestroy", null);
                s_States.Remove(mb);
                s_Scripts.Remove(mb);
            }
            c.m_Destroyed = true;
            if (removeFromObject) c.gameObject.m_Components.Remove(c);
            c.OnDestroyedByEngine();
        }

        /// <summary>Main-thread context: awaits resume inside the player loop, as in Unity.</summary>
        private sealed class MainThreadContext : SynchronizationContext
        {
            private readonly Queue<(SendOrPostCallback, object)> m_Queue = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (m_Queue) m_Queue.Enqueue((d, state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == s_MainThread) { d(state); return; }
                using (ManualResetEventSlim done = new ManualResetEventSlim())
                {
                    Post(s => { try { d(s); } finally { done.Set(); } }, state);
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy() => this;

            public void Pump()
            {
                int count;
                lock (m_Queue) count = m_Queue.Count;
                for (int i = 0; i < count; i++)
                {
                    (SendOrPostCallback d, object state) item;
                    lock (m_Queue) item = m_Queue.Dequeue();
                    try { item.d(item.state); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }
    }

    /// <summary>Finds and calls Unity's message methods (Awake, Update, ...) by name, private ones included.</summary>
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> s_Cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (s_Cache.TryGetValue((type, name), out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
                    if (found == null || m.GetParameters().Length > 0) found = m;
                }
            }
            s_Cache[(type, name)] = found;
            return found;
        }

        internal static bool Invoke(object target, string name, object argument)
        {
            MethodInfo method = Find(target.GetType(), name);
            if (method == null) return false;
            Call(target, method, argument);
            return true;
        }

        internal static object InvokeWithResult(object target, string name, object argument)
        {
            MethodInfo method = Find(target.GetType(), name);
            return method == null ? null : Call(target, method, argument);
        }

        private static object Call(object target, MethodInfo method, object argument)
        {
            try
            {
                ParameterInfo[] parameters = method.GetParameters();
                object[] args = parameters.Length == 0 ? null : new[] { ConvertArgument(argument, parameters[0].ParameterType) };
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        private static object ConvertArgument(object argument, Type type)
        {
            if (argument == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(argument)) return argument;
            try { return Convert.ChangeType(argument, type); }
            catch { return type.IsValueType ? Activator.CreateInstance(type) : null; }
        }
    }

    internal static class TypeFinder
    {
        private static Dictionary<string, Type> s_ByName;
        private static int s_AssemblyCount;

        internal static Type Find(string name)
        {
            if (s_ByName == null || (!s_ByName.ContainsKey(name) && AppDomain.CurrentDomain.GetAssemblies().Length != s_AssemblyCount))
            {
                s_AssemblyCount = AppDomain.CurrentDomain.GetAssemblies().Length;
                s_ByName = new Dictionary<string, Type>();
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = assembly.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    foreach (Type t in types)
                    {
                        if (t.FullName != null && !s_ByName.ContainsKey(t.FullName)) s_ByName[t.FullName] = t;
                        if (!s_ByName.ContainsKey(t.Name) && !t.IsNested) s_ByName[t.Name] = t;
                    }
                }
            }
            return s_ByName.TryGetValue(name, out Type type) ? type : null;
        }
    }
}
