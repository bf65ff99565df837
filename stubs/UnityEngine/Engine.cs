// Stand-in for the Unity engine, written from its callers in src/, not from Unity's source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    /// <summary>
    /// The scene and the frame loop; the program that hosts the game drives it: Reset, Load, then Frame
    /// once per frame. Messages (Awake, OnEnable, Start, Update, OnGUI, OnDisable, OnDestroy) are
    /// found by name, public or private, on MonoBehaviours.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();
        static bool loading, framing;
        static double time;

        /// <summary>Set by Application.Quit.</summary>
        public static bool quit;

        /// <summary>The scene's GameObjects in creation order (assets registered with Resources are not in it).</summary>
        public static IReadOnlyList<GameObject> objects => scene;

        /// <summary>A new empty scene: objects dropped without messages, time, input, Resources and PlayerPrefs cache reset.</summary>
        public static void Reset()
        {
            foreach (GameObject g in scene)
            {
                g.destroyed = true;
                g.inScene = false;
                foreach (Component c in g.components) c.destroyed = true;
            }
            scene.Clear();
            components.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            loading = false;
            framing = false;
            quit = false;
            time = 0;
            Time.time = 0;
            Time.frameCount = 0;
            InputState.Reset();
            EventSystem.current = new EventSystem();
            Resources.registry.Clear();
            GUI.color = Color.white;
            PlayerPrefs.Forget();
        }

        /// <summary>Runs build as scene loading: Awake and OnEnable wait until it returns, then run in creation order.</summary>
        public static void Load(Action build)
        {
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (Component c in components.ToArray())
                if (c.gameObject.inScene) UpdateState(c);
        }

        /// <summary>One frame: time, input, Start, Update, coroutines, OnGUI, then the frame's destructions.</summary>
        public static void Frame()
        {
            framing = true;
            Time.frameCount++;
            time += 1.0 / 60.0;
            Time.time = (float)time;
            InputState.Update();

            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && c.m_On && !c.started && !c.destroyed) { c.started = true; Send(c, "Start"); }

            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && c.m_On && c.started && !c.destroyed) Send(c, "Update");

            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.Stop();
                else if (co.Ready) co.Step();
            }
            coroutines.RemoveAll(co => co.done);

            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && c.m_On && !c.destroyed) Send(c, "OnGUI");

            DestroyPending();
            framing = false;
            if (quit) End();
        }

        /// <summary>Quits at the end of the frame that asks it, or at once between frames.</summary>
        internal static void Quit()
        {
            if (quit) return;
            quit = true;
            if (!framing) End();
        }

        /// <summary>The game ends as Unity ends it: every object of the scene is disabled and destroyed (OnDisable, OnDestroy), then PlayerPrefs are written.</summary>
        static void End()
        {
            pendingDestroy.AddRange(scene);
            DestroyPending();
            PlayerPrefs.Save();
        }

        internal static void AddToScene(GameObject g)
        {
            scene.Add(g);
            g.inScene = true;
        }

        /// <summary>A registered asset leaves the scene: it is never found, updated or enumerated.</summary>
        internal static void RemoveFromScene(GameObject g)
        {
            g.transform.m_Parent?.children.Remove(g.transform);
            g.transform.m_Parent = null;
            var stack = new Stack<GameObject>();
            stack.Push(g);
            while (stack.Count > 0)
            {
                GameObject o = stack.Pop();
                o.inScene = false;
                scene.Remove(o);
                foreach (Component c in o.components)
                {
                    c.m_On = false;
                    if (c is MonoBehaviour mb) StopCoroutines(mb);
                }
                foreach (Transform t in o.transform.children) stack.Push(t.gameObject);
            }
        }

        internal static Component Attach(GameObject g, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, nonPublic: true);
            c.gameObject = g;
            g.components.Add(c);
            components.Add(c);
            return c;
        }

        /// <summary>Sends Awake, OnEnable or OnDisable as the component's object and enabled state require.</summary>
        internal static void UpdateState(Component c)
        {
            if (loading || c.destroyed) return;
            GameObject g = c.gameObject;
            if (g.activeInHierarchy && !c.awoken) { c.awoken = true; Send(c, "Awake"); }
            bool on = !c.destroyed && g.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
            if (on && !c.m_On) { c.m_On = true; Send(c, "OnEnable"); }
            else if (!on && c.m_On)
            {
                c.m_On = false;
                Send(c, "OnDisable");
                if (c is MonoBehaviour mb && !g.activeInHierarchy) StopCoroutines(mb);
            }
        }

        /// <summary>Updates the states of every component under g (g first, then its children in order).</summary>
        internal static void Refresh(GameObject g)
        {
            if (loading || g is null) return;
            foreach (Component c in g.components.ToArray()) UpdateState(c);
            foreach (Transform t in g.transform.children.ToArray()) Refresh(t.gameObject);
        }

        internal static void Send(Component c, string message)
        {
            if (!(c is MonoBehaviour mb) || c.destroyed) return;
            Type type = c.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, Type.EmptyTypes, null);
                messages[(type, message)] = m;
            }
            if (m == null) return;
            try
            {
                object result = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (Exception e) { LogException(e); }
        }

        /// <summary>Logs the exception's message and its stack, without the frames of the reflection call.</summary>
        internal static void LogException(Exception e)
        {
            var lines = new List<string>();
            foreach (string line in (e.StackTrace ?? "").Split('\n'))
                if (!line.Contains("System.Reflection.") && !line.Contains("InvokeStub_") && !line.Contains("UnityEngine.Engine.Send("))
                    lines.Add(line.TrimEnd('\r'));
            Debug.LogError($"{e.GetType().Name}: {e.Message}\n{string.Join("\n", lines)}");
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (ReferenceEquals(co.owner, mb)) co.Stop();
        }

        static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                var gos = new List<GameObject>();
                var comps = new List<Component>();
                foreach (Object o in batch)
                {
                    if (o.destroyed) continue;
                    if (o is GameObject g) Collect(g, gos, comps);
                    else if (o is Component c && !(c is Transform) && !comps.Contains(c)) comps.Add(c);
                }
                foreach (Component c in comps)
                    if (c.m_On) { c.m_On = false; Send(c, "OnDisable"); }
                foreach (Component c in comps)
                    if (c.awoken) Send(c, "OnDestroy");
                foreach (Component c in comps)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour mb) StopCoroutines(mb);
                    if (!(c is Transform)) c.gameObject.components.Remove(c);
                }
                foreach (GameObject g in gos)
                {
                    g.destroyed = true;
                    g.inScene = false;
                    g.transform.m_Parent?.children.Remove(g.transform);
                }
                scene.RemoveAll(g => g.destroyed);
                components.RemoveAll(c => c.destroyed);
            }
        }

        static void Collect(GameObject g, List<GameObject> gos, List<Component> comps)
        {
            if (g.destroyed || gos.Contains(g)) return;
            gos.Add(g);
            comps.AddRange(g.components);
            foreach (Transform t in g.transform.children) Collect(t.gameObject, gos, comps);
        }

        /// <summary>
        /// Copies original with its child tree into the scene, then runs setup on the copy's root
        /// transform, then Awake and OnEnable. Returns the map from each original object (GameObjects
        /// and components) to its copy.
        /// </summary>
        internal static Dictionary<object, object> Clone(GameObject original, Action<Transform> setup)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            var created = new List<GameObject>();
            GameObject root = Build(original, null, map, pairs, created);
            root.name = original.name + "(Clone)";
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            foreach (GameObject g in created) AddToScene(g);
            setup?.Invoke(root.transform);
            Refresh(root);
            return map;
        }

        static GameObject Build(GameObject o, Transform parent, Dictionary<object, object> map,
            List<(Component, Component)> pairs, List<GameObject> created)
        {
            var g = new GameObject(o.name, o.transform is RectTransform, false) { layer = o.layer, tag = o.tag };
            g.m_Active = o.activeSelf;
            created.Add(g);
            map[o] = g;
            map[o.transform] = g.transform;
            pairs.Add((o.transform, g.transform));
            if (parent != null) g.transform.SetParent(parent, false);
            foreach (Component c in o.components)
            {
                if (c is Transform) continue;
                Component copy = Attach(g, c.GetType());
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform t in o.transform.children) Build(t.gameObject, g.transform, map, pairs, created);
            return g;
        }

        /// <summary>
        /// Unity-like serialization: public fields and [SerializeField] fields (all fields of the
        /// stand-in's own types) that are not [NonSerialized] or readonly. References into the copied
        /// tree are remapped; arrays and lists are copied; other references are shared.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            Type type = from.GetType();
            if (!serialized.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
                {
                    bool engine = t.Assembly == typeof(Engine).Assembly;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField))))
                            list.Add(f);
                }
                serialized[type] = fields = list.ToArray();
            }
            foreach (FieldInfo f in fields) f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (v is Array a && a.Rank == 1)
            {
                var copy = (Array)a.Clone();
                if (!a.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in l) copy.Add(Remap(e, map));
                return copy;
            }
            return v;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime => 1f / 60f;
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer }

    public static partial class Application
    {
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-persistent-data");
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Sets Engine.quit, then tears the scene down and writes PlayerPrefs, as Unity does on quitting.</summary>
        public static void Quit() => Engine.Quit();

        public static void OpenURL(string url) => Console.WriteLine($"OpenURL: {url}");
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + (message?.ToString() ?? "Null"));
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + (message?.ToString() ?? "Null"));
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;

        /// <summary>Draws nothing: there is no screen.</summary>
        public static void DrawTexture(Rect position, Texture image) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        /// <summary>min inclusive, max exclusive; min when the range is empty.</summary>
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive > minInclusive ? rng.Next(minInclusive, maxExclusive) : minInclusive;

        /// <summary>Both ends inclusive.</summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        /// <summary>0 to 1, both inclusive.</summary>
        public static float value => (float)(rng.Next() / (double)(int.MaxValue - 1));
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; }
    }

    /// <summary>A running routine. It resumes after Update when what it yielded is met.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        object wait;
        float resumeAt;
        int stepFrame;
        bool running;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal bool Ready => stepFrame < Time.frameCount && (wait switch
        {
            WaitForSeconds _ => Time.time >= resumeAt - 1e-5f,
            AsyncOperation op => op.isDone,
            Coroutine co => co.done,
            _ => true,
        });

        internal void Step()
        {
            running = true;
            bool more = false;
            try
            {
                more = routine.MoveNext();
                if (more && !done)
                {
                    wait = routine.Current;
                    stepFrame = Time.frameCount;
                    if (wait is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                    else if (wait is IEnumerator nested) wait = owner.StartCoroutine(nested);
                }
            }
            catch (Exception e) { Engine.LogException(e); }
            finally { running = false; }
            if (!more || done)
            {
                bool finished = !done;
                done = true;
                Dispose();
                // Routines waiting on this one go on in the same frame.
                if (finished)
                    foreach (Coroutine co in Engine.coroutines.ToArray())
                        if (!co.done && ReferenceEquals(co.wait, this)) co.Step();
            }
        }

        /// <summary>Stops the routine; one stopped while it runs is disposed when its step ends.</summary>
        internal void Stop()
        {
            if (done) return;
            done = true;
            if (!running) Dispose();
        }

        void Dispose()
        {
            try { (routine as IDisposable)?.Dispose(); }
            catch (Exception e) { Engine.LogException(e); }
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

        public static Object Load(string path) => registry.TryGetValue(path, out Object o) ? o : null;
        public static T Load<T>(string path) where T : Object => Load(path) as T;

        /// <summary>
        /// Makes asset loadable at path. A GameObject registered leaves the scene and becomes an asset:
        /// never found, updated or enumerated; Instantiate copies it into the scene.
        /// </summary>
        public static void Register(string path, Object asset)
        {
            registry[path] = asset;
            if (asset is GameObject g) Engine.RemoveFromScene(g);
        }
    }
}
