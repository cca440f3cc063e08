// Fills the serialized references of the game's components that a builder leaves empty, the way a scene file
// would: an object of that type already in the scene, else a new child named after the field holding that
// component. Sprites and clips get blank placeholders named after the field.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static class SceneFiller
    {
        /// <summary>
        /// DeclaredOnly makes GetFields return only the fields a type declares itself, and private
        /// fields of a base type are not returned through a subclass, so the loop in Fill reads
        /// each class of the hierarchy on its own and inherited private fields are still reached.
        /// </summary>
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        /// <summary>
        /// Only classes from this assembly are walked for fields, so Unity's own base classes such
        /// as MonoBehaviour are never filled.
        /// </summary>
        private static readonly Assembly Game = typeof(WELVIZA.SceneLoader).Assembly;

        public static void Fill(GameObject root, int depth = 3)
        {
            // The list is copied first because filling adds new child objects with new components
            // under root while the loop runs; inactive objects are included.
            foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true).ToList())
                Fill(c, depth);
        }

        private static void Fill(MonoBehaviour component, int depth)
        {
            // Walks from the component's own class up through its base classes and stops at the
            // first one outside the game's assembly.
            for (var t = component.GetType(); t != null && t.Assembly == Game; t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    // Only instance fields that are public or marked SerializeField are filled, as
                    // Unity would serialize them.
                    if (f.IsStatic || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    // A field that already holds a live object is kept; Unity's overloaded !=
                    // treats a destroyed object as null, so such a field is filled again. Fields
                    // of non-Unity types fall through to Make, which returns null for them unless
                    // they are sprites, clips, GameObjects, components or interfaces.
                    if (f.GetValue(component) is UnityEngine.Object o && o != null) continue;
                    var value = Make(f.FieldType, f.Name, component, depth);
                    if (value != null) f.SetValue(component, value);
                }
        }

        private static UnityEngine.Object Make(Type type, string fieldName, MonoBehaviour owner, int depth)
        {
            // The trimmed name is used only for the clip; child objects keep the raw field name,
            // so "_bloker" makes a child named "_bloker".
            var name = fieldName.TrimStart('_');
            // Sprites and clips are made at any depth, before the depth check, so they are filled
            // even where nothing else is.
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), Vector2.one / 2);
            if (type == typeof(AudioClip)) return AudioClip.Create(name, 1);
            // Depth bounds the recursion. With the default 3, a component's own fields are filled
            // at 3, new components made for them at 2 and theirs at 1, and at 0 only sprites and
            // clips are made.
            if (depth <= 0) return null;
            if (type == typeof(GameObject)) return Child(owner, fieldName).gameObject;
            // Other types, such as ScriptableObjects or lists, are left empty.
            if (!typeof(Component).IsAssignableFrom(type) && !type.IsInterface) return null;
            var scene = owner.transform.root.gameObject.scene;
            // Searches every root of the owner's scene, inactive objects included, and takes the
            // first match; the owner and every Transform are excluded, since each object has a
            // Transform and any would match.
            var existing = scene.GetRootGameObjects().SelectMany(r => r.GetComponentsInChildren<Component>(true))
                .FirstOrDefault(c => type.IsInstanceOfType(c) && c != owner && !(c is Transform));
            if (existing != null) return existing;
            // Because Transforms are never matched above, a Transform field always gets its own
            // new child.
            if (type == typeof(Transform) || type == typeof(RectTransform)) return Child(owner, fieldName);
            // An abstract or interface type is replaced by the first concrete Component type
            // assignable to it; if none is found, the field stays empty.
            var concrete = type.IsAbstract || type.IsInterface ? Concrete(type) : type;
            if (concrete is null) return null;
            var child = Child(owner, fieldName);
            var made = child.gameObject.AddComponent(concrete);
            // Each new MonoBehaviour is filled in turn with one less depth.
            if (made is MonoBehaviour mb) Fill(mb, depth - 1);
            return made;
        }

        private static Transform Child(MonoBehaviour owner, string fieldName)
        {
            var go = new GameObject(fieldName);
            // Passing false keeps the new child's local position at zero under the owner rather
            // than its world position.
            go.transform.SetParent(owner.transform, false);
            return go.transform;
        }

        /// <summary>
        /// Caches the concrete type for each abstract or interface type; a null result is cached
        /// too, so a failed search is not repeated.
        /// </summary>
        private static readonly Dictionary<Type, Type> _concrete = new Dictionary<Type, Type>();

        private static Type Concrete(Type type)
        {
            if (_concrete.TryGetValue(type, out var found)) return found;
            // Looks in the game's assembly first, then in the assembly that holds Component; the
            // first type in GetTypes order that is concrete, assignable and a Component wins.
            found = new[] { Game, typeof(Component).Assembly }.SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => !t.IsAbstract && type.IsAssignableFrom(t) && typeof(Component).IsAssignableFrom(t));
            return _concrete[type] = found;
        }
    }
}
