/*
 * Loads scenes additively through Addressables: the MainMenu scene on start and the
 * PersistensManager scene once on request. It also unloads the kept MainMenu instance when asked.
 */
using Cysharp.Threading.Tasks;
using System;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;
using SolroLix.Extensions;

namespace WELVIZA
{
    public class SceneLoader : MonoBehaviour
    {
        private const string LOGIN_SCENE = "MainMenu";
        private const string MANAGERS_SCENE = "PersistensManager";

        private bool _isManagersSceneLoaded;
        private SceneInstance _loginSceneInstance;

        private void Start()
        {
            StartAsync().Forget();
        }

        private async UniTask StartAsync()
        {
            // Waits one frame before loading, and Start does not await this task, so Start returns
            // at once.
            await UniTask.Yield();
            _loginSceneInstance = await Addressables.LoadSceneAsync(LOGIN_SCENE, LoadSceneMode.Additive);
        }

        public async UniTask LoadingManagersAsync()
        {
            if (_isManagersSceneLoaded)
            {
                return;
            }
            await AwaitLoadingSceneAsync(MANAGERS_SCENE);
            // Set only after the load completes, and later calls then return at once.
            _isManagersSceneLoaded = true;
        }

        public async UniTask UnLoadLoginAsync()
        {
            // The instance stays default until the MainMenu load in StartAsync has finished, so an
            // earlier call unloads nothing.
            if (!_loginSceneInstance.IsNullOrDefault())
            {
                await Addressables.UnloadSceneAsync(_loginSceneInstance);
            }
        }

        private async UniTask AwaitLoadingSceneAsync(string sceneName)
        {
            var time = Time.realtimeSinceStartup;
            await Addressables.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            // Logs elapsed real time: a load started at 2.0 and done at 3.5 logs 1.5 sec.
            Debug.LogWarning($"{sceneName} was loaded for [{Time.realtimeSinceStartup - time}] sec");
        }
    }
}
