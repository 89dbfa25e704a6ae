// Stand-in for Unity's SceneManager. Scenes hold no content here: loading one by name destroys what is not
// DontDestroyOnLoad, sets the active scene name and raises sceneLoaded. Written for this project; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        internal Scene(string name, int handle) { this.name = name; this.handle = handle; }

        public string name { get; }
        public int handle { get; }
        public bool Equals(Scene other) => handle == other.handle;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        private static Scene s_Active;
        private static int s_NextHandle;
        private static readonly List<(AsyncOperation op, string name, LoadSceneMode mode)> s_Loads = new List<(AsyncOperation, string, LoadSceneMode)>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static void ResetScenes()
        {
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
            s_Loads.Clear();
            s_NextHandle = 0;
            s_Active = new Scene("Boot", s_NextHandle++);
        }

        public static Scene GetActiveScene() => s_Active;

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        /// <summary>
        /// Only queues the request; UpdateLoads later finishes it with no content and no check that
        /// the scene exists, whereas Unity logs an error and returns null for an unknown name.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            s_Loads.Add((op, sceneName, mode));
            return op;
        }

        internal static void UpdateLoads()
        {
            foreach ((AsyncOperation op, string name, LoadSceneMode mode) in s_Loads.ToArray())
            {
                s_Loads.Remove((op, name, mode));
                Scene previous = s_Active;
                if (mode == LoadSceneMode.Single)
                {
                    foreach (GameObject root in Engine.Roots().Where(r => !r.m_DontDestroyOnLoad).ToArray())
                        Engine.DestroyNow(root);
                    sceneUnloaded?.Invoke(previous);
                }
                // Additive loads also become the active scene here, unlike Unity.
                s_Active = new Scene(name, s_NextHandle++);
                activeSceneChanged?.Invoke(previous, s_Active);
                sceneLoaded?.Invoke(s_Active, mode);
                op.Complete();
            }
        }
    }
}
