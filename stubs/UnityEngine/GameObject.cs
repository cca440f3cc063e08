// Stand-in for Unity's engine (UnityEngine): GameObject, Component, Behaviour.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        [SerializeField] private bool _active = true;
        internal SceneData sceneData;
        internal bool isAsset;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Every object gets a RectTransform here. In Unity a plain GameObject has a Transform,
            // and only UI objects have a RectTransform.
            var t = new RectTransform();
            t.go = this;
            this.components.Add(t);
            transform = t;
            Engine.AddRoot(this);
            foreach (var type in components)
                if (!typeof(Transform).IsAssignableFrom(type))
                    AddComponent(type);
        }

        internal GameObject(string name, bool detached)
        {
            this.name = name;
            var t = new RectTransform { go = this };
            components.Add(t);
            transform = t;
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, and CompareTag only compares strings. Unity throws
        /// when a tag not defined in the project is set, and logs an error when one is compared.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => _active;
        [Obsolete("Use activeSelf or activeInHierarchy.")] public bool active { get => activeInHierarchy; set => SetActive(value); }
        public bool activeInHierarchy => _active && !destroyed && !isAsset && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public Scene scene => new Scene(transform.root.gameObject.sceneData);

        public bool CompareTag(string t) => tag == t;

        internal void SetActiveSilently(bool value) => _active = value;

        public void SetActive(bool value)
        {
            if (_active == value) return;
            var was = activeInHierarchy;
            _active = value;
            var now = activeInHierarchy;
            if (was != now) Lifecycle.ActiveChanged(this, now);
        }

        public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var c = (Component) Activator.CreateInstance(type, true);
            c.go = this;
            UnitySerializer.FillDefaults(c);
            components.Add(c);
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (rt != null && !rt.IsAbstract && GetComponent(rt) is null)
                        AddComponent(rt);
            Lifecycle.Added(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();

        public static GameObject Find(string name)
        {
            foreach (var root in Engine.Roots().Where(r => r.activeInHierarchy))
            {
                var path = name.TrimStart('/');
                if (!path.Contains('/'))
                {
                    var found = Engine.Walk(root.transform, false).FirstOrDefault(t => t.name == path);
                    if (!(found is null)) return found.gameObject;
                }
                else
                {
                    var first = path.Substring(0, path.IndexOf('/'));
                    if (root.name != first) continue;
                    var t = root.transform.Find(path.Substring(first.Length + 1));
                    if (!(t is null) && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public string tag { get => go.tag; set => go.tag = value; }

        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);
        public bool TryGetComponent(Type type, out Component component) => (component = go.GetComponent(type)) != null;

        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Engine.Walk(transform, includeInactive).SelectMany(t => t.go.components.OfType<T>()).ToArray();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; !(t is null); t = t.parent)
                if (t.go.activeInHierarchy && t.go.GetComponent<T>() is T c && c != null)
                    return c;
            return default;
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = transform; !(t is null); t = t.parent)
                if (includeInactive || t.go.activeInHierarchy) list.AddRange(t.go.components.OfType<T>());
            return list.ToArray();
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                Lifecycle.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => _enabled && !(go is null) && go.activeInHierarchy;
    }
}
