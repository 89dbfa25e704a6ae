// Stand-in for Unity's Animator: it keeps parameters and the current state only. Animation events that only
// the clips held are shipped as data (PrefabWiring.json) and sent one frame after the trigger, parameter or
// state that starts them. Written for this project; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public struct AnimatorStateInfo
    {
        internal int m_Hash;
        internal float m_Length;
        internal float m_NormalizedTime;

        public float length => m_Length;
        public float normalizedTime => m_NormalizedTime;
        public int shortNameHash => m_Hash;
        public int fullPathHash => m_Hash;
        public float speed => 1f;
        public bool loop => false;
        public bool IsName(string name) => Animator.StringToHash(name) == m_Hash;
        public bool IsTag(string tag) => false;
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour, IClonedByEngine
    {
        private static readonly List<(Animator animator, int frame, float time, Component target, string method)> s_Pending =
            new List<(Animator, int, float, Component, string)>();

        private readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
        private readonly Dictionary<string, List<(Component target, string method)>> m_Events =
            new Dictionary<string, List<(Component, string)>>();
        private readonly List<StateMachineBehaviour> m_Behaviours = new List<StateMachineBehaviour>();
        private string m_State = "";

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool isInitialized => true;
        public int layerCount => 1;

        /// <summary>The state last played (for the host's screen and the tests).</summary>
        public string CurrentState => m_State;

        public AnimatorControllerParameter[] parameters => m_Parameters.Select(p => new AnimatorControllerParameter
        {
            name = p.Key,
            type = p.Value is bool ? AnimatorControllerParameterType.Bool : p.Value is int ? AnimatorControllerParameterType.Int : AnimatorControllerParameterType.Float
        }).ToArray();

        public static int StringToHash(string name) => name == null ? 0 : name.GetHashCode();

        public void SetTrigger(string name) { m_Parameters[name] = true; Fire(name); }
        public void SetTrigger(int id) { }
        public void ResetTrigger(string name) => m_Parameters.Remove(name);
        public void SetBool(string name, bool value) { m_Parameters[name] = value; Fire(name + "=" + value.ToString().ToLowerInvariant()); }
        public bool GetBool(string name) => m_Parameters.TryGetValue(name, out object v) && v is bool b && b;
        public void SetInteger(string name, int value) { m_Parameters[name] = value; Fire(name + "=" + value); }
        public int GetInteger(string name) => m_Parameters.TryGetValue(name, out object v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => m_Parameters[name] = value;
        public float GetFloat(string name) => m_Parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;

        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime) { m_State = stateName; Fire(stateName); }
        public void Play(int stateNameHash) { }
        public void Play(int stateNameHash, int layer, float normalizedTime) { }
        public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName);
        public void Rebind() => m_Parameters.Clear();
        public void Update(float deltaTime) { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { m_Hash = StringToHash(m_State), m_Length = 1f, m_NormalizedTime = 1f };

        public T GetBehaviour<T>() where T : StateMachineBehaviour => m_Behaviours.OfType<T>().FirstOrDefault();

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour => m_Behaviours.OfType<T>().ToArray();

        /// <summary>Animation events of the clip started by <paramref name="key"/> ("trigger", "state" or "param=value");
        /// "Method@1.5" is an event 1.5 s into the clip, a plain name one at its start.</summary>
        internal void AddEvents(string key, Component target, string[] methods)
        {
            if (!m_Events.TryGetValue(key, out List<(Component, string)> list))
                m_Events[key] = list = new List<(Component, string)>();
            foreach (string method in methods) list.Add((target, method));
        }

        private void Fire(string key)
        {
            if (!m_Events.TryGetValue(key, out List<(Component target, string method)> list)) return;
            foreach ((Component target, string method) in list)
            {
                string[] timed = method.Split('@');
                float delay = timed.Length > 1 ? float.Parse(timed[1], System.Globalization.CultureInfo.InvariantCulture) : 0f;
                s_Pending.Add((this, Time.frameCount, Time.time + delay, target, timed[0]));
            }
        }

        internal static void UpdateAll()
        {
            foreach ((Animator animator, int frame, float time, Component target, string method) pending in s_Pending.ToArray())
            {
                if (pending.frame >= Time.frameCount || pending.time > Time.time) continue;
                s_Pending.Remove(pending);
                if (!pending.animator || !pending.target || !pending.animator.gameObject.activeInHierarchy) continue;
                pending.target.gameObject.SendMessage(pending.method, null, SendMessageOptions.DontRequireReceiver);
            }
        }

        void IClonedByEngine.CopyTo(object target, Func<object, object> remap)
        {
            Animator other = (Animator)target;
            foreach (KeyValuePair<string, List<(Component target, string method)>> pair in m_Events)
                other.m_Events[pair.Key] = pair.Value.Select(e => ((Component)remap(e.target), e.method)).ToList();
        }
    }

    public sealed class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool Play() => isPlaying = true;
        public bool Play(string animation) => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
