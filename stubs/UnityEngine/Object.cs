// Stand-in for Unity's engine (UnityEngine): Object, ScriptableObject. Plain .NET; see README "Stand-ins".
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Object gives each instance an ascending id and routes a component's name to its GameObject.
    /// A destroyed object counts as null in ==, Equals and the bool conversion. Destroying, cloning
    /// and finding are handed to Engine and Cloner.
    /// </summary>
    public class Object
    {
        private static int _nextId;
        private readonly int _id = ++_nextId;
        private string _name;
        internal bool destroyed;

        public string name
        {
            get => this is Component c && !(c.go is null) ? c.go.name : _name ?? "";
            set { if (this is Component c && !(c.go is null)) c.go.name = value; else _name = value; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => _id;

        public override string ToString() => $"{name} ({GetType().FullName})";

        public override int GetHashCode() => _id;

        public override bool Equals(object other) =>
            other is null ? destroyed : other is Object o && this == o;

        public static bool operator ==(Object a, Object b)
        {
            var aNull = a is null || a.destroyed;
            var bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public static void Destroy(Object obj, float t = 0f) => Engine.ScheduleDestroy(obj, t);

        /// <summary>
        /// allowDestroyingAssets is ignored here.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);

        public static T Instantiate<T>(T original) where T : Object => (T) Cloner.Instantiate(original, null, false, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            (T) Cloner.Instantiate(original, parent, false, null);

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object =>
            (T) Cloner.Instantiate(original, parent, instantiateInWorldSpace, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T) Cloner.Instantiate(original, null, false, (position, rotation));

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T) Cloner.Instantiate(original, parent, false, (position, rotation));

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null);

        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, false, null);

        public static T FindObjectOfType<T>() where T : Object => (T) FindObjectOfType(typeof(T));

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object =>
            Engine.FindAll(typeof(T), includeInactive).OfType<T>().FirstOrDefault();

        public static Object FindObjectOfType(Type type) => Engine.FindAll(type, false).FirstOrDefault() as Object;

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindAll(typeof(T), false).OfType<T>().ToArray();

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object =>
            Engine.FindAll(typeof(T), includeInactive).OfType<T>().ToArray();

        public static Object[] FindObjectsOfType(Type type) => Engine.FindAll(type, false).OfType<Object>().ToArray();
    }

    /// <summary>
    /// Only three of Unity's flags are declared here.
    /// </summary>
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        DontSave = 52
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T) CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject) Activator.CreateInstance(type, true);
            UnitySerializer.FillDefaults(so);
            Lifecycle.Call(so, "Awake");
            Lifecycle.Call(so, "OnEnable");
            return so;
        }
    }
}
