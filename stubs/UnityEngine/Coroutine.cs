// Stand-in for the Unity engine: coroutines and what they wait on.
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

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;
        int m_YieldFrame;
        float m_WakeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (m_Wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (m_Wait is Coroutine c) return c.m_Done;
            if (m_Wait is WaitForSeconds) return Time.time >= m_WakeTime;
            if (m_Wait is AsyncOperation op) return op.isDone;
            if (m_Wait is WWW www) return www.isDone;
            return PlayerLoop.s_Frame > m_YieldFrame;
        }

        // Runs the routine until its next yield, entering nested routines.
        internal void Step()
        {
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (System.Exception e) { Debug.LogException(e); m_Done = true; return; }
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) m_Done = true;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { m_Stack.Push(nested); continue; }
                if (current is Coroutine c && c.m_Done) continue;
                m_Wait = current;
                m_YieldFrame = PlayerLoop.s_Frame;
                if (current is WaitForSeconds w) m_WakeTime = Time.time + w.m_Seconds;
                return;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int m_Frame = PlayerLoop.s_Frame;
        internal System.Action m_OnComplete;
        public bool isDone { get; private set; }
        /// <summary>
        /// Progress jumps from 0 to 1 here, while Unity reports the values in between as a load
        /// runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }

        internal AsyncOperation(System.Action onComplete, bool now)
        {
            m_OnComplete = onComplete;
            if (now) Complete(); else PlayerLoop.s_Loads.Add(this);
        }
        internal void Complete()
        {
            isDone = true;
            m_OnComplete?.Invoke();
        }
    }
}
