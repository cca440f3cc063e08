// Stand-in for Unity Visual Scripting (Unity.VisualScripting): the two extension methods the game calls.
using System.Collections.Generic;
using UnityEngine;

namespace Unity.VisualScripting
{
    public static class ComponentHolderProtocol
    {
        /// <summary>Adds the component to the object's GameObject (the object itself or a component's).</summary>
        public static T AddComponent<T>(this Object uo) where T : Component => (uo is GameObject g ? g : ((Component) uo).gameObject).AddComponent<T>();
    }

    public static class LinqUtility
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items) collection.Add(item);
        }
    }
}
