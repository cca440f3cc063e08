// Stand-in for Unity's Addressables package: assets and scenes loaded by key, GUID or label from a content
// registry that the host fills (RegisterAsset, RegisterScene); operations finish in a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine.AddressableAssets.ResourceLocators;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        private sealed class Entry
        {
            internal object asset;
            internal string guid, address;
            internal string[] labels;
        }

        private static readonly List<Entry> _assets = new List<Entry>();
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();

        /// <summary>Stand-in only: makes an asset loadable by its GUID, its address and its labels.</summary>
        public static void RegisterAsset(object asset, string guid, string address = null, params string[] labels) =>
            _assets.Add(new Entry { asset = asset, guid = guid, address = address, labels = labels ?? new string[0] });

        /// <summary>Stand-in only: a scene, by name (and GUID), with the builder that makes its objects.</summary>
        public static void RegisterScene(string name, Action build, string guid = null)
        {
            _scenes[name] = build;
            Engine.sceneBuilders[name] = build;
            if (guid == null) return;
            _scenes[guid] = build;
            _sceneNames[guid] = name;
        }

        private static readonly Dictionary<string, string> _sceneNames = new Dictionary<string, string>();

        /// <summary>Stand-in only: forgets every registered asset and scene.</summary>
        public static void ClearRegistry()
        {
            _assets.Clear();
            _scenes.Clear();
            Engine.sceneBuilders.Clear();
            _sceneNames.Clear();
        }

        private static string KeyOf(object key) => key is AssetReference r ? r.AssetGUID : key?.ToString();

        private static IEnumerable<Entry> Find(object key)
        {
            var k = KeyOf(key);
            return _assets.Where(e => e.guid == k || e.address == k || e.labels.Contains(k));
        }

        public static AsyncOperationHandle<IResourceLocator> InitializeAsync() =>
            AsyncOperationHandle<IResourceLocator>.Later(() => new Locator());

        public static AsyncOperationHandle<T> LoadAssetAsync<T>(object key) => AsyncOperationHandle<T>.Later(() =>
        {
            var found = Find(key).Select(e => e.asset).OfType<T>().ToList();
            if (found.Count == 0) throw new InvalidKeyException(key, typeof(T));
            return found[0];
        });

        public static AsyncOperationHandle<IList<T>> LoadAssetsAsync<T>(object key, Action<T> callback) => AsyncOperationHandle<IList<T>>.Later(() =>
        {
            var found = Find(key).Select(e => e.asset).OfType<T>().ToList();
            if (found.Count == 0) throw new InvalidKeyException(key, typeof(T));
            foreach (var item in found) callback?.Invoke(item);
            return (IList<T>) found;
        });

        /// <summary>
        /// activateOnLoad and priority are ignored in this stub, so the scene is always active once
        /// loaded, unlike Unity, where activateOnLoad false holds it back until
        /// SceneInstance.ActivateAsync.
        /// </summary>
        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100) =>
            AsyncOperationHandle<SceneInstance>.Later(() =>
            {
                var k = KeyOf(key);
                if (!_scenes.TryGetValue(k, out var build)) throw new InvalidKeyException(key, typeof(SceneInstance));
                if (loadMode == LoadSceneMode.Single)
                    foreach (var s in Engine.scenes.Where(s => s != Engine.dontDestroyScene).ToList())
                        Engine.UnloadScene(new Scene(s));
                var scene = Engine.LoadScene(_sceneNames.TryGetValue(k, out var n) ? n : k, build);
                if (loadMode == LoadSceneMode.Single) SceneManager.SetActiveScene(scene);
                return new SceneInstance(scene);
            });

        /// <summary>
        /// autoReleaseHandle is ignored in this stub, unlike Unity, which releases the handle after
        /// the unload when it is true.
        /// </summary>
        public static AsyncOperationHandle<SceneInstance> UnloadSceneAsync(SceneInstance scene, bool autoReleaseHandle = true) =>
            AsyncOperationHandle<SceneInstance>.Later(() =>
            {
                Engine.UnloadScene(scene.Scene);
                return scene;
            });

        /// <summary>
        /// Does nothing in this stub, unlike Unity's Addressables.Release, which lowers the
        /// reference count of the loaded object and can unload it.
        /// </summary>
        public static void Release<T>(T obj) { }

        /// <summary>The handle and its copies are no longer valid.</summary>
        public static void Release(AsyncOperationHandle handle)
        {
            if (handle.op != null) handle.op.released = true;
        }

        private sealed class Locator : IResourceLocator
        {
            public string LocatorId => "stand-in";
        }
    }

    public class InvalidKeyException : Exception
    {
        public InvalidKeyException(object key, Type type) : base($"No asset for key '{key}' of type {type.Name}") { }
    }

    [Serializable]
    public class AssetReference
    {
        [SerializeField] private string m_AssetGUID = "";

        public AssetReference() { }

        public AssetReference(string guid) => m_AssetGUID = guid;

        public virtual string AssetGUID => m_AssetGUID;
        public object RuntimeKey => m_AssetGUID;
        public bool RuntimeKeyIsValid() => !string.IsNullOrEmpty(m_AssetGUID);
        public Object Asset { get; private set; }
        public AsyncOperationHandle OperationHandle { get; private set; }

        public AsyncOperationHandle<T> LoadAssetAsync<T>()
        {
            var handle = Addressables.LoadAssetAsync<T>(this);
            OperationHandle = handle;
            handle.Completed += h => Asset = h.Result as Object;
            return handle;
        }

        public AsyncOperationHandle<SceneInstance> LoadSceneAsync(LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true) =>
            Addressables.LoadSceneAsync(this, loadMode, activateOnLoad);

        public void ReleaseAsset()
        {
            // Only clears the two fields in this stub; Unity's ReleaseAsset also releases the load
            // handle through Addressables.Release, so here the old handle stays valid.
            Asset = null;
            OperationHandle = default;
        }

        public override string ToString() => "[" + m_AssetGUID + "]";
    }

    [Serializable]
    public class AssetReferenceT<TObject> : AssetReference where TObject : Object
    {
        public AssetReferenceT(string guid) : base(guid) { }
    }

    [Serializable]
    public class AssetReferenceGameObject : AssetReferenceT<GameObject>
    {
        public AssetReferenceGameObject(string guid) : base(guid) { }
    }
}

