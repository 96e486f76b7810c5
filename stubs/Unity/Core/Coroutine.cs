// Stand-in for Unity's coroutines and yield instructions (Coroutine, WaitForSeconds, WaitUntil, AsyncOperation...).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A yield that is polled every frame until keepWaiting is false.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    /// <summary>An operation a coroutine can wait on; subclasses override isDone or call Complete().</summary>
    public class AsyncOperation : YieldInstruction
    {
        private bool done;
        public virtual bool isDone => done;
        protected internal void Complete() { done = true; }
    }

    /// <summary>A running routine: a stack of enumerators (nested IEnumerators run inside it).</summary>
    public sealed class Coroutine : YieldInstruction
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal MonoBehaviour owner;
        internal IEnumerator root;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object wait;
        private int waitFrame;
        private float resumeAt;
        internal bool done;

        private Coroutine() { }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            running.Add(co);
            co.Advance();
            return co;
        }

        internal static void Stop(Predicate<Coroutine> match)
        {
            foreach (Coroutine co in running.ToArray())
                if (match(co)) co.Finish();
        }

        internal static void Clear() { running.Clear(); }

        /// <summary>Resumes routines whose yield is satisfied; endOfFrame selects the WaitForEndOfFrame ones.</summary>
        internal static void ResumeAll(bool endOfFrame)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done || (co.wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (!endOfFrame && co.waitFrame >= Time.frameCount) continue;
                if (co.Ready()) co.Advance();
            }
        }

        private bool Ready()
        {
            switch (wait)
            {
                case WaitForSeconds _: return Time.time >= resumeAt;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        private void Advance()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish();
                    return;
                }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Finish(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                wait = y;
                waitFrame = Time.frameCount;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.m_Seconds;
                return;
            }
        }

        private void Finish()
        {
            done = true;
            running.Remove(this);
        }
    }
}
