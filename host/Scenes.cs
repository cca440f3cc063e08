// The scenes the game loads by name: each is a short builder of its root objects and components; SceneFiller
// fills the serialized references that a scene file would hold and the builder does not name.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using WELVIZA;
using WELVIZA.ScreenLock;

namespace Host
{
    public static class Scenes
    {
        public const string Boot = "Boot";

        private static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>
        {
            [Boot] = BuildBoot,
            ["MainMenu"] = () => { },
            ["PersistensManager"] = () => { },
        };

        public static bool Exists(string name) => _builders.ContainsKey(name);

        public static Action Builder(string name) => _builders[name];

        /// <summary>Makes every scene but the boot scene loadable through Addressables.</summary>
        public static void Register()
        {
            foreach (var pair in _builders)
                if (pair.Key != Boot)
                    Addressables.RegisterScene(pair.Key, pair.Value);
        }

        /// <summary>The first scene: the camera, the event system, the loading screen and the loader of the other scenes.</summary>
        private static void BuildBoot()
        {
            new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            new GameObject("EventSystem", typeof(EventSystem));
            var loading = new GameObject("LoadingScreen", typeof(LoadingScreen));
            SceneFiller.Fill(loading);
            loading.transform.Find("_bloker").gameObject.SetActive(false);
            new GameObject("AddressableManager", typeof(AddressableManager));
            new GameObject("SceneLoader", typeof(SceneLoader));
        }
    }
}
