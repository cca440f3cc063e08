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

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Engine.activeScene = scene.data;
            return true;
        }
    }
}
