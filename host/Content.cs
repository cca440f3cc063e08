// The game's data assets (prototypes, articles, collections...): a small content set registered with the
// Addressables stand-in by GUID, address and label. Art and sound are blank placeholders.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static class Content
    {
        public const int MainSceneId = 194;
        public const string MainSceneName = "Main";

        public static List<GameSceneSO> Scenes { get; } = new List<GameSceneSO>();

        public static void Register()
        {
            Scenes.Clear();
            Scenes.Add(Scene(MainSceneId, MainSceneName));
        }

        private static GameSceneSO Scene(int id, string name)
        {
            var scene = ScriptableObject.CreateInstance<GameSceneSO>();
            scene.Initialize(id, name, name, "", null);
            scene.name = name;
            scene.IsAddressableScene = true;
            return scene;
        }
    }
}
