// Stand-in for Unity's player loop; Host (not part of Unity) is the host program's and the tests' control of it.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        public static bool Verbose, QuitCalled;
        public static List<string> OpenedURLs = new List<string>();

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Coroutine> Routines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour mb, string name, double due)> Invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>(), _starts = new List<MonoBehaviour>(), _held = new List<MonoBehaviour>();
        static readonly List<(Object obj, double due)> _destroys = new List<(Object, double)>();
        static readonly ConcurrentQueue<Action> _posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        static int _hold;
        static double _fixedAcc;
        static bool _inFrame;
        static string _pendingScene;
        static AsyncOperation _pendingOp;
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static void Reset(string persistentDataPath)
        {
            foreach (var go in Objects.ToArray()) if (go._t._parent == null) Kill(go);
            Objects.Clear(); Routines.Clear(); Invokes.Clear(); _behaviours.Clear(); _starts.Clear(); _held.Clear();
            _destroys.Clear(); _posted.Clear();
            _hold = 0; _fixedAcc = 0; _pendingScene = null; _pendingOp = null; SceneManager.Active = null;
            Time.Reset();
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Load();
            Resources.Cache.Clear();
            OpenedURLs.Clear();
            QuitCalled = false;
            Input.acceleration = Vector3.zero;
        }

        public static void RegisterScene(string name, Action build) => _scenes[name] = build;
        public static void Build(Action build) => Hold(build);
        public static void Post(Action action) => _posted.Enqueue(action);
        public static void RunSeconds(float unscaledSeconds) => Frame((int)Math.Ceiling(unscaledSeconds / 0.02 - 1e-4));

        public static void MakePrefab(GameObject go)
        {
            if (go._t._parent != null) go._t.SetParent(null);
            go._prefab = true;
            RefreshTree(go);
        }

        public static void TriggerEnter2D(GameObject target, Collider2D other)
        {
            // Only enabled behaviours get the message here; Unity sends trigger messages to
            // disabled MonoBehaviours too.
            foreach (var mb in target.GetComponents<MonoBehaviour>()) if (mb._on) Send(mb, "OnTriggerEnter2D", other);
        }
        public static void PointerDown(GameObject target, Vector2 position) => Pointer<IPointerDownHandler>(target, position, (h, d) => h.OnPointerDown(d));
        public static void Click(GameObject target) => Pointer<IPointerClickHandler>(target, default, (h, d) => h.OnPointerClick(d));
        static void Pointer<T>(GameObject target, Vector2 position, Action<T, PointerEventData> call)
        {
            var data = new PointerEventData(null) { position = position };
            foreach (var h in target.GetComponents<T>()) if (!(h is Behaviour b) || b.isActiveAndEnabled) call(h, data);
        }

        public static void Frame(int count = 1)
        {
            for (int n = 0; n < count; n++)
            {
                _inFrame = true;
                try
                {
                    Time.frameCount++;
                    // Every frame is a fixed 0.02 s of unscaled time, times Time.timeScale, while
                    // Unity's frame length follows the real frame rate.
                    Time._dt = 0.02f * Time.timeScale;
                    Time._time += Time._dt;
                    Time._unscaled += 0.02f;
                    RunStarts();
                    for (_fixedAcc += Time._dt; _fixedAcc >= Time.fixedDeltaTime - 1e-6; _fixedAcc -= Time.fixedDeltaTime)
                    {
                        Time._inFixed = true;
                        Broadcast("FixedUpdate");
                        Time._inFixed = false;
                    }
                    Broadcast("Update");
                    RunRoutines(Until.Frame);
                    foreach (var i in Invokes.ToArray())
                        if (Time._time + 1e-5 >= i.due && Invokes.Remove(i) && !i.mb._gone) Send(i.mb, i.name);
                    Broadcast("LateUpdate");
                    RunRoutines(Until.EndOfFrame);
                    while (_posted.TryDequeue(out var a))
                        try { a(); } catch (Exception e) { Debug.LogException(e); }
                    foreach (var d in _destroys.ToArray())
                        if (Time._time + 1e-5 >= d.due && _destroys.Remove(d)) Kill(d.obj);
                    if (_pendingScene != null && (_pendingOp == null || _pendingOp.allowSceneActivation))
                    {
                        var s = _pendingScene;
                        var op = _pendingOp;
                        _pendingScene = null; _pendingOp = null;
                        LoadNow(s);
                        if (op != null) op.isDone = true;
                    }
                }
                finally { _inFrame = false; Time._inFixed = false; }
            }
        }

        static void RunStarts()
        {
            while (_starts.Count > 0)
            {
                var list = _starts.ToArray();
                _starts.Clear();
                foreach (var mb in list)
                    if (mb._on && !mb._started && !mb._gone)
                    {
                        mb._started = true;
                        if (Send(mb, "Start") is IEnumerator e) mb.StartCoroutine(e);
                    }
            }
        }

        static void Broadcast(string message)
        {
            foreach (var mb in _behaviours.ToArray())
                if (mb._on && mb._started && Method(mb.GetType(), message) != null) Send(mb, message);
        }

        internal static object Send(MonoBehaviour mb, string message, object arg = null)
        {
            var m = Method(mb.GetType(), message);
            if (m == null) return null;
            try { return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        static MethodInfo Method(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(All).FirstOrDefault(i => i.Name == name && i.GetParameters().Length <= 1);
            return _methods[(type, name)] = m;
        }

        internal static void Added(MonoBehaviour mb)
        {
            _behaviours.Add(mb);
            if (_hold > 0) { mb._held = true; _held.Add(mb); }
            else Refresh(mb);
        }

        internal static void Hold(Action build)
        {
            _hold++;
            try { build(); }
            finally
            {
                if (--_hold == 0)
                {
                    var list = _held.ToArray();
                    _held.Clear();
                    foreach (var mb in list) mb._held = false;
                    foreach (var mb in list) Refresh(mb);
                }
            }
        }

        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb._held || mb._gone) return;
            if (!mb._awoken && mb._go.activeInHierarchy) { mb._awoken = true; Send(mb, "Awake"); }
            bool run = !mb._gone && mb.enabled && mb._go.activeInHierarchy;
            if (run && !mb._on)
            {
                mb._on = true;
                if (!mb._started) _starts.Add(mb);
                Send(mb, "OnEnable");
            }
            else if (!run && mb._on)
            {
                mb._on = false;
                Send(mb, "OnDisable");
                if (!mb._go.activeInHierarchy) StopRoutines(c => c.owner == mb);
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (var mb in go._comps.OfType<MonoBehaviour>().ToArray()) Refresh(mb);
            foreach (var c in go._t._children.ToArray()) RefreshTree(c._go);
        }

        internal static void QueueDestroy(Object obj, float t) => _destroys.Add((obj, Time._time + t));

        internal static void Kill(Object o)
        {
            // Destroying a Transform is silently ignored here, where Unity logs an error that a
            // Transform can't be destroyed.
            if (Object.Dead(o) || o is Transform) return;
            if (o is GameObject go)
            {
                var tree = new List<GameObject>();
                Collect(go, tree);
                foreach (var g in tree) foreach (var mb in g._comps.OfType<MonoBehaviour>().ToArray()) Gone(mb);
                go._t._parent?._children.Remove(go._t);
                foreach (var g in tree)
                {
                    foreach (var c in g._comps) c._destroyed = true;
                    g._destroyed = true;
                    Objects.Remove(g);
                }
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb) Gone(mb);
                c._destroyed = true;
                c._go._comps.Remove(c);
            }
            else o._destroyed = true;
        }
        static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (var c in go._t._children) Collect(c._go, tree);
        }
        static void Gone(MonoBehaviour mb)
        {
            if (mb._gone) return;
            mb._gone = true;
            if (mb._on) { mb._on = false; Send(mb, "OnDisable"); }
            if (mb._awoken) Send(mb, "OnDestroy");
            StopRoutines(c => c.owner == mb);
            Invokes.RemoveAll(i => ReferenceEquals(i.mb, mb));
            _behaviours.Remove(mb);
        }

        internal static void Step(Coroutine c)
        {
            if (c.done) return;
            try
            {
                if (!c.routine.MoveNext()) { Finish(c); return; }
            }
            catch (Exception e) { Debug.LogException(e); Finish(c); return; }
            c.frame = Time.frameCount;
            c.kind = Until.Frame;
            // Anything yielded other than WaitForSeconds and WaitForEndOfFrame, such as a nested
            // Coroutine or an AsyncOperation, waits just one frame here, whereas Unity waits for
            // it to finish.
            if (c.routine.Current is WaitForSeconds w) { c.kind = Until.Seconds; c.until = Time._time + w.s; }
            else if (c.routine.Current is WaitForEndOfFrame) c.kind = Until.EndOfFrame;
        }
        static void Finish(Coroutine c)
        {
            c.done = true;
            Routines.Remove(c);
        }
        internal static void StopRoutines(Predicate<Coroutine> which)
        {
            foreach (var c in Routines.ToArray()) if (which(c)) { c.done = true; Routines.Remove(c); }
        }
        static void RunRoutines(Until phase)
        {
            foreach (var c in Routines.ToArray())
            {
                if (c.done) continue;
                bool due = phase != Until.Frame ? c.kind == phase
                    : c.frame < Time.frameCount && (c.kind == Until.Frame || c.kind == Until.Seconds && Time._time + 1e-5 >= c.until);
                if (due) Step(c);
            }
        }

        internal static void Load(string name, AsyncOperation op)
        {
            // Called during a frame, the load happens at the end of that same Frame call, and
            // called between frames it happens at once. Unity's LoadScene completes on the next
            // frame.
            if (_inFrame) { _pendingScene = name; _pendingOp = op; return; }
            LoadNow(name);
            if (op != null) op.isDone = true;
        }
        static void LoadNow(string name)
        {
            if (!_scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' is not registered"); return; }
            foreach (var go in Objects.ToArray()) if (go._t._parent == null && !go._keep && !go._prefab) Kill(go);
            SceneManager.Active = name;
            Hold(build);
        }

        internal static T Clone<T>(T original, Transform parent, bool place, Vector3 position, Quaternion rotation) where T : Object
        {
            var src = original as GameObject ?? (original as Component)?._go;
            if (Object.Dead(original) || src == null) throw new ArgumentException("The Object you want to instantiate is null or not a GameObject/component.");
            var map = new Dictionary<Object, Object>();
            Hold(() =>
            {
                var root = Copy(src, map);
                root.name = src.name + "(Clone)";
                if (parent != null) root._t.SetParent(parent, false);
                if (place) { root._t.position = position; root._t.rotation = rotation; }
                foreach (var p in map)
                    if (p.Key is Component c && !(c is Transform))
                        CopyFields(c, p.Value, c.GetType(), c is MonoBehaviour ? typeof(MonoBehaviour) : c is Behaviour ? typeof(Behaviour) : typeof(Component), map, 0);
            });
            return (T)map[original];
        }
        static GameObject Copy(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src._t.GetType(), src.name) { layer = src.layer, hideFlags = src.hideFlags, _activeSelf = src._activeSelf };
            map[src] = go;
            map[src._t] = go._t;
            go._t._lp = src._t._lp; go._t._lr = src._t._lr; go._t._ls = src._t._ls;
            if (src._t is RectTransform r) ((RectTransform)go._t).sizeDelta = r.sizeDelta;
            foreach (var c in src._comps.Skip(1))
            {
                var n = (Component)New(c.GetType());
                n._go = go;
                go._comps.Add(n);
                map[c] = n;
                if (n is MonoBehaviour mb) Added(mb);
                if (n is Behaviour b) b.enabled = ((Behaviour)c).enabled;
            }
            foreach (var ch in src._t._children)
            {
                var cg = Copy(ch._go, map);
                cg._t._parent = go._t;
                go._t._children.Add(cg._t);
            }
            return go;
        }
        static void CopyFields(object from, object to, Type t, Type stop, Dictionary<Object, Object> map, int depth)
        {
            // Copies every instance field except delegates, private and non-serialized ones
            // included. Unity's Instantiate copies only serialized fields, so the others keep the
            // values their initializers give in the clone.
            for (; t != stop && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(All))
                    if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(to, Remap(f.GetValue(from), map, depth));
        }
        static object Remap(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: case Delegate _: return v;
                case Array a:
                    if (a.GetType().GetElementType().IsValueType) return a.Clone();
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map, depth), i);
                    return arr;
            }
            var t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) list.Add(Remap(x, map, depth));
                return list;
            }
            if (!t.IsClass || depth > 8 || !(t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Object).Assembly)) return v;
            var copy = New(t);
            CopyFields(v, copy, t, typeof(object), map, depth + 1);
            return copy;
        }

        internal static object New(Type t) =>
            t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
    }
}