namespace UnityEngine.AddressableAssets.ResourceLocators
{
    public interface IResourceLocator
    {
        string LocatorId { get; }
    }
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    public readonly struct SceneInstance
    {
        public SceneInstance(Scene scene) => Scene = scene;
        public Scene Scene { get; }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    public struct DownloadStatus
    {
        public long TotalBytes, DownloadedBytes;
        public bool IsDone;
        /// <summary>
        /// Ignores the byte counts in this stub; Unity derives the share from DownloadedBytes and
        /// TotalBytes.
        /// </summary>
        public float Percent => IsDone ? 1 : 0;
    }

    internal class Operation
    {
        internal bool released;
    }

    internal sealed class Operation<T> : Operation
    {
        internal readonly TaskCompletionSource<T> source = new TaskCompletionSource<T>();
        internal T result;
        internal Exception error;
        internal bool done;
        internal Func<T> work;
        internal event Action<AsyncOperationHandle<T>> completed;

        internal void Run()
        {
            if (done) return;
            try { result = work(); }
            catch (Exception e) { error = e; }
            done = true;
            if (error != null)
            {
                Debug.LogException(error);
                source.TrySetException(error);
            }
            else source.TrySetResult(result);
            completed?.Invoke(new AsyncOperationHandle<T>(this));
        }
    }

    public readonly struct AsyncOperationHandle<TObject>
    {
        internal readonly Operation<TObject> op;

        internal AsyncOperationHandle(Operation<TObject> op) => this.op = op;

        /// <summary>An operation whose work runs in the next frame.</summary>
        internal static AsyncOperationHandle<TObject> Later(Func<TObject> work)
        {
            var op = new Operation<TObject> { work = work };
            Engine.NextFrame(op.Run);
            return new AsyncOperationHandle<TObject>(op);
        }

        public bool IsValid() => op != null && !op.released;
        public bool IsDone => op?.done ?? false;
        public TObject Result => op is null ? default : op.result;
        public Exception OperationException => op?.error;
        public AsyncOperationStatus Status => op is null || !op.done ? AsyncOperationStatus.None : op.error is null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
        /// <summary>
        /// Only 0 or 1 in this stub, unlike Unity, which reports fractional progress while the
        /// operation runs.
        /// </summary>
        public float PercentComplete => IsDone ? 1 : 0;
        public Task<TObject> Task => op.source.Task;
        /// <summary>
        /// Always reports a finished download of zero bytes in this stub, unlike Unity, which
        /// reports the actual download size and progress.
        /// </summary>
        public DownloadStatus GetDownloadStatus() => new DownloadStatus { IsDone = true };

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add
            {
                if (op.done) value(this);
                else op.completed += value;
            }
            remove => op.completed -= value;
        }

        /// <summary>Finishes the operation now, as Unity's WaitForCompletion blocks until it is done.</summary>
        public TObject WaitForCompletion()
        {
            op.Run();
            return op.result;
        }

        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> h) =>
            new AsyncOperationHandle(() => h.IsDone, () => h.OperationException, () => h.Result, h.op?.source.Task, h.op);
    }

    public readonly struct AsyncOperationHandle
    {
        private readonly Func<bool> _isDone;
        private readonly Func<Exception> _error;
        private readonly Func<object> _result;
        internal readonly Task task;
        internal readonly Operation op;

        internal AsyncOperationHandle(Func<bool> isDone, Func<Exception> error, Func<object> result, Task task, Operation op)
        {
            this.op = op;
            _isDone = isDone;
            _error = error;
            _result = result;
            this.task = task;
        }

        public bool IsValid() => _isDone != null && !(op?.released ?? false);
        public bool IsDone => _isDone?.Invoke() ?? false;
        public object Result => _result?.Invoke();
        public Exception OperationException => _error?.Invoke();
        public DownloadStatus GetDownloadStatus() => new DownloadStatus { IsDone = true };
    }
}

namespace Cysharp.Threading.Tasks
{
    using System.Runtime.CompilerServices;

    public static class AddressablesAsyncExtensions
    {
        public static UniTask<T> ToUniTask<T>(this AsyncOperationHandle<T> handle) => new UniTask<T>(handle.Task);
        public static TaskAwaiter<T> GetAwaiter<T>(this AsyncOperationHandle<T> handle) => handle.Task.GetAwaiter();
        public static UniTask ToUniTask(this AsyncOperationHandle handle) => new UniTask(handle.task);
        public static TaskAwaiter GetAwaiter(this AsyncOperationHandle handle) => (handle.task ?? Task.CompletedTask).GetAwaiter();
    }
}
