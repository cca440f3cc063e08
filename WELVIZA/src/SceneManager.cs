using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using WELVIZA.Messages;
using SolroLix.Architecture;
using SolroLix.Helpers;

/// <summary>
/// The game's scene loader: one location at a time, with its interface scene, by GameSceneSO. Publishes
/// LaunchSceneMessage when a load starts, UnloadSceneMessage for the scene it replaces and LoadedSceneMessage
/// once the new one is there.
/// </summary>
public class SceneManager : SingletonMonoBehaviour<SceneManager>
{
    [SerializeField] private List<GameSceneSO> _scenes = new List<GameSceneSO>();

    private readonly List<GameSceneSO> _loadedScenes = new List<GameSceneSO>();
    private GameSceneSO _currentScene;
    private GameSceneSO _loadingScene;

    /// <summary>
    /// Unity's active scene; the game's class hides Unity's SceneManager in the global namespace.
    /// </summary>
    public static Scene GetActiveScene() => UnityEngine.SceneManagement.SceneManager.GetActiveScene();

    public GameSceneSO GetSceneByID(int sceneId) => _scenes.FirstOrDefault(scene => scene.Id == sceneId);

    public void LoadScene(int sceneId, BaseTransition transition = null)
    {
        var scene = GetSceneByID(sceneId);
        if (scene == null)
        {
            Debug.LogError($"[{GetType()}] No scene with id {sceneId}");
            return;
        }
        LoadScene(scene, transition);
    }

    /// <summary>
    /// A scene asked for again while it loads (a location task activated again as its quest line is) is loaded once.
    /// </summary>
    public void LoadScene(GameSceneSO scene, BaseTransition transition = null)
    {
        if (scene == _loadingScene)
        {
            return;
        }
        LoadSceneAsync(scene, transition).Forget();
    }

    private async UniTask LoadSceneAsync(GameSceneSO scene, BaseTransition transition)
    {
        _loadingScene = scene;
        new LaunchSceneMessage(scene).Publish();
        var shownTransition = transition != null ? Instantiate(transition) : null;
        if (shownTransition != null)
        {
            await UniTask.WaitUntil(() => shownTransition.IsCovered);
        }

        if (_currentScene != null)
        {
            new UnloadSceneMessage(_currentScene).Publish();
        }
        foreach (var loaded in _loadedScenes.ToList())
        {
            await UnloadAsync(loaded);
        }

        await LoadAsync(scene);
        if (scene.InterfaceScene != null)
        {
            await LoadAsync(scene.InterfaceScene);
        }
        _currentScene = scene;
        _loadingScene = null;

        if (scene.NeedSaveLocation && DataProvider.Instance != null)
        {
            DataProvider.Instance.SetLastLocationInSaveData(scene);
        }
        if (shownTransition != null)
        {
            shownTransition.OnSceneLoaded();
        }
        new LoadedSceneMessage(scene).Publish();
    }

    private async UniTask LoadAsync(GameSceneSO scene)
    {
        if (scene.IsAddressableScene)
        {
            await AddressableManager.Instance.LoadSceneAsync(scene.AssetName, LoadSceneMode.Additive);
        }
        else
        {
            await UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scene.AssetName, LoadSceneMode.Additive);
        }
        _loadedScenes.Add(scene);
    }

    private async UniTask UnloadAsync(GameSceneSO scene)
    {
        _loadedScenes.Remove(scene);
        if (scene.IsAddressableScene)
        {
            await AddressableManager.Instance.UnloadSceneAsync(scene.AssetName);
        }
        else
        {
            await UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(scene.AssetName);
        }
    }
}
