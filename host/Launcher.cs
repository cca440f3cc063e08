// Starts the game as Unity's player does: the [RuntimeInitializeOnLoadMethod]s, then the first scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// Each Start call resets the engine and the game's statics, registers content and scenes, and
    /// runs the RuntimeInitializeOnLoadMethod methods around the load of the first scene.
    /// </summary>
    public static class Launcher
    {
        /// <summary>The game server's base URI, which the network config of the login scene points at.</summary>
        public static string Server { get; private set; }

        public static void Start(string dataDir, string server = null, string scene = null)
        {
            // Resetting the engine and statics first lets Start run again in the same process as
            // if it were a fresh launch.
            Engine.Reset();
            ReloadStatics();
            Engine.PersistentDataPath = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(Engine.PersistentDataPath);
            // Without a server argument, the default is the local address on port 5080.
            Server = server ?? "http://127.0.0.1:5080/";
            Addressables.ClearRegistry();
            Content.Register();
            Scenes.Register();

            // Every load type except AfterSceneLoad runs here, before any scene exists, in the
            // order given by Order.
            RunInitializers(t => t != RuntimeInitializeLoadType.AfterSceneLoad);
            var first = scene ?? Scenes.Boot;
            // For an unknown scene, the error is logged and Start returns before the
            // AfterSceneLoad initializers run.
            if (!Scenes.Exists(first))
            {
                Debug.LogError($"Unknown scene '{first}'");
                return;
            }
            // The scene is built by its registered builder and made the active scene before the
            // remaining initializers run.
            UnityEngine.SceneManagement.SceneManager.SetActiveScene(Engine.LoadScene(first, Scenes.Builder(first)));
            RunInitializers(t => t == RuntimeInitializeLoadType.AfterSceneLoad);
        }

        /// <summary>
        /// This holds each mutable static field of the game's assembly with the value it had on the
        /// first Start.
        /// </summary>
        private static List<(FieldInfo field, object value)> _firstStatics;
        /// <summary>
        /// These readonly static fields are restored by refilling their object, since the field
        /// itself cannot be reassigned.
        /// </summary>
        private static List<FieldInfo> _ownReadonlyStatics;

        /// <summary>
        /// As Unity's domain reload at each start: the game's static fields get back the values they had first, and an
        /// object of the game's own in a readonly one (a cache of saved data) the fields of a new one.
        /// </summary>
        private static void ReloadStatics()
        {
            // Only the first call takes the snapshot. Every later call restores from it.
            if (_firstStatics == null)
            {
                const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                var game = typeof(WELVIZA.SceneLoader).Assembly;
                // Constants are skipped, and so are types with open generic parameters, whose
                // static fields cannot be read without type arguments.
                var fields = game.GetTypes().Where(t => !t.ContainsGenericParameters).SelectMany(t => t.GetFields(flags)).Where(f => !f.IsLiteral).ToList();
                _firstStatics = fields.Where(f => !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToList();
                // A readonly field is refilled only if its type is a class from the game's
                // assembly with a parameterless constructor.
                _ownReadonlyStatics = fields.Where(f => f.IsInitOnly && f.FieldType.Assembly == game && f.FieldType.IsClass
                    && f.FieldType.GetConstructor(Type.EmptyTypes) != null).ToList();
            }
            foreach (var (field, value) in _firstStatics) field.SetValue(null, value);
            foreach (var field in _ownReadonlyStatics)
            {
                var current = field.GetValue(null);
                var fresh = Activator.CreateInstance(current.GetType());
                // Copying a fresh instance's fields into the existing object returns it to its
                // constructed state while keeping the same reference.
                foreach (var f in current.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(current, f.GetValue(fresh));
            }
        }

        private static void RunInitializers(Func<RuntimeInitializeLoadType, bool> which)
        {
            var game = typeof(WELVIZA.SceneLoader).Assembly;
            // Both the game's assembly and every assembly it references are searched.
            var methods = game.GetReferencedAssemblies().Select(Assembly.Load).Append(game)
                .SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Select(m => (m, a: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()))
                .Where(x => x.a != null && which(x.a.loadType))
                .OrderBy(x => Order(x.a.loadType))
                .ToList();
            foreach (var (m, _) in methods) m.Invoke(null, null);
        }

        /// <summary>
        /// Any load type not listed, such as AfterSceneLoad, sorts last with 4.
        /// </summary>
        private static int Order(RuntimeInitializeLoadType t) => t switch
        {
            RuntimeInitializeLoadType.SubsystemRegistration => 0,
            RuntimeInitializeLoadType.AfterAssembliesLoaded => 1,
            RuntimeInitializeLoadType.BeforeSplashScreen => 2,
            RuntimeInitializeLoadType.BeforeSceneLoad => 3,
            _ => 4
        };
    }
}
