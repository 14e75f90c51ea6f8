// Stand-in for Unity's player loop. Engine is not a Unity API: the host (example/, tests/) calls
// Engine.Frame/Run to run frames with a given delta; messages, coroutines and Time follow Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(float at, Action call, Object owner)> scheduled = new List<(float, Action, Object)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static float fixedAccumulator;
        internal static bool inFixed, inFrame;
        internal static int pendingScene = -1;

        public static int frameCount { get; private set; }

        // Runs one frame of dt seconds (unscaled).
        public static void Frame(float dt = 1f / 60f)
        {
            Time.BeginFrame(dt);
            inFrame = true;
            foreach (Behaviour b in Live<Behaviour>()) if (b.awoken && !b.started && b.enabled) { b.started = true; Call(b, "Start", null); }
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                inFixed = true;
                try
                {
                    foreach (Component c in Live<Component>())
                    {
                        if (c is MonoBehaviour m) { if (m.started && m.enabled) Call(m, "FixedUpdate", null); }
                        else c.EngineFixedUpdate(Time.fixedDeltaTime);
                    }
                    Physics.Simulate(Time.fixedDeltaTime);
                    Resume(y => y is WaitForFixedUpdate);
                }
                finally { inFixed = false; }
                Time.fixedTime += Time.fixedDeltaTime;
            }
            foreach (Component c in Live<Component>())
            {
                if (c is MonoBehaviour m) { if (m.started && m.enabled) Call(m, "Update", null); }
                else c.EngineUpdate(Time.deltaTime);
            }
            foreach (var s in scheduled.Where(s => s.at <= Time.time).ToArray())
            {
                scheduled.Remove(s);
                s.call();
            }
            Resume(y => !(y is WaitForEndOfFrame) && !(y is WaitForFixedUpdate));
            foreach (MonoBehaviour m in Live<MonoBehaviour>()) if (m.started && m.enabled) Call(m, "LateUpdate", null);
            FlushDestroy();
            // Rendering: each enabled camera renders, running the scripts' OnRenderObject.
            foreach (Camera c in Live<Camera>()) if (c.enabled) c.Render();
            Resume(y => y is WaitForEndOfFrame);
            FlushDestroy();
            frameCount++;
            inFrame = false;
            if (pendingScene >= 0) { int s = pendingScene; pendingScene = -1; SceneManager.DoLoad(s); }
        }

        public static void Run(int frames, float dt = 1f / 60f) { for (int i = 0; i < frames; i++) Frame(dt); }
        public static void RunFor(float seconds, float dt = 1f / 60f) { for (float t = 0f; t < seconds - 1e-6f; t += dt) Frame(dt); }

        // Destroys every object and clears time, schedules and scene-load listeners: a fresh process for the next test.
        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
            objects.Clear(); destroyQueue.Clear(); scheduled.Clear();
            fixedAccumulator = 0f; pendingScene = -1; frameCount = 0;
            Time.Reset();
            Application.quitRequested = false;
            SceneManager.ResetScene();
        }

        internal static IEnumerable<T> Live<T>() where T : Component
        {
            foreach (GameObject g in objects.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray())
                    if (c is T t && !c.destroyed && c.go == g && g.activeInHierarchy) yield return t;
            }
        }

        internal static void Awaken(Component c)
        {
            if (!(c is Behaviour b) || b.awoken || c.destroyed) return;
            b.awoken = true;
            Call(b, "Awake", null);
            if (b.enabled && c.go.activeInHierarchy && !c.destroyed) Enable(b);
        }
        internal static void Enable(Behaviour b) { if (b.enableCalled) return; b.enableCalled = true; Call(b, "OnEnable", null); }
        internal static void Disable(Behaviour b) { if (!b.enableCalled) return; b.enableCalled = false; Call(b, "OnDisable", null); }

        internal static void Activated(GameObject root)
        {
            foreach (GameObject g in root.Tree(true).ToArray())
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is Behaviour b) || !g.activeInHierarchy) continue;
                    if (!b.awoken) Awaken(b);
                    else if (b.enabled) Enable(b);
                }
            }
        }
        internal static void Deactivated(GameObject root)
        {
            foreach (GameObject g in root.Tree(true).ToArray())
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour m) m.StopAllCoroutines();
                    if (c is Behaviour b) Disable(b);
                }
            }
        }

        internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }
        static void FlushDestroy()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }
        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) Deactivated(g);
                foreach (Transform t in g.transform.children.ToArray()) DestroyNow(t.gameObject);
                foreach (Component c in g.components.ToArray()) DestroyComponent(c);
                // Marked first, so leaving an inactive parent wakes nothing of a destroyed object.
                g.destroyed = true;
                g.transform.SetParent(null, false);
                objects.Remove(g);
            }
            else if (o is Component c)
            {
                // A Transform is silently left in place; Unity also refuses to destroy one but
                // logs an error.
                if (c is Transform) return;
                DestroyComponent(c);
                c.go.components.Remove(c);
            }
            else o.destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour m) m.StopAllCoroutines();
            if (c is Behaviour b && c.go.activeInHierarchy) Disable(b);
            if (c is Behaviour ab && ab.awoken) Call(c, "OnDestroy", null);
            c.destroyed = true;
            scheduled.RemoveAll(s => ReferenceEquals(s.owner, c));
        }

        internal static void Schedule(float at, Action call, Object owner = null) { scheduled.Add((at, call, owner)); }

        static void Resume(Func<object, bool> which)
        {
            foreach (MonoBehaviour m in Live<MonoBehaviour>())
                foreach (Coroutine c in m.coroutines.ToArray())
                    if (!c.done && (c.lastStep < frameCount || c.waiting is WaitForEndOfFrame || c.waiting is WaitForFixedUpdate) && which(c.waiting) && c.Ready()) c.Step();
        }

        internal static MethodInfo Find(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out MethodInfo m)) return m;
            for (Type x = t; x != null && m == null; x = x.BaseType)
                m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(mi => mi.Name == name && mi.GetParameters().Length <= 1).OrderBy(mi => mi.GetParameters().Length).FirstOrDefault();
            methods[(t, name)] = m;
            return m;
        }

        // Calls a message by name (private ones too), as Unity does; true when the receiver has it.
        internal static bool Call(object target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) };
            if (Invoke(m, target, args) is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            return true;
        }

        static object Invoke(MethodInfo m, object target, object[] args)
        {
            // A message's exception is rethrown unwrapped, so it leaves Engine.Frame and ends that
            // frame; Unity logs such an exception and goes on with the other scripts.
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly IEnumerator root;
        internal string methodName;
        internal object waiting;
        internal bool done;
        internal int lastStep;
        float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            this.owner = owner; root = routine; methodName = name;
            stack.Push(routine);
        }

        internal bool Ready()
        {
            if (waiting is WaitForSeconds) return Time.time >= resumeAt;
            if (waiting is Coroutine c) return c.done;
            if (waiting is WWW w) return w.isDone;
            return true;
        }

        internal void Step()
        {
            lastStep = Engine.inFrame ? Engine.frameCount : Engine.frameCount - 1;
            waiting = null;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    if (stack.Count == 0) Stop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator inner) { stack.Push(inner); continue; }
                waiting = y;
                if (y is WaitForSeconds ws) resumeAt = Time.time + ws.seconds;
                return;
            }
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }
    }
}
