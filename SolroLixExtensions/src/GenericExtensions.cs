using System;
using UnityEngine;

namespace SolroLix.Extensions
{
    public static class GenericExtensions
    {
        public static T FindComponentOrInChild<T>(this GameObject t) where T : Component
        {
            // Guards against a destroyed GameObject, which would otherwise throw on .transform.
            if (t.IsNullOrDefault())
                return null;

            return t.transform.FindComponentOrInChild<T>();
        }

        public static T FindComponentOrInChild<T>(this Transform t) where T : Component
        {
            var comp = t.GetComponent<T>();

            if(comp.IsNullOrDefault() && t.childCount > 0)
            {
                for (var i = 0; i < t.childCount; i++)
                {
                    // Depth-first: the whole subtree of one child is searched before moving on to
                    // the next child.
                    if(comp.IsNullOrDefault())
                        comp = t.GetChild(i).FindComponentOrInChild<T>();
                    else
                        break;
                }
            }

            return comp;
        }

        /// <summary>
        /// Adds a component of type T to the game object unless it already has one.
        /// </summary>
        /// <returns>Found or new added component</returns>
        public static T AddComponentOnce<T>(this GameObject go) where T : Component
        {
            var result = go.GetComponent<T>();

            // A destroyed component also counts as missing, so a new one is added.
            if (result.IsNullOrDefault())
                result = go.AddComponent<T>();

            return result;
        }

        /// <summary>
        /// Equivalent of "You should always test a reference to an UnityEngine.Object for null (e.g. if (go == null) ...)."
        /// https://docs.unity3d.com/ScriptReference/MonoBehaviour-tag.html
        /// </summary>
        /// <param name="cmp">Variable to check</param>
        /// <param name="action">action/delegate/method that should call if var is not null</param>
        /// <param name="fallbackAction">Method that should be called if variable is null</param>
        /// <returns>The checked variable</returns>
        public static T DoWithSafe<T>(this T cmp, Action<T> action, Action fallbackAction = null)
        {
            // Default values of value types also go to the fallback, for example 0 for an int.
            if (cmp.IsNullOrDefault())
                fallbackAction?.Invoke();
            else
                action?.Invoke(cmp);
        
            return cmp;
        }

        public static T As<T>(this object cmp, Action<T> success = null, Action unsuccessfully = null)
        {
            // For a value type T, a null input fails the check and returns default.
            if (cmp is T)
            {
                var result = (T) cmp; 
                success?.Invoke(result);
                return result;
            }
            
            unsuccessfully?.Invoke();

            return default;
        }
    }
}
