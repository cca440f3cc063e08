/*
 * Wraps Unity Addressables in one singleton that starts Addressables initialization when first
 * enabled. The public load and unload methods wait in AwaitInitAsync until initialization has
 * succeeded. Those waits, and asset loads, go through AwaitWithBlockAsync, which calls
 * BlockScreenForLoading and raises the busy flag that StillLoading reports. Assets loaded by
 * AssetReference are cached so later loads reuse them, and loaded scenes are tracked by name. It
 * also answers SpriteAtlasManager requests by loading atlases by tag.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.AddressableAssets.ResourceLocators;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using WELVIZA.ScreenLock;
using WELVIZA.Messages;
using SolroLix.Helpers;

public class AddressableManager : SingletonMonoBehaviour<AddressableManager>, IScreenLocker
{
    /// <summary>
    /// Keyed by the reference object; filled by LoadAssetAsync(AssetReference) after a load
    /// completes, and cleared one entry at a time by Release(AssetReference).
    /// </summary>
    private readonly Dictionary<AssetReference, Object> _cacheAssetReferences =
        new(11); // Default number of AssetReferences

    /// <summary>
    /// Maps a scene name to its loaded instance from the end of LoadSceneAsync until
    /// UnloadSceneAsync finishes; an entry makes a second load of that name throw.
    /// </summary>
    private readonly Dictionary<string, SceneInstance> _cacheLoadedScenes = new(3);

    /// <summary>
    /// Set only when InitializeAsync succeeds; AwaitInitAsync waits on it, so if initialization
    /// never succeeds, callers of the load methods keep waiting.
    /// </summary>
    private bool _isInited;
    private bool _isBusy;

    private void OnEnable()
    {
        if (!_isInited) InitializeAsync().Forget();
        SpriteAtlasManager.atlasRequested += OnAtlasRequested;
    }

    private void OnDisable()
    {
        SpriteAtlasManager.atlasRequested -= OnAtlasRequested;
    }

    public bool StillLoading()
    {
        return _isBusy;
    }

    public async UniTask<T> LoadAssetAsync<T>(AssetReference assetReference) where T : Object
    {
        // A cache hit returns before waiting for initialization and without blocking the screen;
        // the cast throws InvalidCastException if the cached object is not a T.
        if (_cacheAssetReferences.TryGetValue(assetReference, out Object cachedAsset)) return (T)cachedAsset;

        await AwaitInitAsync();

        Debug.Log("Load asset with guid " + assetReference.AssetGUID);

        AsyncOperationHandle<T> asyncHandle = assetReference.LoadAssetAsync<T>();

        // Checked right after the load starts, so a failure the handle already carries is thrown
        // before any screen blocking.
        if (asyncHandle.OperationException != null) throw asyncHandle.OperationException;

        var task = asyncHandle.ToUniTask();

        T asset = await AwaitWithBlockReturnableAsync(task);

        _cacheAssetReferences[assetReference] = asset;

        return asset;
    }

    /// <summary>
    /// Lets the asset type be inferred from a typed reference.
    /// </summary>
    public UniTask<T> LoadAssetAsync<T>(AssetReferenceT<T> assetReference) where T : Object
    {
        return LoadAssetAsync<T>((AssetReference) assetReference);
    }

    /// <summary>
    /// Unlike the AssetReference overload, results are not cached, so each call starts a new load.
    /// </summary>
    public async UniTask<T> LoadAssetAsync<T>(string key)
    {
        await AwaitInitAsync();

        Debug.Log("Loading addressable with key " + key);

        AsyncOperationHandle<T> asyncHandler = Addressables.LoadAssetAsync<T>(key);

        if (asyncHandler.OperationException != null) throw asyncHandler.OperationException;

        UniTask<T> task = asyncHandler.ToUniTask();

        return await AwaitWithBlockReturnableAsync(task);
    }

    /// <summary>
    /// The handle is returned with the data so the caller can later pass it to
    /// Release(AsyncOperationHandle).
    /// </summary>
    public async UniTask<(AsyncOperationHandle<IList<T>> handle, IList<T> data)> LoadAllAssetsAsync<T>(string key)
    {
        await AwaitInitAsync();

        Debug.Log("Loading all addressables with key " + key);

        AsyncOperationHandle<IList<T>> operationHandle = Addressables.LoadAssetsAsync<T>(key, _ => { });

        if (operationHandle.OperationException != null) throw operationHandle.OperationException;

        UniTask<IList<T>> task = operationHandle.ToUniTask();

        IList<T> data = await AwaitWithBlockReturnableAsync(task);
            
        return (operationHandle, data);
    }

    public async UniTask<SceneInstance> LoadSceneAsync(string sceneName, LoadSceneMode loadSceneMode)
    {
        if (_cacheLoadedScenes.ContainsKey(sceneName)) throw new System.Exception("Try load currentlyl loaded scene: " + sceneName);

        await AwaitInitAsync();

        AsyncOperationHandle<SceneInstance> asyncHandle =
            Addressables.LoadSceneAsync(sceneName, loadSceneMode, true);

        if (asyncHandle.OperationException != null) throw asyncHandle.OperationException;

        UniTask<SceneInstance> taskScene = asyncHandle.ToUniTask();
        // Progress is published in parallel, and the scene load itself is not wrapped in
        // AwaitWithBlockAsync, so the screen is blocked only while waiting for initialization.
        OnSceneDownloadProgressAsync(asyncHandle).Forget();

        SceneInstance scene = await taskScene;

        _cacheLoadedScenes[sceneName] = scene;
        
        return scene;
    }

    public async UniTask UnloadSceneAsync(string sceneName)
    {
        if (!_cacheLoadedScenes.TryGetValue(sceneName, out SceneInstance scene))
            throw new System.Exception("Try unload not loaded scene: " + sceneName);

        await AwaitInitAsync();

        AsyncOperationHandle<SceneInstance> asyncHandle = Addressables.UnloadSceneAsync(scene);

        if (asyncHandle.OperationException != null) throw asyncHandle.OperationException;

        UniTask<SceneInstance> taskScene = asyncHandle.ToUniTask();
        OnSceneDownloadProgressAsync(asyncHandle).Forget();

        await taskScene;
        // Removed only after the unload completes; if the await throws, the entry stays and the
        // name still counts as loaded.
        _cacheLoadedScenes.Remove(sceneName);
    }

    public void Release(AsyncOperationHandle handle)
    {
        Addressables.Release(handle);
    }

    public void Release(AssetReference reference)
    {
        // References not loaded through this class are ignored, so ReleaseAsset runs only for
        // cached ones.
        if (!_cacheAssetReferences.ContainsKey(reference)) return;

        _cacheAssetReferences.Remove(reference);

        reference.ReleaseAsset();
    }

    private async UniTask InitializeAsync()
    {
        UniTask<IResourceLocator> task = Addressables.InitializeAsync().ToUniTask();

        await task;

        switch (task.Status)
        {
            case UniTaskStatus.Succeeded:
                Debug.Log("Addressables init complete successful");
                _isInited = true;
                break;

            case UniTaskStatus.Faulted:
                Debug.Log("Addressables init failed");
                break;
        }
    }

    private void OnAtlasRequested(string atlasTag, System.Action<SpriteAtlas> callback)
    {
        Debug.Log("Requested atlas " + atlasTag);

        var handle = Addressables.LoadAssetAsync<SpriteAtlas>(atlasTag);
        // Blocks until the atlas is loaded because the callback must receive the atlas during this
        // call; when the result is null, the callback is not invoked.
        SpriteAtlas atlas = handle.WaitForCompletion();

        if (atlas != null)
        {
            callback(atlas);
            return;
        }

        Debug.Log("Requested atlas " + atlasTag + " not found");
    }

    private async UniTask OnSceneDownloadProgressAsync(AsyncOperationHandle handle)
    {
        while (!handle.IsDone)
        {
            // The percent is published each frame only while a download is still running; once the
            // download part is done, frames pass silently until the handle finishes.
            if (!handle.GetDownloadStatus().IsDone)
                new AddressableDownloadProgressMessage(handle.GetDownloadStatus().Percent).Publish();

            await UniTask.Yield();
        }
    }

    private UniTask AwaitInitAsync()
    {
        if (_isInited) return UniTask.CompletedTask;

        UniTask task = UniTask.WaitWhile(() => !_isInited);

        return AwaitWithBlockAsync(task);
    }

    private async UniTask AwaitWithBlockAsync(UniTask task)
    {
        this.BlockScreenForLoading();

        _isBusy = true;

        try
        {
            await task;
        }
        finally
        {
            // Reset in finally so that a faulted task still clears the flag and unblocks the
            // screen.
            _isBusy = false;

            this.UnBlockScreenForLoading();
        }
    }

    private async UniTask<T> AwaitWithBlockReturnableAsync<T>(UniTask<T> task)
    {
        // Preserved, so the result can be read again after the await below has consumed the task.
        task = task.Preserve();

        await AwaitWithBlockAsync(task);

        // AwaitWithBlockAsync has already waited for completion, so this reads the finished result
        // without blocking.
        return task.GetAwaiter().GetResult();
    }
}
