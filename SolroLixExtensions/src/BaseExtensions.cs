/*
 * General helpers for Unity transforms, vectors and plain values. IsNullOrDefault is the shared
 * null test used by the recursive child search, the component toggle and the other extension
 * classes in this namespace. The hierarchy helpers walk children by index through childCount and
 * GetChild, so inactive children are visited too.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace SolroLix.Extensions
{
    public static class BaseExtensions
    {
        /// <summary>
        /// Value types are compared with their default, so 0, false or Vector3.zero count as empty.
        /// Reference types go on to their own Equals(null), so a type that overrides Equals decides
        /// what counts as null.
        /// </summary>
        public static bool IsNullOrDefault<T>(this T obj)
        {
            if (obj == null) return true;

            return typeof(T).IsValueType
                ? EqualityComparer<T>.Default.Equals(obj, default)
                : obj.Equals(null);
        }

        /// <summary>
        /// Depth-first: this object is set first, then each child's whole subtree in sibling order.
        /// </summary>
        public static void SetLayerRecursive(this Transform transform, int layer)
        {
            transform.gameObject.layer = layer;

            for (var i = 0; i < transform.childCount; i++)
                transform.GetChild(i).SetLayerRecursive(layer);
        }

        public static Transform ResetLocal(this Transform transform,
                                        bool local = true,
                                        bool position = true,
                                        bool rotation = true,
                                        bool scale = true)
        {
            if (local)
            {
                if (position) transform.localPosition = Vector3.zero;
                if (rotation) transform.localRotation = Quaternion.identity;
                if (scale) transform.localScale = Vector3.one;
            }
            else
            {
                if (position) transform.position = Vector3.zero;
                if (rotation) transform.rotation = Quaternion.identity;
                // World scale is read-only on Transform, so scale goes through localScale in this
                // branch too.
                if (scale) transform.localScale = Vector3.one;
            }


            return transform;
        }

        public static Vector3 IgnoreAxis(this Vector3 v, Vector3Axises ignoredAxis)
        {
            // For example, (1, 2, 3) with Y gives (1, 0, 3), and a value outside the three members
            // gives zero.
            switch (ignoredAxis)
            {
                case Vector3Axises.X:
                    return new Vector3(0, v.y, v.z);
                case Vector3Axises.Y:
                    return new Vector3(v.x, 0, v.z);
                case Vector3Axises.Z:
                    return new Vector3(v.x, v.y, 0);
                default:
                    return Vector3.zero;
            }
        }

        public enum Vector3Axises
        {
            X,
            Y,
            Z
        }

        public static Transform FindInactive(this Transform t, string name)
        {
            // Only direct children are checked, and the first exact name match wins; deeper
            // descendants are not searched.
            for (var i = 0; i < t.childCount; i++)
            {
                if (t.GetChild(i).name == name)
                    return t.GetChild(i);
            }

            return null;
        }

        public static Transform FindChildRecursive(this Transform t, string name)
        {
            var comp = t.FindInactive(name);

            // Direct children are checked first, then each child's subtree in order, stopping at
            // the first hit; the result is null when nothing matches.
            if (comp.IsNullOrDefault() && t.childCount > 0)
            {
                for (var i = 0; i < t.childCount; i++)
                {
                    if (comp.IsNullOrDefault())
                        comp = t.GetChild(i).FindChildRecursive(name);
                    else
                        break;
                }
            }

            return comp;
        }

        public static DateTime ConvertToData(this string value)
        {
            // The success flag is discarded, so text that fails to parse under the current culture
            // yields DateTime.MinValue.
            DateTime.TryParse(value, out var date);
            return date;
        }

        public static void CopyFrom(this RectTransform rt1, RectTransform rt2)
        {
            // Reparenting first, without keeping world position, makes the copied anchor values
            // relative to the same parent as rt2.
            rt1.transform.SetParent(rt2.transform.parent, false);
            rt1.anchorMin = rt2.anchorMin;
            rt1.anchorMax = rt2.anchorMax;
            rt1.anchoredPosition = rt2.anchoredPosition;
            rt1.sizeDelta = rt2.sizeDelta;
        }

        public static void SetCmpActiveSafe(this Behaviour cmp, bool isEnable)
        {
            if (cmp.IsNullOrDefault())
                return;

            cmp.enabled = isEnable;
        }
    }
}
