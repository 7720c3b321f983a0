// Stand-in for the Unity engine's player loop and Time (not Unity's code); Engine is the host's entry, not Unity's: it runs one frame per Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;

        public static float deltaTime { get; internal set; }
        public static float time { get { return (float)now; } }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<(double at, object key, Action action)> timers = new List<(double, object, Action)>();
        static readonly List<Func<float, bool>> tickers = new List<Func<float, bool>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static double clock;
        static int frame;

        public static void Step(float dt)
        {
            frame++;
            clock += dt;
            // Unity caps deltaTime at Time.maximumDeltaTime, but this stub passes any dt through,
            // only scaled, so one long step gives one large delta.
            Time.deltaTime = dt * Time.timeScale;
            Time.now += Time.deltaTime;
            Behaviour[] list = behaviours.ToArray();
            foreach (Behaviour b in list)
            {
                if (!b.started && b is MonoBehaviour && Live(b))
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator e)
                    {
                        ((MonoBehaviour)b).StartCoroutine(e);
                    }
                }
            }
            // Only Start and Update are sent in a step; Unity also calls FixedUpdate and
            // LateUpdate each frame, and no loop here sends them.
            foreach (Behaviour b in list)
            {
                if (b.started && Live(b))
                {
                    Call(b, "Update");
                }
            }
            // Frame steps are floats: a wait within a microsecond of its time counts as over.
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.frame < frame && Time.now + 1e-6 >= c.resumeAt)
                {
                    Resume(c);
                }
            }
            coroutines.RemoveAll(c => c.done);
            timers.Sort((a, b) => a.at.CompareTo(b.at));
            foreach (var t in timers.ToArray())
            {
                if (t.at <= Time.now + 1e-6 && timers.Remove(t))
                {
                    t.action();
                }
            }
            tickers.RemoveAll(t => !t(Time.deltaTime));
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b is Animator a && Live(a))
                {
                    a.Advance(Time.deltaTime);
                }
            }
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            behaviours.RemoveAll(b => b.destroyed);
            ControlFreak2.CF2Input.EndFrame();
        }

        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray())
            {
                if (g.transform.parentTrans is null)
                {
                    DestroyNow(g);
                }
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            timers.Clear();
            tickers.Clear();
            Time.now = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1f;
            PathologicalGames.PoolManager.Pools.Clear();
            ControlFreak2.CF2Input.Clear();
            SceneManagement.SceneManager.requestedScene = null;
        }

        static bool Live(Behaviour b)
        {
            return !b.destroyed && b.go.inScene && b.isActiveAndEnabled;
        }

        internal static void After(float seconds, object key, Action action)
        {
            timers.Add((Time.now + seconds, key, action));
        }

        internal static void Cancel(object key)
        {
            timers.RemoveAll(t => t.key == key);
        }

        internal static void Every(Func<float, bool> ticker)
        {
            tickers.Add(ticker);
        }

        internal static void Resume(Coroutine c)
        {
            if (c.owner.destroyed || !c.routine.MoveNext())
            {
                c.done = true;
                return;
            }
            c.frame = frame;
            // Only WaitForSeconds delays a routine here; any other yielded value, such as a nested
            // coroutine or WaitForEndOfFrame, resumes it on the next step, whereas Unity waits for
            // the nested routine to finish or for the end of the current frame.
            c.resumeAt = c.routine.Current is WaitForSeconds w ? Time.now + w.seconds : 0;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                {
                    m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                        x => x.Name == name && x.GetParameters().Length <= 1);
                }
                methods[(type, name)] = m;
            }
            return m;
        }

        internal static object Call(Component c, string name)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            return m == null ? null : Call(c, m, null);
        }

        internal static object Call(Component c, MethodInfo m, object[] args)
        {
            return m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in g.components)
                {
                    Disable(c);
                    c.destroyed = true;
                }
                g.transform.parentTrans?.children.Remove(g.transform);
                g.transform.parentTrans = null;
                g.SetScene(false);
            }
            else
            {
                Disable((Component)o);
                ((Component)o).go.components.Remove((Component)o);
            }
            o.destroyed = true;
        }

        static void Disable(Component c)
        {
            if (c is Behaviour b && c.go.inScene && c.go.activeInHierarchy)
            {
                b.Disabled();
            }
        }
    }
}
