// Stand-in for UnityEngine.Events: UnityEvent with runtime listeners and persistent (serialized, prefab-wired)
// calls, which Instantiate copies with their targets remapped. Written for this project; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase : IClonedByEngine
    {
        private readonly List<(Object target, string method, object argument)> m_PersistentCalls = new List<(Object, string, object)>();
        protected readonly List<Delegate> m_Listeners = new List<Delegate>();

        public void RemoveAllListeners() => m_Listeners.Clear();

        /// <summary>A call the prefab held (the stand-in's data wiring adds these), with the event's argument or a fixed one.</summary>
        internal void AddPersistentListener(Object target, string method, object argument = null) => m_PersistentCalls.Add((target, method, argument));

        protected void InvokePersistent(object argument)
        {
            foreach ((Object target, string method, object fixedArgument) in m_PersistentCalls.ToArray())
                if (target) Messages.Invoke(target, method, fixedArgument ?? argument);
        }

        protected void InvokeListeners(Action<Delegate> call)
        {
            foreach (Delegate listener in m_Listeners.ToArray())
                call(listener);
        }

        void IClonedByEngine.CopyTo(object target, Func<object, object> remap)
        {
            UnityEventBase other = (UnityEventBase)target;
            other.m_PersistentCalls.Clear();
            foreach ((Object t, string m, object a) in m_PersistentCalls)
                other.m_PersistentCalls.Add(((Object)remap(t), m, a));
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => m_Listeners.Add(call);
        /// <summary>
        /// This stub's List.Remove drops only the first matching listener, so a listener added
        /// twice still runs once after one RemoveListener; Unity's RemoveListener removes every
        /// runtime call with the same target and method.
        /// </summary>
        public void RemoveListener(UnityAction call) => m_Listeners.Remove(call);

        public void Invoke()
        {
            InvokePersistent(null);
            InvokeListeners(d => ((UnityAction)d)());
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => m_Listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            InvokeListeners(d => ((UnityAction<T0>)d)(arg0));
        }
    }
}
