// Stands in for the Unity player loop, coroutines, scenes and Instantiate. The Engine class is the
// engine's part: it steps frames and builds the scenes that the scene files would hold.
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
        /// <summary>The engine's part: what each scene holds, by scene name. A scene nobody describes loads empty.</summary>
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        /// <summary>The engine's part: the length of one frame, in seconds.</summary>
        public static float frameTime = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<KeyValuePair<string, LoadSceneMode>> loadQueue = new List<KeyValuePair<string, LoadSceneMode>>();
        internal static readonly List<AsyncOperation> loadOperations = new List<AsyncOperation>();
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        internal static SceneData dontDestroyScene = new SceneData("DontDestroyOnLoad");
        internal static SceneData activeScene;
        internal static SceneData building;
        internal static bool creatingAsset;
        internal static List<GameObject> buildingObjects;
        internal static int frame;
        internal static event Action resetting;

        static Engine() { Reset(); }

        /// <summary>The engine's part: clears every object, scene, time, input and stand-in state.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            loadQueue.Clear();
            loadOperations.Clear();
            loaded.Clear();
            dontDestroyScene = new SceneData("DontDestroyOnLoad");
            activeScene = new SceneData("");
            loaded.Add(activeScene);
            building = null;
            creatingAsset = false;
            frame = 0;
            Time.Reset();
            Input.Reset();
            resetting?.Invoke();
        }

        /// <summary>The engine's part: builds an asset (a prefab) that lives in no scene and wakes only as a copy.</summary>
        public static T Asset<T>(Func<T> build)
        {
            bool before = creatingAsset;
            creatingAsset = true;
            try { return build(); }
            finally { creatingAsset = before; }
        }

        /// <summary>The engine's part: loads a scene at once, as the end of a frame would.</summary>
        public static void LoadNow(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            loadQueue.Add(new KeyValuePair<string, LoadSceneMode>(name, mode));
            EndOfFrame();
        }

        /// <summary>The engine's part: runs frames.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) RunFrame();
        }

        /// <summary>The engine's part: runs frames for that many seconds of unscaled time.</summary>
        public static void StepSeconds(float seconds)
        {
            Step(Math.Max(1, (int)Math.Ceiling(seconds / frameTime - 0.001f)));
        }

        /// <summary>The engine's part: runs frames until the condition holds; false if it never did.</summary>
        public static bool StepUntil(Func<bool> condition, int maxFrames = 20000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                RunFrame();
            }
            return condition();
        }

        static void RunFrame()
        {
            frame++;
            // Every frame advances time by the same fixed frameTime. Unity measures each frame's
            // real length instead, so its frames vary in duration.
            Time.Advance(frameTime);
            foreach (Behaviour b in Behaviours())
            {
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    object result = Invoke(b, "Start", null, false);
                    if (result is IEnumerator routine && b is MonoBehaviour mb) mb.StartCoroutine(routine);
                }
            }
            // FixedUpdate runs exactly once per frame here, always before Update. Unity runs it on
            // its own fixed timestep, which can mean zero or several calls in one frame.
            foreach (Behaviour b in Behaviours())
                if (b.started && b.isActiveAndEnabled) Invoke(b, "FixedUpdate", null, false);
            foreach (GameObject go in LiveObjects())
                foreach (Rigidbody body in go.GetComponents<Rigidbody>())
                    if (go.activeInHierarchy) body.Move(Time.deltaTime);
            foreach (Behaviour b in Behaviours())
                if (b.started && b.isActiveAndEnabled) Invoke(b, "Update", null, false);
            foreach (Coroutine co in coroutines.ToArray()) co.Advance();
            coroutines.RemoveAll(c => c.done);
            GUI.labels.Clear();
            // OnGUI is called once per frame in this stub. Unity calls it once for each GUI event,
            // including separate layout and repaint passes, so it usually runs several times per
            // frame.
            foreach (Behaviour b in Behaviours())
                if (b.started && b.isActiveAndEnabled) Invoke(b, "OnGUI", null, false);
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            FlushDestroys();
            while (loadQueue.Count > 0)
            {
                var next = loadQueue[0];
                loadQueue.RemoveAt(0);
                LoadScene(next.Key, next.Value);
                FlushDestroys();
            }
            // Every pending async operation reports done at the end of the frame that queued it.
            // In Unity, an asynchronous scene load normally spans several frames.
            foreach (AsyncOperation op in loadOperations) op.isDone = true;
            loadOperations.Clear();
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return objects.Where(g => g.live).ToArray();
        }

        static IEnumerable<Behaviour> Behaviours()
        {
            return LiveObjects().SelectMany(g => g.components.OfType<Behaviour>()).ToArray();
        }

        internal static SceneData CurrentScene() { return building ?? activeScene; }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (building != null && !go.isAsset) buildingObjects.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is Behaviour b) || c.go.isAsset || building != null) return;
            if (c.go.activeInHierarchy) Wake(b);
        }

        static void Wake(Behaviour b)
        {
            if (b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Invoke(b, "Awake", null, false);
            }
            if (b.enabled && !b.enabledCalled && b.go.activeInHierarchy && !b.destroyed)
            {
                b.enabledCalled = true;
                Invoke(b, "OnEnable", null, false);
            }
        }

        static void Sleep(Behaviour b)
        {
            if (b.enabledCalled)
            {
                b.enabledCalled = false;
                Invoke(b, "OnDisable", null, false);
            }
            if (b is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.go.isAsset || !b.go.activeInHierarchy || !b.awoken || building != null) return;
            if (b.enabled) Wake(b);
            else if (b.enabledCalled)
            {
                b.enabledCalled = false;
                Invoke(b, "OnDisable", null, false);
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset || go.destroyed || building != null) return;
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            foreach (GameObject g in Subtree(go))
            {
                if (!g.activeSelf && g != go) continue;
                foreach (Behaviour b in g.components.OfType<Behaviour>().ToArray())
                {
                    if (now && g.activeInHierarchy) Wake(b);
                    else if (!now) Sleep(b);
                }
            }
        }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (GameObject g in Subtree(child.gameObject)) yield return g;
        }

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed || obj.destroyPending) return;
            obj.destroyPending = true;
            destroyQueue.Add(obj);
        }

        static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b && !c.go.isAsset)
            {
                Sleep(b);
                if (b.awoken) Invoke(b, "OnDestroy", null, false);
            }
            c.destroyed = true;
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Calls a message by name, private or public, as the engine does.</summary>
        internal static object Invoke(Component target, string name, object arg, bool withArg)
        {
            MethodInfo m = withArg ? Find(target.GetType(), name, 1) ?? Find(target.GetType(), name, 0) : Find(target.GetType(), name, 0);
            if (m == null) return null;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static MethodInfo Find(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            methods[key] = found;
            return found;
        }

        internal static void LoadScene(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in LiveObjects())
                    if (go.transform.parent == null && go.scene != dontDestroyScene) DestroyNow(go);
                foreach (SceneData s in loaded) s.loaded = false;
                loaded.Clear();
                Time.timeSinceLevelLoad = 0;
            }
            var scene = new SceneData(name);
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single) activeScene = scene;
            building = scene;
            buildingObjects = new List<GameObject>();
            try
            {
                if (scenes.TryGetValue(name, out Action build)) build();
            }
            finally { building = null; }
            foreach (GameObject go in buildingObjects)
                if (go.live && go.activeInHierarchy)
                    foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray()) Wake(b);
        }

        internal static void UnloadScene(string name)
        {
            SceneData scene = loaded.FirstOrDefault(s => s.name == name);
            if (scene == null) return;
            foreach (GameObject go in scene.Roots()) Destroy(go);
            scene.loaded = false;
            loaded.Remove(scene);
            if (activeScene == scene) activeScene = loaded.FirstOrDefault() ?? new SceneData("");
        }
    }

    internal class SceneData
    {
        public readonly string name;
        public bool loaded = true;
        public SceneData(string name) { this.name = name; }
        public GameObject[] Roots()
        {
            return Engine.LiveObjects().Where(g => g.transform.parent == null && g.scene == this && !g.destroyPending).ToArray();
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object _wait;
        float _resumeAt;
        int _frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
            _frame = -1;
        }

        bool Waiting()
        {
            switch (_wait)
            {
                case null: return _frame >= Engine.frame;
                case WaitForSeconds _: return Time.time < _resumeAt;
                case WaitUntil w: return !w.predicate();
                case Coroutine c: return !c.done;
                case AsyncOperation op: return !op.isDone;
                default: return _frame >= Engine.frame;
            }
        }

        internal void Advance()
        {
            while (!done)
            {
                if (owner.destroyed || !owner.go.activeInHierarchy) { done = true; return; }
                if (stack.Count == 0) { done = true; return; }
                if (_frame != -1 && Waiting()) return;
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    _wait = null;
                    _frame = -1;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    _frame = -1;
                    continue;
                }
                _wait = current;
                _frame = Engine.frame;
                if (current is WaitForSeconds w) _resumeAt = Time.time + w.seconds;
                if (current is Coroutine || current is AsyncOperation || current is WaitUntil)
                {
                    if (!Waiting()) continue;
                }
                return;
            }
        }
    }

    /// <summary>Instantiate: copies a GameObject hierarchy and re-points references into the copy.</summary>
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static T Clone<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool asset = Engine.creatingAsset;
            Engine.creatingAsset = true;
            GameObject copy;
            try { copy = CopyObjects(source, null, map); }
            finally { Engine.creatingAsset = asset; }
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            foreach (GameObject g in Tree(copy))
            {
                g.isAsset = asset;
                if (!asset && Engine.building != null) Engine.buildingObjects.Add(g);
            }
            copy.ownScene = asset ? null : Engine.CurrentScene();
            if (!asset && Engine.building == null)
                foreach (GameObject g in Tree(copy))
                    if (g.activeInHierarchy)
                        foreach (Behaviour b in g.components.OfType<Behaviour>().ToArray()) Engine.ComponentAdded(b);
            return original is GameObject ? (T)(object)copy : (T)map[original];
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (GameObject g in Tree(child.gameObject)) yield return g;
        }

        static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            // The copy keeps the source's name unchanged. Unity's Instantiate appends "(Clone)" to
            // the name of the new object.
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.tag = source.tag;
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            Transform t = copy.transform;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            if (source.transform is RectTransform r) { ((RectTransform)t).sizeDelta = r.sizeDelta; ((RectTransform)t).pivot = r.pivot; }
            if (parent != null) { t._parent = parent; parent.children.Add(t); }
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.go = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
                if (!child.destroyed) CopyObjects(child.gameObject, t, map);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type type = from.GetType(); type != null && type != typeof(Object); type = type.BaseType)
            {
                if (type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) continue;
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in type.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type type = value.GetType();
            // Any struct value is copied as is, whether or not its type is marked Serializable.
            // Unity only copies fields whose type it can serialize.
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
            if (value is Delegate) return null;
            // A UnityEvent field becomes a new, empty event, so the copy has no listeners. Unity
            // serializes an event's persistent listeners, so they carry over to the instantiated
            // copy.
            if (value is Events.UnityEventBase) return Activator.CreateInstance(type, true);
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (type.IsSerializable && !(value is IEnumerable) && type.Assembly != typeof(object).Assembly)
            {
                object copy = Activator.CreateInstance(type, true);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Fields))
                        if (!f.IsInitOnly && !f.IsNotSerialized) f.SetValue(copy, CopyValue(f.GetValue(value), map));
                return copy;
            }
            return value;
        }
    }
}
