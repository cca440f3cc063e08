// Stand-in for Unity's engine: what Unity's serializer does to a component or asset, and Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's serializer with reflection. SerializedFields picks public or
    /// [SerializeField]/[SerializeReference] fields up the type chain. FillDefaults fills nulls as
    /// Unity does after loading. Copy deep-copies a field value and redirects references to objects
    /// inside the cloned hierarchy through a map. Cloner builds a GameObject tree, maps every
    /// original to its clone, copies the serialized fields, then parents, places and activates the
    /// root.
    /// </summary>
    internal static class UnitySerializer
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Flags))
                    // A property's backing field is private: it counts with [field: SerializeField], as in Unity.
                    if (!f.IsInitOnly && !f.IsNotSerialized
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(SerializeReference))))
                        yield return f;
        }

        private static bool IsPlainSerializable(Type t) =>
            t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
            && t != typeof(string) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>));

        /// <summary>Creates serialized fields left null (strings, lists, arrays, UnityEvents, [Serializable] classes), as Unity's serializer does.</summary>
        internal static void FillDefaults(object obj, int depth = 0)
        {
            if (obj is null || depth > 7) return;
            foreach (var f in SerializedFields(obj.GetType()))
            {
                if (f.IsDefined(typeof(SerializeReference))) continue;
                var ft = f.FieldType;
                var value = f.GetValue(obj);
                if (value is null)
                {
                    if (ft == typeof(string)) value = "";
                    else if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(ft);
                    else if (typeof(UnityEventBase).IsAssignableFrom(ft) && !ft.IsAbstract) value = Activator.CreateInstance(ft);
                    else if (IsPlainSerializable(ft) && depth < 7) value = Activator.CreateInstance(ft, true);
                    if (value is null) continue;
                    f.SetValue(obj, value);
                }
                if (IsPlainSerializable(ft)) FillDefaults(value, depth + 1);
                else if (value is IList list && !(value is Array a && a.Rank > 1))
                    foreach (var item in list)
                        if (item != null && IsPlainSerializable(item.GetType())) FillDefaults(item, depth + 1);
            }
        }

        /// <summary>Copies a serialized value: objects inside the cloned hierarchy point at their clones, data is copied deep.</summary>
        internal static object Copy(object value, Dictionary<Object, Object> map, int depth = 0)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var clone) ? clone : o;
                case string _:
                    return value;
                case UnityEventBase e:
                    return e.Clone();
                case Array a when a.Rank == 1:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (var i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                    return arr;
                case IList l when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList) Activator.CreateInstance(value.GetType());
                    foreach (var item in l) list.Add(Copy(item, map, depth + 1));
                    return list;
                // A SerializedDictionary is kept by Unity's serializer as its keys and values, so the copy points at the clones.
                case IDictionary d when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(SerializedDictionary<,>):
                    var dictionary = (IDictionary) Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry entry in d) dictionary[Copy(entry.Key, map, depth + 1)] = Copy(entry.Value, map, depth + 1);
                    return dictionary;
            }
            var type = value.GetType();
            if (depth > 10 || !(type.IsSerializable && (type.IsClass || !type.IsPrimitive)) || type.IsPrimitive || type.IsEnum) return value;
            // Delegates and dictionaries come back as the same instance, so original and clone
            // share them, whereas Unity does not serialize such fields and its clone keeps
            // whatever its constructor set.
            if (typeof(Delegate).IsAssignableFrom(type) || typeof(IDictionary).IsAssignableFrom(type)) return value;
            var copy = type.IsValueType ? value : Activator.CreateInstance(type, true);
            if (type.IsValueType && !SerializedFields(type).Any(f => !f.FieldType.IsValueType)) return value;
            foreach (var f in SerializedFields(type))
                f.SetValue(copy, Copy(f.GetValue(value), map, depth + 1));
            return copy;
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, (Vector3, Quaternion)? pose)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject) Activator.CreateInstance(so.GetType(), true);
                foreach (var f in UnitySerializer.SerializedFields(so.GetType()))
                    f.SetValue(copy, UnitySerializer.Copy(f.GetValue(so), new Dictionary<Object, Object>()));
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var source = original is Component c ? c.gameObject : (GameObject) original;
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(source.transform, map);
            root.go.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (!(pair.Key is Component from)) continue;
                var to = pair.Value;
                foreach (var f in UnitySerializer.SerializedFields(from.GetType()))
                    f.SetValue(to, UnitySerializer.Copy(f.GetValue(from), map));
            }
            var active = source.activeSelf;
            root.go.SetActiveSilently(false);
            root.SetParentSilently(parent);
            if (pose.HasValue)
            {
                root.position = pose.Value.Item1;
                root.rotation = pose.Value.Item2;
            }
            else if (worldSpace)
            {
                root.position = source.transform.position;
                root.rotation = source.transform.rotation;
            }
            foreach (var mb in Engine.Walk(root, true).SelectMany(t => t.go.components.OfType<MonoBehaviour>()))
                Engine.behaviours.Add(mb);
            if (active) root.go.SetActive(true);
            return map[original];
        }

        private static Transform CloneTree(Transform source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, true) { layer = source.gameObject.layer, tag = source.gameObject.tag };
            go.SetActiveSilently(source.gameObject.activeSelf);
            map[source.gameObject] = go;
            map[source] = go.transform;
            foreach (var c in source.gameObject.components)
            {
                if (c is Transform) continue;
                var copy = (Component) Activator.CreateInstance(c.GetType(), true);
                copy.go = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.children)
            {
                var cc = CloneTree(child, map);
                cc.SetParentSilently(go.transform);
            }
            return go.transform;
        }
    }
}
