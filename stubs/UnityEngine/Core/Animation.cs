// Stand-in for Unity's Animator: it keeps parameters only. Animation events that only
// the clips held are shipped as data (PrefabWiring.json) and sent one frame after the trigger, parameter or
// state that starts them. Written for this project; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public struct AnimatorStateInfo
    {
        internal float m_Length;

        public float length => m_Length;
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour, IClonedByEngine
    {
        private static readonly List<(Animator animator, int frame, float time, Component target, string method)> s_Pending =
            new List<(Animator, int, float, Component, string)>();

        private readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
        private readonly Dictionary<string, List<(Component target, string method)>> m_Events =
            new Dictionary<string, List<(Component, string)>>();
        private readonly List<StateMachineBehaviour> m_Behaviours = new List<StateMachineBehaviour>();

        /// <summary>
        /// Lists only the parameters set so far, and a trigger (stored as true) is reported as
        /// Bool, whereas Unity lists every controller parameter and reports triggers as Trigger.
        /// </summary>
        public AnimatorControllerParameter[] parameters => m_Parameters.Select(p => new AnimatorControllerParameter
        {
            name = p.Key,
            type = p.Value is bool ? AnimatorControllerParameterType.Bool : p.Value is int ? AnimatorControllerParameterType.Int : AnimatorControllerParameterType.Float
        }).ToArray();

        public void SetTrigger(string name) { m_Parameters[name] = true; Fire(name); }
        public void SetBool(string name, bool value) { m_Parameters[name] = value; Fire(name + "=" + value.ToString().ToLowerInvariant()); }
        public bool GetBool(string name) => m_Parameters.TryGetValue(name, out object v) && v is bool b && b;
        public void SetInteger(string name, int value) { m_Parameters[name] = value; Fire(name + "=" + value); }

        public void Play(string stateName) => Play(stateName, -1, 0f);
        /// <summary>
        /// Starts no state, unlike Unity: layer and normalizedTime are ignored, and only the events
        /// keyed by the state name are queued.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) => Fire(stateName);

        /// <summary>
        /// Length is always 1 second here, where Unity gives the current state's length.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { m_Length = 1f };

        /// <summary>
        /// Nothing in this class adds to m_Behaviours, so this always returns an empty array,
        /// unlike Unity, which returns the behaviours on the controller's states.
        /// </summary>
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
}
