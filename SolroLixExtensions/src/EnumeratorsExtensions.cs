using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

namespace SolroLix.Extensions
{
    public static class EnumeratorsExtensions
    {
        /// <summary>
        /// Joins all items of the collection into one string.
        /// </summary>
        /// <param name="format">Format applied to each item</param>
        /// <returns>String that consists of each item in the collection in the provided format</returns>
        public static string GetAsString<T>(this IEnumerable<T> enumerator, string format = "{0}") => enumerator.Aggregate(string.Empty, (current, item) => current + string.Format(format, item));

        /// <summary>
        /// Joins all items of the array into one string.
        /// </summary>
        /// <returns>String that consists of each item in the array in the provided format</returns>
        public static string GetAsString(this System.Array array, string format = "{0}") => array.Cast<object>().Aggregate(string.Empty, (current, item) => current + string.Format(format, item));
        
        /// <summary>
        /// static method to find random element from collection
        /// </summary>
        /// <returns>Random element of collection</returns>
        public static T GetRandom<T>(this IEnumerable<T> array)
        {
            if (array.IsNullOrDefault())
                return default;

            // Enumerates the source once, so a lazy sequence is not run twice.
            var items = array.ToArray();
            // The int overload of Random.Range excludes its upper bound, so the index runs from 0
            // to Length-1.
            return items.Length > 0 ? items[UnityEngine.Random.Range(0, items.Length)] : default;
        }
        
        
        /// <summary>
        /// static method to find only unique elements of the collection
        /// </summary>
        /// <returns>Collection that consists only of unique items</returns>
        public static IEnumerable<T> GetOnlyUniq<T>(this IEnumerable<T> array)
        {
            // The order is not kept. Equality follows the default comparer for T.
            var hs = new HashSet<T>();
            
            foreach (var item in array)
                hs.Add(item);
            
            return hs;
        }
        
        /// <summary>
        /// Remove all NULL elements from the enum. 
        /// </summary>
        public static IEnumerable<T> RemoveNull<T>(this IEnumerable<T> enumeration)
        {
            if (enumeration.IsNullOrDefault())
                return null;

            var clearedEnumeration = new List<T>();

            using (var enumerator = enumeration.GetEnumerator())
                while (enumerator.MoveNext())
                {
                    // Destroyed Unity objects are dropped too, and so are default values of value
                    // types, such as 0 for ints.
                    if (!enumerator.Current.IsNullOrDefault()) 
                        clearedEnumeration.Add(enumerator.Current);
                }

            return clearedEnumeration;
        }

        public static void ForAll<T>(this IEnumerable<T> enumeration, Action<T> action)
        {
            using (var enumerator = enumeration.GetEnumerator())
                while (enumerator.MoveNext())
                    action?.Invoke(enumerator.Current);
        }

        public static IEnumerable<T> SubArray<T>(this T[] data, int index, int length)
        {
            // Throws if index plus length runs past the end of data.
            var result = new T[length];
            Array.Copy(data, index, result, 0, length);
            return result;
        }

        public static IList<T> GetAsArray<T>(this IEnumerable<T> items, int slotAmount)
        {
            var array = new T[slotAmount];
            var index = 0;
            foreach (var item in items)
                array[index++] = item;

            return array;
        }
    }
}
