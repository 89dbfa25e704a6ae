// Stand-in for Unity's coroutines and yield instructions. Written for this project; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Coroutines are kept as stacks of enumerators in one static list. Start pushes the routine
    /// and runs it at once to its first yield. The engine's Step, called once after Update and once
    /// at end of frame, resumes each coroutine whose wait is over. Advance reads each yielded value
    /// to decide what the coroutine waits on, and pushes a yielded enumerator to run inside it. A
    /// coroutine finishes when its stack empties, when it throws, or when its owner is destroyed.
    /// </summary>
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal MonoBehaviour m_Owner;
        internal object m_Waiting;
        internal float m_WaitUntil;
        internal bool m_Done;
        internal bool m_EndOfFrame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }
}

namespace UnityEngine.StandIn
{
    internal enum CoroutinePhase { Update, EndOfFrame }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static void Clear() => s_Running.Clear();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { m_Owner = owner };
            co.m_Stack.Push(routine);
            s_Running.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Coroutine co)
        {
            if (co == null) return;
            Finish(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Running.Where(c => c.m_Owner == (object)owner).ToArray())
                Finish(co);
        }

        private static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_Running.Remove(co);
        }

        internal static void Step(CoroutinePhase phase)
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed) { Finish(co); continue; }
                if (co.m_EndOfFrame != (phase == CoroutinePhase.EndOfFrame)) continue;
                if (IsWaiting(co)) continue;
                Advance(co);
            }
        }

        private static bool IsWaiting(Coroutine co)
        {
            switch (co.m_Waiting)
            {
                case null:
                    return false;
                case WaitForSeconds _:
                    return Time.time < co.m_WaitUntil;
                case Coroutine inner:
                    return !inner.m_Done;
                case AsyncOperation op:
                    return !op.isDone;
                case CustomYieldInstruction custom:
                    return custom.keepWaiting;
                default:
                    return false;
            }
        }

        private static void Advance(Coroutine co)
        {
            co.m_Waiting = null;
            co.m_EndOfFrame = false;
            while (co.m_Stack.Count > 0 && !co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    continue;
                }
                object current = top.Current;
                switch (current)
                {
                    case null:
                        return;
                    case WaitForSeconds wait:
                        co.m_Waiting = wait;
                        co.m_WaitUntil = Time.time + wait.m_Seconds;
                        return;
                    case WaitForEndOfFrame _:
                        co.m_EndOfFrame = true;
                        return;
                    case Coroutine inner:
                        co.m_Waiting = inner;
                        return;
                    case AsyncOperation op:
                        co.m_Waiting = op;
                        return;
                    case CustomYieldInstruction custom:
                        if (custom.keepWaiting) { co.m_Waiting = custom; return; }
                        continue;
                    case IEnumerator nested:
                        co.m_Stack.Push(nested);
                        continue;
                    default:
                        return;
                }
            }
            Finish(co);
        }
    }
}
