// Stand-in for the Unity engine (UnityEngine): the player loop in simulated time, coroutines, invokes, Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static float FrameTime = 1f / 60f;
        public static bool QuitRequested;
        public static event Action TweenStep;
        public static List<GameObject> AllObjects { get; } = new List<GameObject>();
        public static List<string> Log { get; } = new List<string>();

        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> doomed = new List<Object>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int frame;
        internal static double time;
        static int endOfFrameDone = -1;
        static bool resetting;
        static bool quitDone;

        class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float rate;
            public bool dead;
        }

        public static void Boot(params Assembly[] assemblies)
        {
            var found = assemblies.SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Select(m => (m, a: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()))
                .Where(p => p.a != null)
                .OrderByDescending(p => p.a.loadType);
            foreach (var p in found)
            {
                try
                {
                    p.m.Invoke(null, null);
                }
                catch (TargetInvocationException e)
                {
                    Fail(e.InnerException);
                }
            }
        }

        /// <summary>
        /// Each frame sends only Start, Update and LateUpdate; FixedUpdate is never called in this
        /// stub, unlike Unity, which runs it on its fixed timestep.
        /// </summary>
        public static void Step()
        {
            frame++;
            time += FrameTime;
            // Both deltas always equal FrameTime in this stub, unlike Unity, where deltaTime
            // follows the measured frame time and Time.timeScale.
            Time.deltaTime = Time.unscaledDeltaTime = FrameTime;
            MonoBehaviour[] list = behaviours.ToArray();
            foreach (MonoBehaviour b in list)
            {
                if (b.live && !b.started)
                {
                    b.started = true;
                    // The returned value is dropped, so a Start written as an IEnumerator iterator
                    // never runs its body in this stub, unlike Unity, which starts such a Start as
                    // a coroutine.
                    Call(b, "Start", true);
                }
            }
            foreach (MonoBehaviour b in list)
            {
                if (b.live && b.started)
                {
                    Call(b, "Update", true);
                }
            }
            RunTimers();
            RunRoutines(false);
            try
            {
                TweenStep?.Invoke();
            }
            catch (Exception e)
            {
                Fail(e);
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.live && b.started)
                {
                    Call(b, "LateUpdate", true);
                }
            }
            endOfFrameDone = frame;
            RunRoutines(true);
            while (doomed.Count > 0)
            {
                Object o = doomed[0];
                doomed.RemoveAt(0);
                DestroyNow(o);
            }
            Input.EndFrame();
            if (QuitRequested && !quitDone)
            {
                // No OnApplicationQuit message is sent before the teardown in this stub, unlike
                // Unity, which sends it to scripts before they are disabled and destroyed.
                quitDone = true;
                Teardown();
            }
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < n && !quitDone; i++)
            {
                Step();
            }
        }

        // Unity quits at the end of the frame that asked for it: every active script gets OnDisable,
        // then every awoken one OnDestroy.
        static void Teardown()
        {
            resetting = true;
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.live)
                {
                    b.live = false;
                    Call(b, "OnDisable", true);
                }
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.awoken)
                {
                    Call(b, "OnDestroy", true);
                }
            }
            resetting = false;
        }

        // A new process: the old one's objects are gone without messages, as when it was killed.
        public static void Reset()
        {
            resetting = true;
            foreach (GameObject g in AllObjects)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            AllObjects.Clear();
            behaviours.Clear();
            doomed.Clear();
            routines.Clear();
            timers.Clear();
            frame = 0;
            time = 0;
            endOfFrameDone = -1;
            Time.deltaTime = Time.unscaledDeltaTime = 0;
            Input.SetMouse(Vector3.zero, false);
            Input.EndFrame();
            Log.Clear();
            QuitRequested = false;
            quitDone = false;
            PlayerPrefs.Drop();
            resetting = false;
        }

        internal static void Fail(Exception e)
        {
            Log.Add(e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e);
        }

        // Calls a parameterless method by name, private ones included; a missing message is silently skipped.
        internal static object Call(MonoBehaviour b, string name, bool message)
        {
            Type type = b.GetType();
            MethodInfo m;
            if (!methods.TryGetValue((type, name), out m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(type, name)] = m;
            }
            if (m == null)
            {
                if (!message)
                {
                    Debug.LogError("Method " + type.Name + "." + name + " not found");
                }
                return null;
            }
            try
            {
                return m.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Fail(e.InnerException);
                return null;
            }
        }

        internal static IEnumerable<GameObject> Tree(GameObject g)
        {
            yield return g;
            foreach (Transform c in g.transform.children.ToArray())
            {
                foreach (GameObject d in Tree(c.gameObject))
                {
                    yield return d;
                }
            }
        }

        // Brings the messages of every script under g in line with its active/enabled state, parents first.
        internal static void Refresh(GameObject g)
        {
            if (resetting || g.destroyed)
            {
                return;
            }
            foreach (GameObject d in Tree(g).ToArray())
            {
                foreach (MonoBehaviour b in d.components.OfType<MonoBehaviour>().ToArray())
                {
                    Sync(b);
                }
            }
        }

        internal static void Sync(MonoBehaviour b)
        {
            if (resetting || b.destroyed)
            {
                return;
            }
            if (!b.awoken && b.gameObject.activeInHierarchy)
            {
                b.awoken = true;
                Call(b, "Awake", true);
            }
            bool want = !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
            if (want && !b.live)
            {
                b.live = true;
                Call(b, "OnEnable", true);
            }
            else if (!want && b.live)
            {
                b.live = false;
                Call(b, "OnDisable", true);
            }
            if (!b.gameObject.activeInHierarchy)
            {
                routines.ForEach(c => c.done |= c.owner == b);
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            // Destroying a Transform is silently ignored in this stub, unlike Unity, which logs an
            // error and leaves the Transform in place.
            if (o is Transform || !(o is Component || o is GameObject))
            {
                o.destroyed = !(o is Transform);
                return;
            }
            GameObject[] all = o is GameObject g ? Tree(g).ToArray() : new GameObject[0];
            MonoBehaviour[] scripts = o is MonoBehaviour one ? new[] { one } : all.SelectMany(x => x.components.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour b in scripts.Where(b => b.live))
            {
                b.live = false;
                Call(b, "OnDisable", true);
            }
            foreach (MonoBehaviour b in scripts.Where(b => b.awoken))
            {
                Call(b, "OnDestroy", true);
            }
            foreach (MonoBehaviour b in scripts)
            {
                behaviours.Remove(b);
            }
            if (o is Component c)
            {
                c.destroyed = true;
                c.owner.components.Remove(c);
                return;
            }
            foreach (GameObject x in all)
            {
                x.destroyed = true;
                x.components.ForEach(k => k.destroyed = true);
                AllObjects.Remove(x);
            }
            Transform t = ((GameObject)o).transform;
            t.parentTransform?.children.Remove(t);
        }

        internal static Coroutine StartRoutine(MonoBehaviour b, IEnumerator e, string method)
        {
            if (e == null)
            {
                return null;
            }
            if (b.gameObject != null && !b.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = b, method = method };
            c.stack.Push(e);
            routines.Add(c);
            Resume(c);
            return c;
        }

        internal static void StopRoutines(MonoBehaviour b, string method)
        {
            routines.ForEach(c => c.done |= c.owner == b && c.method == method);
        }

        static void Resume(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator e = c.stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception x)
                {
                    Fail(x);
                    c.done = true;
                    return;
                }
                if (c.done)
                {
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    c.done = c.stack.Count == 0;
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.wait = y;
                c.frame = frame;
                if (y is WaitForSeconds w)
                {
                    c.due = time + w.seconds;
                }
                else if (y is WaitForSecondsRealtime r)
                {
                    // The realtime wait counts the same simulated time as WaitForSeconds in this
                    // stub, unlike Unity, which counts unscaled real time.
                    c.due = time + r.seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    c.frame = endOfFrameDone == frame ? frame + 1 : frame;
                }
                return;
            }
        }

        static bool Ready(Coroutine c)
        {
            if (frame <= c.frame)
            {
                return false;
            }
            switch (c.wait)
            {
                case WaitForSeconds _:
                case WaitForSecondsRealtime _:
                    return time >= c.due - 1e-6;
                case Coroutine other:
                    return other.done;
                case WWW www:
                    return www.isDone;
                default:
                    return true;
            }
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (Coroutine c in routines.ToArray())
            {
                c.done |= c.owner.destroyed;
                if (!c.done && (c.wait is WaitForEndOfFrame) == endOfFrame && (endOfFrame ? c.frame <= frame : Ready(c)))
                {
                    Resume(c);
                }
            }
            routines.RemoveAll(c => c.done);
        }

        internal static void AddTimer(MonoBehaviour owner, string method, float delay, float rate)
        {
            timers.Add(new Timer { owner = owner, method = method, due = time + delay, rate = rate });
        }

        internal static void CancelTimers(MonoBehaviour owner, string method)
        {
            timers.ForEach(t => t.dead |= t.owner == owner && t.method == method);
        }

        static void RunTimers()
        {
            foreach (Timer t in timers.ToArray())
            {
                t.dead |= t.owner.destroyed;
                if (t.dead || time < t.due - 1e-6)
                {
                    continue;
                }
                if (t.rate < 0)
                {
                    t.dead = true;
                }
                else
                {
                    t.due += t.rate;
                }
                Call(t.owner, t.method, false);
            }
            timers.RemoveAll(t => t.dead);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }

        public static float time
        {
            get { return (float)EngineLoop.time; }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int frame;
        internal double due;
        internal bool done;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }
}
