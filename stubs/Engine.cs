// Stand-in for the Unity player: it holds the loaded objects, wakes them, runs the frames in
// Unity's order (FixedUpdate, Update, coroutines, LateUpdate, end of frame), loads the scenes the
// host registers and copies objects for Instantiate. Only what the host and the game's scripts need.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly List<(int index, bool additive, SceneManagement.AsyncOperation op)> pendingLoads = new List<(int, bool, SceneManagement.AsyncOperation)>();
        static readonly Dictionary<(Type, string), MethodInfo> callbacks = new Dictionary<(Type, string), MethodInfo>();
        internal static bool building;
        static bool endOfFrame;
        static float fixedTime;
        static int frame, fixedStep;
        public static bool quitRequested { get; internal set; }

        /// <summary>The host registers what each build index holds.</summary>
        public static void RegisterScene(int buildIndex, Action build) => scenes[buildIndex] = build;

        /// <summary>Destroys everything and starts the clock again.</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToArray()) Destroy(g);
            objects.Clear(); coroutines.Clear(); pendingLoads.Clear();
            frame = 0; fixedStep = 0; fixedTime = 0; quitRequested = false;
            Time.time = 0;
            Input.Clear();
        }

        /// <summary>Builds a scene now: every object gets its fields, then the active ones wake.</summary>
        public static void LoadScene(int buildIndex, bool additive = false)
        {
            if (!additive)
                foreach (var g in objects.Where(g => g.transform.parent == null && !g.keptOnLoad).ToArray()) Destroy(g);
            int first = objects.Count;
            building = true;
            try { scenes[buildIndex](); }
            finally { building = false; }
            foreach (var g in objects.Skip(first).Where(g => g.transform.parent == null).ToArray())
                if (g.activeInHierarchy) Wake(g);
        }

        /// <summary>
        /// Unlike Unity, where an asynchronous load progresses over several frames, a queued load
        /// here is built whole at the start of the next Step, and its operation is marked done
        /// then.
        /// </summary>
        internal static SceneManagement.AsyncOperation QueueLoad(int buildIndex, bool additive)
        {
            var op = new SceneManagement.AsyncOperation();
            pendingLoads.Add((buildIndex, additive, op));
            return op;
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed).ToArray();

        /// <summary>Unity leaves the order of scripts open; here later objects go first.</summary>
        static IEnumerable<MonoBehaviour> Behaviours() => Live().Reverse().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();

        static bool Ready(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.enableCalled && mb.gameObject.activeInHierarchy && mb.enabledFrame < frame;

        /// <summary>One frame of Time.deltaTime simulated seconds.</summary>
        public static void Step()
        {
            frame++;
            Time.time += Time.deltaTime;
            Input.NextFrame();
            foreach (var load in pendingLoads.ToArray())
            {
                pendingLoads.Remove(load);
                LoadScene(load.index, load.additive);
                load.op.isDone = true;
            }

            fixedTime += Time.deltaTime;
            while (fixedTime >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedTime -= Time.fixedDeltaTime;
                fixedStep++;
                foreach (var mb in Behaviours()) if (Ready(mb) && mb.started) Call(mb, "FixedUpdate");
                Resume(c => c.waiting is WaitForFixedUpdate && c.readyFixedStep <= fixedStep);
            }

            // Start runs only after this frame's FixedUpdate steps, and those steps require
            // started, so a script's first frame has no FixedUpdate; in Unity, Start comes before
            // the first FixedUpdate.
            foreach (var mb in Behaviours())
                if (Ready(mb) && !mb.started) { mb.started = true; Call(mb, "Start"); }
            foreach (var mb in Behaviours()) if (Ready(mb) && mb.started) Call(mb, "Update");
            foreach (var agent in Object.FindObjectsOfType<AI.NavMeshAgent>()) agent.Walk(Time.deltaTime);
            Resume(c => c.waiting is WaitForSeconds ? Time.time >= c.resumeAt - 1e-5f && c.readyFrame <= frame
                : c.waiting is Coroutine sub ? sub.done
                : !(c.waiting is WaitForFixedUpdate || c.waiting is WaitForEndOfFrame) && c.readyFrame <= frame);
            foreach (var mb in Behaviours()) if (Ready(mb) && mb.started) Call(mb, "LateUpdate");
            endOfFrame = true;
            Resume(c => c.waiting is WaitForEndOfFrame && c.readyFrame <= frame);
            endOfFrame = false;
        }

        static void Resume(Func<Coroutine, bool> due)
        {
            foreach (var c in coroutines.ToArray())
                if (!c.done && due(c)) Advance(c);
        }

        internal static void Advance(Coroutine c)
        {
            while (true)
            {
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { Report(e); more = false; }
                if (c.done) return;
                if (!more) { End(c, true); return; }
                object current = c.routine.Current;
                if (current is IEnumerator nested) current = c.owner.StartCoroutine(nested);
                if (current is Coroutine sub && sub.done) continue;
                c.waiting = current;
                c.readyFrame = current is WaitForEndOfFrame && !endOfFrame ? frame : frame + 1;
                c.readyFixedStep = fixedStep + 1;
                if (current is WaitForSeconds wait) c.resumeAt = Time.time + wait.seconds;
                return;
            }
        }

        /// <summary>A coroutine that finishes resumes the ones waiting on it at once.</summary>
        internal static void End(Coroutine c, bool finished)
        {
            if (c.done) return;
            c.done = true;
            coroutines.Remove(c);
            if (finished)
                foreach (var waiting in coroutines.ToArray())
                    if (!waiting.done && ReferenceEquals(waiting.waiting, c)) Advance(waiting);
        }

        static MethodInfo Find(Type type, string method)
        {
            if (callbacks.TryGetValue((type, method), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == (method == "OnTriggerEnter" ? 1 : 0));
            return callbacks[(type, method)] = found;
        }

        internal static void Call(MonoBehaviour mb, string method, params object[] args)
        {
            var m = Find(mb.GetType(), method);
            if (m == null) return;
            try
            {
                if (m.Invoke(mb, args) is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        static void Report(Exception e)
        {
            var at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Debug.LogError(e.GetType().Name + ": " + e.Message + " " + at);
        }

        /// <summary>Awake, then OnEnable, for each script of an object that has become active.</summary>
        internal static void Wake(GameObject root)
        {
            if (building) return;
            foreach (var mb in root.transform.ActiveTree().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
            {
                if (!mb.gameObject.activeInHierarchy || mb.destroyed) continue;
                if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
                if (mb.enabled && !mb.enableCalled && mb.gameObject.activeInHierarchy) SetEnabled(mb, true);
            }
        }

        internal static void Sleep(GameObject root)
        {
            foreach (var mb in root.transform.Tree().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
                if (mb.enableCalled) SetEnabled(mb, false);
        }

        internal static void SetEnabled(MonoBehaviour mb, bool on)
        {
            if (on && !mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            mb.enableCalled = on;
            if (on) mb.enabledFrame = frame;
            else foreach (var c in coroutines.Where(c => c.owner == (object)mb).ToArray()) End(c, false);
            Call(mb, on ? "OnEnable" : "OnDisable");
        }

        /// <summary>
        /// This takes effect at once. Unity's Object.Destroy waits until after the current Update
        /// loop instead, but here OnDisable and OnDestroy run before this returns and the object
        /// leaves the live list immediately.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if (obj is GameObject g)
            {
                if (g.destroyed) return;
                if (g.activeInHierarchy) Sleep(g);
                g.transform.parent?.children.Remove(g.transform);
                foreach (var each in g.transform.Tree().ToArray())
                {
                    each.destroyed = true;
                    foreach (var c in each.components) { c.destroyed = true; if (c is MonoBehaviour m && m.awoken) Call(m, "OnDestroy"); }
                    objects.Remove(each);
                }
            }
            else if (obj is Component c && !c.destroyed)
            {
                if (c is MonoBehaviour mb && mb.enableCalled) SetEnabled(mb, false);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                if (c is MonoBehaviour m && m.awoken) Call(m, "OnDestroy");
            }
        }

        static bool Serialized(FieldInfo f) => !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)));

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) yield return f;
        }

        static bool SerializableClass(Type t) => t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);

        /// <summary>Serialized lists, arrays, strings and serializable classes are never null.</summary>
        internal static void FillSerializedDefaults(object target, int depth = 0)
        {
            if (depth > 7) return;
            foreach (var f in Fields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                object value = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
                    : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || SerializableClass(t) ? Activator.CreateInstance(t, true) : null;
                if (value == null) continue;
                if (SerializableClass(t)) FillSerializedDefaults(value, depth + 1);
                f.SetValue(target, value);
            }
        }

        /// <summary>Instantiate: the copy's references into the original point at the copies.</summary>
        internal static GameObject Copy(GameObject original)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasBuilding = building;
            building = true;
            GameObject copy;
            try
            {
                copy = Clone(original, null, map);
                copy.name = original.name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component from && !(from is Transform))
                        foreach (var f in Fields(from.GetType())) f.SetValue(pair.Value, CopyValue(f.GetValue(from), map));
            }
            finally { building = wasBuilding; }
            if (copy.activeInHierarchy) Wake(copy);
            return copy;
        }

        static GameObject Clone(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            if (!original.activeSelf) g.SetActive(false);
            map[original] = g;
            map[original.transform] = g.transform;
            g.transform.SetParent(parent);
            g.transform.localPosition = original.transform.localPosition;
            g.transform.localRotation = original.transform.localRotation;
            g.transform.localScale = original.transform.localScale;
            foreach (var c in original.components.Where(c => !(c is Transform)))
            {
                var made = g.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)made).enabled = b.enabled;
                map[c] = made;
            }
            foreach (var child in original.transform.children) Clone(child.gameObject, g.transform, map);
            return g;
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(CopyValue(item, map));
                    return copy;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || !(SerializableClass(t) || t.IsValueType && t.IsDefined(typeof(SerializableAttribute), false))) return value;
            object made = t.IsValueType ? value : Activator.CreateInstance(t, true);
            foreach (var f in Fields(t)) f.SetValue(made, CopyValue(f.GetValue(value), map));
            return made;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// The host can set this, and it stays at 0.02 until it does. In Unity, deltaTime is
        /// read-only and follows the real frame time.
        /// </summary>
        public static float deltaTime { get; set; } = 0.02f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public static class Input
    {
        static readonly Dictionary<string, bool> held = new Dictionary<string, bool>(), next = new Dictionary<string, bool>();
        static readonly HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>Set by the host; takes effect in the next frame.</summary>
        public static void SetButton(string name, bool pressed) => next[name] = pressed;
        public static void SetAxis(string name, float value) => axes[name] = value;

        internal static void NextFrame()
        {
            down.Clear(); up.Clear();
            foreach (var (name, pressed) in next)
            {
                held.TryGetValue(name, out bool was);
                if (pressed && !was) down.Add(name);
                if (!pressed && was) up.Add(name);
                held[name] = pressed;
            }
        }

        internal static void Clear() { held.Clear(); next.Clear(); down.Clear(); up.Clear(); axes.Clear(); }

        /// <summary>
        /// A name that was never set gives false here, whereas Unity throws an ArgumentException
        /// for a button that is not set up in the Input Manager; the same holds for the Down and Up
        /// checks below.
        /// </summary>
        public static bool GetButton(string name) => held.TryGetValue(name, out bool h) && h;
        public static bool GetButtonDown(string name) => down.Contains(name);
        public static bool GetButtonUp(string name) => up.Contains(name);
        /// <summary>
        /// An unset axis gives 0 here, where Unity throws for an axis that is not set up. The value
        /// comes back exactly as the host set it, without Unity's smoothing, which is why
        /// GetAxisRaw below returns the same number.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;
        public static float GetAxisRaw(string name) => GetAxis(name);
    }
}
