// Stand-in for Unity's engine (UnityEngine.SceneManagement): the loaded scenes.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static int sceneCount => Engine.scenes.Count(s => s != Engine.dontDestroyScene);
        public static Scene GetActiveScene() => new Scene(Engine.activeScene);
        public static Scene GetSceneAt(int index) => new Scene(Engine.scenes.Where(s => s != Engine.dontDestroyScene).ElementAt(index));
        public static Scene GetSceneByName(string name) => new Scene(Engine.scenes.FirstOrDefault(s => s.name == name));

        /// <summary>Loads a scene of the build by name, with the builder registered for it, in the next frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // In this stub an unknown name still gives an operation that completes, unlike Unity,
            // which returns null.
            var op = new AsyncOperation();
            Engine.NextFrame(() =>
            {
                if (!Engine.sceneBuilders.TryGetValue(sceneName, out var build)) Debug.LogError($"Scene '{sceneName}' couldn't be loaded");
                else
                {
                    if (mode == LoadSceneMode.Single)
                        foreach (var s in Engine.scenes.Where(s => s != Engine.dontDestroyScene).ToList()) Engine.UnloadScene(new Scene(s));
                    var scene = Engine.LoadScene(sceneName, build);
                    if (mode == LoadSceneMode.Single) SetActiveScene(scene);
                }
                op.Complete();
            });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.NextFrame(() =>
            {
                Engine.UnloadScene(GetSceneByName(sceneName));
                op.Complete();
            });
            return op;
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Engine.activeScene = scene.data;
            return true;
        }
    }
}
