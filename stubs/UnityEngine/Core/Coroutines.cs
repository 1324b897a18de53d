// Stand-in for Unity: coroutines and the things a coroutine can yield.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A coroutine yielding one of these waits while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    /// <summary>An operation that finishes on a later frame; a coroutine yielding it waits until isDone.</summary>
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> _completed;

        public bool isDone { get; private set; }

        /// <summary>Raised when the operation finishes; a handler added after that runs at once.</summary>
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value(this);
                }
                else
                {
                    _completed += value;
                }
            }
            remove { _completed -= value; }
        }

        /// <summary>Main thread only: marks the operation done and raises completed.</summary>
        internal void Complete()
        {
            isDone = true;
            _completed?.Invoke(this);
        }
    }

    /// <summary>A running coroutine: a stack of enumerators (nested ones on top) and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Wait;
        internal int WaitFrame;
        internal float ResumeTime;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Stack.Push(routine);
        }
    }

    internal static class CoroutineRunner
    {
        private static readonly List<Coroutine> _running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            _running.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.Owner == owner)
            {
                Finish(routine);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in _running.ToArray())
            {
                if (co.Owner == owner)
                {
                    Finish(co);
                }
            }
        }

        internal static void Clear()
        {
            _running.Clear();
        }

        /// <summary>Resumes the coroutines whose wait is over: after the updates, or at the end of the frame.</summary>
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine co in _running.ToArray())
            {
                if (!co.Done && Ready(co, endOfFrame))
                {
                    Advance(co);
                }
            }
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.Wait is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame || Time.frameCount <= co.WaitFrame)
            {
                return false;
            }
            switch (co.Wait)
            {
                case WaitForSeconds _:
                    return Time.time >= co.ResumeTime;
                case Coroutine other:
                    return other.Done;
                case AsyncOperation op:
                    return op.isDone;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                default:
                    return true;
            }
        }

        /// <summary>Runs the coroutine until it yields something to wait for, or ends.</summary>
        private static void Advance(Coroutine co)
        {
            while (!co.Done)
            {
                IEnumerator top = co.Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.Done)
                {
                    return;
                }
                if (!more)
                {
                    co.Stack.Pop();
                    if (co.Stack.Count == 0)
                    {
                        Finish(co);
                    }
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    co.Stack.Push(nested);
                    continue;
                }
                co.Wait = top.Current;
                co.WaitFrame = Time.frameCount;
                if (co.Wait is WaitForSeconds wait)
                {
                    co.ResumeTime = Time.time + wait.Seconds;
                }
                return;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.Done = true;
            _running.Remove(co);
        }
    }
}
