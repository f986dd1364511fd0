// Stand-in for the Unity engine's player loop: lifecycle messages, coroutines, timers, deferred destruction
// and scene loads, advanced a fixed 1/30 s a frame so that runs repeat. The host calls Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float FrameTime = 1f / 30f;
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        internal static readonly List<Timer> s_Timers = new List<Timer>();
        internal static readonly List<AsyncOperation> s_Loads = new List<AsyncOperation>();
        internal static int s_Frame;
        public static bool quitRequested { get; internal set; }

        internal sealed class Timer
        {
            public readonly Action Action;
            public readonly float Due;
            public Timer(float delay, Action action) { Action = action; Due = Time.time + delay; }
        }

        internal static void After(float seconds, Action action) { s_Timers.Add(new Timer(seconds, action)); }

        // Runs one frame: Start, one fixed step (FixedUpdate), Update, timers, coroutines, LateUpdate, end of frame, scene loads, destruction.
        public static void Frame()
        {
            s_Frame++;
            Time.Advance();
            Input.BeginFrame();
            foreach (AsyncOperation op in s_Loads.ToArray())
                if (op.m_Frame < s_Frame) { s_Loads.Remove(op); op.Complete(); }
            foreach (MonoBehaviour b in s_Behaviours.ToArray()) if (b.m_Live && !b.m_Started) CallStart(b);
            // Exactly one FixedUpdate runs per frame here, so every behaviour steps at the fixed
            // 1/30 s. Unity instead runs FixedUpdate zero or more times a frame, at
            // Time.fixedDeltaTime, which is 0.02 s by default.
            foreach (MonoBehaviour b in s_Behaviours.ToArray()) if (b.m_Live) Call(b, "FixedUpdate", null);
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (b.m_Live) { if (!b.m_Started) CallStart(b); Call(b, "Update", null); }
            RunTimers();
            RunCoroutines(false);
            foreach (MonoBehaviour b in s_Behaviours.ToArray()) if (b.m_Live && b.m_Started) Call(b, "LateUpdate", null);
            RunCoroutines(true);
            Application.RunPendingLoad();
            DestroyPending();
        }

        static void CallStart(MonoBehaviour b) { b.m_Started = true; Call(b, "Start", null); }

        static void RunTimers()
        {
            foreach (Timer t in s_Timers.ToArray())
                if (t.Due <= Time.time) { s_Timers.Remove(t); t.Action(); }
        }

        internal static void DestroyPending()
        {
            while (s_PendingDestroy.Count > 0)
            {
                Object o = s_PendingDestroy[0];
                s_PendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            // Destroying a Transform here destroys its whole game object. Unity refuses to destroy
            // a Transform component and logs an error instead.
            if (obj is Transform t) obj = t.gameObject;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.m_Components.ToArray()) if (!(c is Transform)) DestroyNow(c);
                go.transform.SetParent(null, false);
                go.m_Destroyed = true;
                go.transform.m_Destroyed = true;
                s_Objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    if (b.m_Live) { b.m_Live = false; Call(b, "OnDisable", null); }
                    if (b.m_Awoken) Call(b, "OnDestroy", null);
                    s_Behaviours.Remove(b);
                }
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        // Brings the behaviours of a game object's hierarchy (or one new component) up to date with its activation.
        internal static void Activate(GameObject go, Component only = null)
        {
            if (only != null) { if (only is Behaviour b) Refresh(b); return; }
            foreach (Component c in go.m_Components.ToArray()) if (c is Behaviour b) Refresh(b);
            foreach (Transform child in go.transform.m_Children.ToArray()) Activate(child.gameObject);
        }

        internal static void Refresh(Behaviour beh)
        {
            if (beh.m_Destroyed) return;
            GameObject go = beh.gameObject;
            bool active = go.activeInHierarchy;
            MonoBehaviour b = beh as MonoBehaviour;
            if (active && !beh.m_Awoken)
            {
                beh.m_Awoken = true;
                if (b != null) { s_Behaviours.Add(b); Call(b, "Awake", null); }
            }
            if (!active && b != null) foreach (Coroutine c in b.m_Coroutines) c.m_Done = true;
            bool live = active && beh.enabled && !beh.m_Destroyed;
            if (live == beh.m_Live) return;
            beh.m_Live = live;
            if (b != null) Call(b, live ? "OnEnable" : "OnDisable", null);
        }

        // Calls a message method (any access) with no argument or the given one; false when there is none.
        internal static bool Call(MonoBehaviour b, string method, object value)
        {
            Invoke(b, method, value, out bool found);
            return found;
        }
        static readonly Dictionary<(Type, string), List<MethodInfo>> s_Methods = new Dictionary<(Type, string), List<MethodInfo>>();

        // The methods of that name, nearest class first, looked up once a type.
        static List<MethodInfo> MethodsNamed(Type type, string method)
        {
            if (s_Methods.TryGetValue((type, method), out List<MethodInfo> found)) return found;
            found = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == method && m.GetParameters().Length <= 1) found.Add(m);
            return s_Methods[(type, method)] = found;
        }

        internal static object Invoke(MonoBehaviour b, string method, object value, out bool found)
        {
            foreach (MethodInfo m in MethodsNamed(b.GetType(), method))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && value != null && !ps[0].ParameterType.IsInstanceOfType(value)) continue;
                found = true;
                try { return m.Invoke(b, ps.Length == 0 ? null : new[] { value }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
            }
            found = false;
            return null;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                c.m_Done = true;
                return c;
            }
            owner.m_Coroutines.Add(c);
            s_Coroutines.Add(c);
            c.Step();
            return c;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Owner.m_Destroyed) c.m_Done = true;
                if (!c.m_Done && c.Ready(endOfFrame)) c.Step();
                if (c.m_Done) { s_Coroutines.Remove(c); c.m_Owner.m_Coroutines.Remove(c); }
            }
        }
    }
}
