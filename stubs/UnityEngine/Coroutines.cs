// Stand-in for Unity's coroutines and yield instructions: null, WaitForSeconds, WaitForEndOfFrame,
// nested coroutines and IEnumerators, and anything that keeps waiting (AsyncOperation, WWW).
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
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Only 0 or 1 here, whereas Unity reports the fraction done while an operation loads.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour m_owner;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal readonly IEnumerator m_root;
        internal string m_methodName;
        internal bool m_done;
        object m_wait;
        float m_resumeAt;
        int m_steppedFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_root = routine;
            m_stack.Push(routine);
        }

        internal bool WaitsForEndOfFrame { get { return m_wait is WaitForEndOfFrame; } }

        internal void Stop()
        {
            m_done = true;
            m_owner.m_coroutines.Remove(this);
        }

        // Whether what the coroutine last yielded still holds it back.
        bool Waiting()
        {
            switch (m_wait)
            {
                case null: return false;
                case WaitForSeconds _: return Time.time < m_resumeAt;
                case Coroutine c: return !c.m_done;
                case AsyncOperation op: return !op.isDone;
                case CustomYieldInstruction cy: return cy.keepWaiting;
                // WaitForFixedUpdate and any other object count as no wait, so the coroutine goes
                // on at its next update, whereas Unity resumes after the next physics step for
                // WaitForFixedUpdate.
                default: return false;
            }
        }

        internal void Tick(bool endOfFrame)
        {
            if (m_done || WaitsForEndOfFrame != endOfFrame || Waiting()) return;
            if (!endOfFrame && m_steppedFrame == Time.frameCount) return;
            Step();
        }

        internal void Step()
        {
            m_wait = null;
            m_steppedFrame = Time.frameCount;
            while (!m_done)
            {
                if (m_owner.m_destroyed) { Stop(); return; }
                IEnumerator top = m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (m_done) return;
                if (!more)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { m_stack.Push(nested); continue; }
                m_wait = y;
                if (y is WaitForSeconds w) m_resumeAt = Time.time + w.m_Seconds;
                return;
            }
        }
    }
}
