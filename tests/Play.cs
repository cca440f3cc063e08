using System.IO;
using UnityEngine;

namespace Tests
{
    /// <summary>Starts the game as host/ does, in a data dir of its own.</summary>
    public static class Play
    {
        public static string NewDataDir() =>
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "welviza-tests", Path.GetRandomFileName())).FullName;

        public static string Start(string scene = null, string server = null)
        {
            var data = NewDataDir();
            Host.Launcher.Start(data, server, scene);
            return data;
        }

        public static bool SceneLoaded(string name) => SceneManagerOf(name).isLoaded;

        private static UnityEngine.SceneManagement.Scene SceneManagerOf(string name) =>
            UnityEngine.SceneManagement.SceneManager.GetSceneByName(name);
    }
}
