/*
 * Disposable pairing of an addressable reference with the asset loaded from it: CreateAsync awaits
 * the load and returns the scope, and Dispose drops the object and releases the reference.
 */
using Cysharp.Threading.Tasks;
using System;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace WELVIZA.Architecture.Addressables
{
    /// <summary>
    /// Being a struct, each copy holds its own fields, so Dispose clears only the copy it is called
    /// on while releasing the shared reference.
    /// </summary>
    public struct AssetReferenceAsyncScope<T> : IDisposable where T: UnityEngine.Object
    {
        private AssetReferenceT<T> _reference;
        private T _loadedObject;

        public T LoadedObject => _loadedObject;

        public static async UniTask<AssetReferenceAsyncScope<T>> CreateAsync(AssetReferenceT<T> reference)
        {
            var loadedObject = await reference.LoadAsync<T>();
            return new AssetReferenceAsyncScope<T>(reference, loadedObject);
        }
        
        private AssetReferenceAsyncScope(AssetReferenceT<T> reference, T obj)
        {
            _reference = reference;
            _loadedObject = obj;
        }

        public void Dispose()
        {
            _loadedObject = null;
            _reference.Release();
            _reference = null;
        }
    }
}
