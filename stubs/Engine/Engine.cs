// Stand-in for the Unity engine's player loop: the frame driver (Start, FixedUpdate, Update,
// coroutines, audio, level loads), message delivery by method name and coroutine scheduling.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner_;
        internal readonly Stack<IEnumerator> stack_ = new Stack<IEnumerator>();
        internal object waitingOn_;
        internal double resumeAt_;
        internal int startFrame_;
        internal bool done_;
        internal string methodName_;
    }

    /// <summary>
    /// Counted in unscaled frame time, as there is no Time.timeScale here; Unity scales this wait
    /// by the time scale.
    /// </summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds_;
        public WaitForSeconds(float seconds) { seconds_ = seconds; }
    }

    /// <summary>The frame driver the host calls; it owns the scene's objects and coroutines.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects_ = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours_ = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines_ = new List<Coroutine>();
        static readonly List<(double at, Object target)> destroyLater_ = new List<(double, Object)>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods_ = new Dictionary<(Type, string), MethodInfo[]>();
        static readonly Dictionary<string, Type> types_ = new Dictionary<string, Type>();
        static (int index, string name)? pendingLevel_;

        public static int frameCount { get; private set; }

        /// <summary>Set by Application.Quit; the host stops when it sees it.</summary>
        public static bool quitRequested { get; internal set; }

        /// <summary>Builds the scene of a level; registered by the host.</summary>
        public static Action<int, string> levelLoader;

        /// <summary>Level names by index, registered by the host.</summary>
        public static string[] levelNames = new string[0];

        public static IEnumerable<GameObject> allObjects { get { return objects_.ToList(); } }

        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Frame(float dt)
        {
            frameCount++;
            Time.deltaTime = dt;
            Time.advance(dt);
            foreach (MonoBehaviour b in behaviours_.ToList())
                if (!b.started_ && isLive(b))
                {
                    b.started_ = true;
                    call(b, "Start");
                }
            // Unity calls FixedUpdate on a fixed timestep, zero or more times per frame; here
            // every started, live behaviour gets it exactly once per frame, after any Start and
            // before Update.
            foreach (MonoBehaviour b in behaviours_.ToList())
                if (b.started_ && isLive(b)) call(b, "FixedUpdate");
            foreach (MonoBehaviour b in behaviours_.ToList())
                if (b.started_ && isLive(b)) call(b, "Update");
            foreach (Coroutine c in coroutines_.ToList())
                if (!c.done_ && c.startFrame_ < frameCount && isReady(c)) step(c);
            coroutines_.RemoveAll(c => c.done_);
            foreach (var due in destroyLater_.Where(d => Time.now_ >= d.at - 1e-6).ToList())
            {
                destroyLater_.Remove(due);
                Object.Destroy(due.target);
            }
            AudioSource.advance(dt);
            Input.endFrame();
            if (pendingLevel_ != null) loadPendingLevel();
        }

        /// <summary>Destroys the scene and resets the engine's per-run state (not PlayerPrefs).</summary>
        public static void Clear()
        {
            foreach (GameObject go in objects_.ToList()) Object.Destroy(go);
            objects_.Clear();
            behaviours_.Clear();
            coroutines_.Clear();
            destroyLater_.Clear();
            pendingLevel_ = null;
            quitRequested = false;
            frameCount = 0;
            Time.reset();
            AudioSource.reset();
        }

        internal static void requestLevel(int index, string name) { pendingLevel_ = (index, name); }

        static void loadPendingLevel()
        {
            var (index, name) = pendingLevel_.Value;
            pendingLevel_ = null;
            if (name == null) name = index >= 0 && index < levelNames.Length ? levelNames[index] : string.Empty;
            if (index < 0) index = Array.IndexOf(levelNames, name);
            // Every object is destroyed and every coroutine ends, so unlike Unity, where
            // DontDestroyOnLoad keeps an object across loads, nothing here survives a level
            // change.
            foreach (GameObject go in objects_.ToList()) Object.Destroy(go);
            behaviours_.RemoveAll(b => b.destroyed_);
            coroutines_.Clear();
            Application.loadedLevel = index;
            Application.loadedLevelName = name;
            Debug.Log("LoadLevel " + index + " " + name);
            if (levelLoader != null) levelLoader(index, name);
        }

        static bool isLive(MonoBehaviour b) { return !b.destroyed_ && b.enabled && b.gameObject.activeInHierarchy; }

        internal static Type typeByName(string name)
        {
            if (!types_.TryGetValue(name, out Type t))
            {
                t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name)).FirstOrDefault(x => x != null);
                if (t == null) throw new ArgumentException("no component type named " + name);
                types_[name] = t;
            }
            return t;
        }

        internal static void awake(Component c)
        {
            if (c is MonoBehaviour b && !b.awoken_)
            {
                b.awoken_ = true;
                call(b, "Awake");
            }
        }

        internal static void awakeTree(GameObject root)
        {
            foreach (GameObject go in root.transform.selfAndDescendants().ToList())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components_.ToList()) awake(c);
        }

        static MethodInfo[] methodsNamed(Type type, string name)
        {
            if (!methods_.TryGetValue((type, name), out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !list.Any(o => o.GetBaseDefinition() == m)));
                methods_[(type, name)] = found = list.ToArray();
            }
            return found;
        }

        /// <summary>
        /// Only Awake, Start, FixedUpdate and Update reach scripts through this; unlike Unity, the
        /// engine here never calls LateUpdate, OnEnable, OnDisable, OnDestroy or OnGUI.
        /// </summary>
        static void call(MonoBehaviour b, string name)
        {
            foreach (MethodInfo m in methodsNamed(b.GetType(), name))
                if (m.GetParameters().Length == 0) { invoke(b, m, null); return; }
        }

        /// <summary>Calls the method on every MonoBehaviour of the object; true when one had it.</summary>
        internal static bool deliver(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (Component c in go.components_.ToList())
            {
                if (!(c is MonoBehaviour b) || b.destroyed_) continue;
                MethodInfo[] candidates = methodsNamed(b.GetType(), name);
                if (candidates.Length == 0) continue;
                received = true;
                MethodInfo m = candidates.FirstOrDefault(x => x.GetParameters().Length == 1 && accepts(x.GetParameters()[0].ParameterType, value))
                    ?? candidates.FirstOrDefault(x => x.GetParameters().Length == 0);
                if (m == null)
                {
                    Debug.LogError("SendMessage " + name + ": " + b.GetType().Name + " has no overload taking " + (value == null ? "null" : value.GetType().Name));
                    continue;
                }
                invoke(b, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            return received;
        }

        static bool accepts(Type parameter, object value)
        {
            return value == null ? !parameter.IsValueType : parameter.IsInstanceOfType(value);
        }

        static void invoke(MonoBehaviour b, MethodInfo m, object[] args)
        {
            object result;
            try
            {
                result = m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return;
            }
            if (result is IEnumerator routine) startCoroutine(b, routine);
        }

        internal static void destroyLater(Object o, float t) { destroyLater_.Add((Time.now_ + t, o)); }

        internal static Coroutine startCoroutine(MonoBehaviour owner, string methodName)
        {
            MethodInfo m = methodsNamed(owner.GetType(), methodName).First(x => x.GetParameters().Length == 0);
            Coroutine c = startCoroutine(owner, (IEnumerator)m.Invoke(owner, null));
            c.methodName_ = methodName;
            return c;
        }

        internal static void stopCoroutine(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in coroutines_)
                if (c.owner_ == owner && c.methodName_ == methodName) c.done_ = true;
        }

        /// <summary>
        /// Unlike Unity, which logs an error and starts nothing on an inactive object, this runs
        /// the routine to its first yield anyway; isReady then ends it at the next frame's check.
        /// </summary>
        internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner_ = owner, startFrame_ = frameCount };
            c.stack_.Push(routine);
            coroutines_.Add(c);
            step(c);
            return c;
        }

        static bool isReady(Coroutine c)
        {
            if (c.owner_.destroyed_ || !c.owner_.gameObject.activeInHierarchy)
            {
                c.done_ = true;
                return false;
            }
            if (c.waitingOn_ is WWW www) return www.isDone;
            if (c.waitingOn_ is Coroutine inner) return inner.done_;
            if (c.waitingOn_ is WaitForSeconds) return Time.now_ >= c.resumeAt_ - 1e-6;
            return true;
        }

        /// <summary>Runs the coroutine to its next yield; a yielded IEnumerator runs nested.</summary>
        static void step(Coroutine c)
        {
            while (c.stack_.Count > 0)
            {
                IEnumerator top = c.stack_.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    break;
                }
                if (!more)
                {
                    c.stack_.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    c.stack_.Push(nested);
                    continue;
                }
                c.waitingOn_ = current;
                if (current is WaitForSeconds wait) c.resumeAt_ = Time.now_ + wait.seconds_;
                return;
            }
            c.done_ = true;
        }
    }
}
