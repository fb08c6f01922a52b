// Stand-in for Unity's Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags { HideAndDontSave = 61 }

    public class Object
    {
        internal bool _destroyed;
        string _name = "";
        public virtual string name { get => _name; set => _name = value; }
        public HideFlags hideFlags { get; set; }

        internal static bool Dead(Object o) => (object)o == null || o._destroyed;
        public static implicit operator bool(Object o) => !Dead(o);
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj, float t = 0f) { if (!Dead(obj)) Host.QueueDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) => Host.Kill(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Given a child, this stub keeps the child's whole root, whereas Unity warns that
            // DontDestroyOnLoad works only for root GameObjects.
            if (go != null) go.transform.root.gameObject._keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectsOfType(typeof(T)).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (var go in Host.Objects.ToArray())
                if (go.activeInHierarchy)
                {
                    if (type.IsInstanceOfType(go)) list.Add(go);
                    list.AddRange(go._comps.Where(type.IsInstanceOfType));
                }
            return list.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => Host.Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Host.Clone(original, null, true, position, rotation);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _comps = new List<Component>();
        internal Transform _t;
        internal bool _activeSelf = true, _keep, _prefab;
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components) : this(typeof(Transform), name)
        {
            foreach (var c in components) AddComponent(c);
        }
        internal GameObject(Type transformType, string name)
        {
            this.name = name;
            Host.Objects.Add(this);
            _t = (Transform)Activator.CreateInstance(transformType, true);
            _t._go = this;
            _comps.Add(_t);
        }

        public Transform transform => _t;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => !_destroyed && _activeSelf && (_t._parent != null ? _t._parent.gameObject.activeInHierarchy : !_prefab);

        public void SetActive(bool value)
        {
            if (_activeSelf == value || _destroyed) return;
            _activeSelf = value;
            Host.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(RectTransform).IsAssignableFrom(type))
            {
                if (!(_t is RectTransform)) _t.ReplaceWith(new RectTransform());
                return _t;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c._go = this;
            _comps.Add(c);
            if (c is MonoBehaviour mb) Host.Added(mb);
            return c;
        }

        public T GetComponent<T>() => _comps.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => _comps.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => _comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }
        void Collect<T>(List<T> list, bool all)
        {
            if (!all && !_activeSelf) return;
            list.AddRange(_comps.OfType<T>());
            foreach (var c in _t._children) c.gameObject.Collect(list, all);
        }

        /// <summary>
        /// The whole name is compared, so a "/" path, which Unity's GameObject.Find walks through
        /// the hierarchy, is matched here as a plain name.
        /// </summary>
        public static GameObject Find(string name) => Host.Objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);

        /// <summary>
        /// A message no component handles is silently dropped here; with Unity's default
        /// SendMessageOptions.RequireReceiver it logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            foreach (var mb in _comps.OfType<MonoBehaviour>().ToArray()) Host.Send(mb, methodName, value);
        }
    }

    public class Component : Object
    {
        internal GameObject _go;
        public GameObject gameObject => _go;
        public Transform transform => _go._t;
        public override string name { get => _go.name; set => _go.name = value; }
        public T GetComponent<T>() => _go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set { if (_enabled == value) return; _enabled = value; if (this is MonoBehaviour mb) Host.Refresh(mb); }
        }
        public bool isActiveAndEnabled => _enabled && _go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _held, _awoken, _on, _started, _gone;

        /// <summary>
        /// Starts even on an inactive GameObject, where Unity refuses with an error because the
        /// object is inactive.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Host.Routines.Add(c);
            Host.Step(c);
            return c;
        }

        public void Invoke(string methodName, float time) => Host.Invokes.Add((this, methodName, Time._time + time));

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only constructs the object; Unity's CreateInstance also calls the new instance's Awake
        /// and OnEnable.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal Until kind;
        internal int frame;
        internal double until;
        internal bool done;
    }

    internal enum Until { Frame, Seconds, EndOfFrame }

    public sealed class WaitForSeconds { internal float s; public WaitForSeconds(float seconds) { s = seconds; } }
    public sealed class WaitForEndOfFrame { }
}
