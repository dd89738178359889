// Stands in for the Unity engine: the frame loop that a host drives, with time, input, coroutines,
// messages, destroys and scene loads. There is no renderer.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine. Frame runs one frame: time, Start, trigger messages, Update,
    /// coroutines, the impulses added, then destroys and scene loads.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object target, double due)> doomed = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        static bool inFrame;
        internal static double now;
        static int frame;

        /// <summary>
        /// Every live object, children included, so a host can see what the game spawned.
        /// </summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        public static void Frame(float seconds)
        {
            inFrame = true;
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            now += Time.deltaTime;
            Input.BeginFrame();
            Each(true);
            Physics.SendTriggers();
            Each(false);
            RunCoroutines();
            // Physics runs once a frame here, after Update and the coroutines, whereas Unity steps
            // its physics on the fixed timestep before Update.
            Physics.Step();
            inFrame = false;
            foreach (var d in doomed.ToArray())
                if (now >= d.due - 1e-6)
                {
                    doomed.Remove(d);
                    Kill(d.target);
                }
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                Load(scene);
            }
        }

        /// <summary>
        /// Sends OnApplicationQuit, as quitting the game does.
        /// </summary>
        public static void Quit()
        {
            foreach (var go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (var c in go.components.ToArray()) Send(c, "OnApplicationQuit");
        }

        /// <summary>
        /// Empties the world and puts time, input, the cursor and the scenes back as at launch.
        /// </summary>
        public static void Clear()
        {
            foreach (var go in objects.ToArray()) Kill(go);
            coroutines.Clear();
            doomed.Clear();
            pendingScene = null;
            now = 0;
            frame = 0;
            Time.deltaTime = 0f;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Input.Clear();
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Physics.Clear();
            SceneManager.Clear();
        }

        // Start before a component's first Update, then Update on the ones already started.
        static void Each(bool start)
        {
            foreach (var go in objects.ToArray())
                foreach (var c in go.components.ToArray())
                    if (c is Behaviour b && !b.destroyed && b.awoken && b.isActiveAndEnabled && b.started != start)
                    {
                        b.started = true;
                        Send(b, start ? "Start" : "Update");
                    }
        }

        /// <summary>
        /// Calls a message method by name, private or not, as Unity does; an exception is logged and
        /// the frame goes on.
        /// </summary>
        internal static void Send(Component c, string message, Collider other = null)
        {
            if (c.destroyed) return;
            if (!methods.TryGetValue((c.GetType(), message), out var method))
            {
                var types = message.StartsWith("OnTrigger") ? new[] { typeof(Collider) } : Type.EmptyTypes;
                for (var t = c.GetType(); method == null && t != null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, types, null);
                methods[(c.GetType(), message)] = method;
            }
            try
            {
                method?.Invoke(c, other is null ? null : new object[] { other });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine($"{c.name}.{message}: {e.InnerException}");
            }
        }

        internal static void Awake(Component c)
        {
            c.awoken = true;
            Send(c, "Awake");
        }

        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
                if (!c.awoken) Awake(c);
            foreach (var child in go.transform.children.ToArray()) Wake(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, System.Collections.IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        // Runs a coroutine to its next yield and notes what it waits for.
        static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"{c.owner.name} coroutine: {e}");
                c.done = true;
                return;
            }
            c.waiting = c.routine.Current;
            c.until = now + (c.waiting is WaitForSeconds wait ? wait.seconds : 0);
            c.yieldFrame = frame;
        }

        // A wait resumes once its game time has passed, a nested coroutine once it ends, anything
        // else on the next frame.
        static void RunCoroutines()
        {
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.yieldFrame < frame && now >= c.until - 1e-6 && !(c.waiting is Coroutine inner && !inner.done))
                    Step(c);
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopInactiveCoroutines()
        {
            foreach (var c in coroutines)
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!(obj is null)) doomed.Add((obj, now + t));
        }

        static void Kill(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) Kill(child.gameObject);
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
                // Components are only flagged and get no OnDisable or OnDestroy, while Unity sends
                // OnDestroy to each component it destroys.
                foreach (var c in go.components) c.destroyed = true;
            }
            else if (obj is Component component)
            {
                // Nothing here stops a Transform from being removed; Unity refuses to destroy a
                // Transform and logs an error.
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
            StopInactiveCoroutines();
        }

        /// <summary>
        /// A load asked for during a frame happens at the frame's end; outside a frame, at once.
        /// </summary>
        internal static void LoadScene(string scene)
        {
            if (inFrame) pendingScene = scene;
            else Load(scene);
        }

        static void Load(string scene)
        {
            foreach (var go in objects.ToArray())
                if (go.transform.parent is null && !go.kept) Kill(go);
            SceneManager.Loaded(scene);
        }

        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = Copy(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);

            Transform t = copy.transform;
            if (position.HasValue)
            {
                t.parent = parent;
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if (parent != null)
            {
                t.Attach(parent);
            }
            else
            {
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }
            Wake(copy);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var c in source.components)
                if (!(c is Transform))
                {
                    var k = (Component)Activator.CreateInstance(c.GetType());
                    k.gameObject = copy;
                    copy.components.Add(k);
                    map[c] = k;
                }
            foreach (var child in source.transform.children) Copy(child.gameObject, map).transform.Attach(copy.transform);
            return copy;
        }

        // Copies the serialized fields (and the engine's own), pointing references into the copied
        // hierarchy at their copies.
        static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            for (var t = source.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Engine).Assembly))
                    {
                        object value = f.GetValue(source);
                        // Values are copied as they stand, so a clone shares each list and
                        // [Serializable] class instance with its original, where Unity gives the
                        // clone its own copies; only Object references into the copied hierarchy
                        // are swapped for their copies.
                        f.SetValue(copy, value is Object o && map.TryGetValue(o, out var mapped) ? mapped : value);
                    }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time => (float)Engine.now;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public enum KeyCode { None, Space, Escape, Alpha1, Alpha2, Alpha3, Alpha4, E, F, I, R, LeftShift, Mouse0, Mouse1 }

    /// <summary>
    /// Between frames the host holds and releases keys and sets axes.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), was = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void Hold(KeyCode key) => held.Add(key);
        public static void Release(KeyCode key) => held.Remove(key);
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        /// <summary>
        /// A name never set gives 0, where Unity throws for an axis that is not set up, and the
        /// value is exactly what the host set, with none of the easing Unity applies to key-driven
        /// axes.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;

        internal static void BeginFrame()
        {
            down.Clear();
            up.Clear();
            foreach (var k in held) if (!was.Contains(k)) down.Add(k);
            foreach (var k in was) if (!held.Contains(k)) up.Add(k);
            was.Clear();
            was.UnionWith(held);
        }

        internal static void Clear()
        {
            held.Clear();
            was.Clear();
            down.Clear();
            up.Clear();
            axes.Clear();
        }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        // There is no renderer, so nothing is drawn.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}
