/*
 * Extension methods routing addressable loading and releasing through the AddressableManager
 * singleton, which must exist when they are called.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using SolroLix.Helpers;
using SolroLix.Extensions;

namespace WELVIZA.Architecture.Addressables
{
    public static class AssetReferenceExtensions
    {
        public static UniTask<T> LoadAsync<T>(this AssetReference reference) where T : Object
        {
            return SingletonMonoBehaviour<AddressableManager>.Instance.LoadAssetAsync<T>(reference);
        }

        public static async UniTask<T[]> LoadAsync<T>(this IEnumerable<AssetReferenceT<T>> references)
            where T : Object
        {
            // Select is lazy; WhenAll enumerates it once, starting every load before any is
            // awaited, and its result array keeps the order of the input references.
            var tasks = references.Select(reference => reference.LoadAsync<T>());
            var whenAllTask = UniTask.WhenAll(tasks);
            await whenAllTask;
            return whenAllTask.GetAwaiter().GetResult();
        }

        public static void Release(this AsyncOperationHandle handle)
        {
            SingletonMonoBehaviour<AddressableManager>.Instance.Release(handle);
        }

        public static void Release(this AssetReference reference)
        {
            SingletonMonoBehaviour<AddressableManager>.Instance.Release(reference);
        }

        public static void Release(this IEnumerable<AssetReference> references)
        {
            // Each reference is released one at a time through the singleton; an empty collection
            // does nothing.
            foreach (var reference in references)
            {
                reference.Release();
            }   
        }

        public static bool IsHaveGuid(this AssetReference reference)
        {
            // True only when the reference carries a non-empty asset GUID.
            return !Extensions.StringExtensions.IsNullOrEmpty(reference.AssetGUID);
        }
    }
}
