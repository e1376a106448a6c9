// Stand-in for Unity's player loop: the frame, the scripts' life cycle and coroutines (with
// YieldInstruction, WaitForSeconds, WaitForEndOfFrame, AsyncOperation, CustomYieldInstruction and
// Coroutine). The host and the tests drive it; nothing else drives time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // this is an operation that a coroutine waits on until isDone.
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; protected set; }
    }

    // this keeps a coroutine waiting while keepWaiting is true (it runs as a nested routine).
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        // this is what the routine waits on, the frame it began waiting and the time waited since.
        internal object wait;
        internal int since;
        internal float waited;
        internal bool done;
    }

    public static class StubEngine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> toStart = new List<Behaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int frame;

        // this is raised once per frame after Update and the coroutines (the tweens use it).
        public static event Action FrameTick;

        // this builds the scene of an index; SceneManager.LoadScene calls it.
        public static Action<int> SceneBuilder;

        // this runs one frame.
        public static void RunFrame(float deltaTime)
        {
            frame++;
            Time.deltaTime = Time.unscaledDeltaTime = deltaTime;
            Time.time += deltaTime;
            Behaviour[] starting = toStart.ToArray();
            toStart.Clear();
            foreach (Behaviour b in starting)
            {
                if (b.live && !b.started)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator routine)
                    {
                        StartCoroutine((MonoBehaviour)b, routine);
                    }
                }
            }
            CallAll("FixedUpdate");
            CallAll("Update");
            RunRoutines(false);
            FrameTick?.Invoke();
            CallAll("LateUpdate");
            RunRoutines(true);
            foreach (Object o in toDestroy.ToArray())
            {
                DestroyNow(o);
            }
            toDestroy.Clear();
            Input.EndFrame();
        }

        // this destroys every object and drops every routine; Time starts again at 0.
        public static void ClearWorld()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            toStart.Clear();
            routines.Clear();
            toDestroy.Clear();
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = 0;
            frame = 0;
            Resources.ClearCache();
            PlayerPrefs.ClearCache();
        }

        // this destroys the scene's objects but those kept with DontDestroyOnLoad, then builds the scene.
        internal static void LoadScene(int index)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.keepOnLoad)
                {
                    DestroyNow(go);
                }
            }
            SceneBuilder?.Invoke(index);
        }

        internal static void QueueDestroy(Object o)
        {
            if (!ReferenceEquals(o, null) && !toDestroy.Contains(o))
            {
                toDestroy.Add(o);
            }
        }

        // this runs OnDisable and OnDestroy, then takes the object (and its children) out of the world.
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            if (o is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                go.transform.parent?.children.Remove(go.transform);
                DestroyTree(go);
            }
            else if (o is Behaviour b)
            {
                Disable(b);
                if (b.awoken)
                {
                    Call(b, "OnDestroy");
                }
                b.gameObject.components.Remove(b);
                b.destroyed = true;
            }
            else if (!(o is Transform))
            {
                o.destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().Where(b => b.awoken).ToArray())
            {
                Call(b, "OnDestroy");
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            objects.Remove(go);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            go.destroyed = true;
        }

        // this reacts to a change of activeSelf or parent: was tells whether it was active in the hierarchy.
        internal static void HierarchyChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (now && !was)
            {
                Activate(go);
            }
            else if (was && !now)
            {
                Deactivate(go);
            }
        }

        static void Activate(GameObject go)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray())
            {
                if (go.activeInHierarchy && !b.destroyed)
                {
                    Enable(b);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray())
            {
                Disable(b);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        // this runs Awake the first time, then OnEnable if the behaviour is enabled.
        internal static void Enable(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.live && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.live = true;
                Call(b, "OnEnable");
                if (!b.started)
                {
                    toStart.Add(b);
                }
            }
        }

        internal static void Disable(Behaviour b)
        {
            if (b.live)
            {
                b.live = false;
                Call(b, "OnDisable");
            }
        }

        static void CallAll(string method)
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Behaviour b && b.live && b.started)
                    {
                        Call(b, method);
                    }
                }
            }
        }

        // this calls a life-cycle method found by name on the class or its bases (private too);
        // an exception is logged and the frame goes on, as in Unity.
        internal static object Call(object target, string method)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(type, method)] = m;
            }
            try
            {
                return m?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            routines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c != null)
            {
                c.done = true;
                routines.Remove(c);
            }
        }

        // this resumes the routines whose wait is over: the end-of-frame ones, or all others.
        static void RunRoutines(bool endOfFrame)
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    StopCoroutine(c);
                    continue;
                }
                if ((c.wait is WaitForEndOfFrame) != endOfFrame || (!endOfFrame && c.since == frame))
                {
                    continue;
                }
                bool ready = c.wait switch
                {
                    WaitForSeconds w => (c.waited += Time.deltaTime) >= w.seconds,
                    Coroutine other => other.done,
                    AsyncOperation op => op.isDone,
                    _ => true,
                };
                if (ready)
                {
                    Step(c);
                }
            }
        }

        // this advances the routine to its next wait; nested routines run on top of it.
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    StopCoroutine(c);
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        StopCoroutine(c);
                    }
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.wait = top.Current;
                c.since = frame;
                c.waited = 0;
                return;
            }
        }
    }
}
