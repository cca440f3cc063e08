// The game's data assets (prototypes, articles, collections...): a small content set registered with the
// Addressables stand-in by GUID, address and label. Art and sound are blank placeholders.
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using WELVIZA.Sounds;
using WELVIZA.Windows;

namespace Host
{
    public static partial class Content
    {
        /// <summary>
        /// Character creation and the cutscene scene load this scene by this id, and Scenes is
        /// searched by it.
        /// </summary>
        public const int MainSceneId = 194;
        public const string MainSceneName = "Main";

        /// <summary>
        /// Register fills this list. The core adds the main scene and the area hooks append their
        /// own, so lookups go by Id, not by index.
        /// </summary>
        public static List<GameSceneSO> Scenes { get; } = new List<GameSceneSO>();

        /// <summary>The settings window: a volume slider for each channel and a close button.</summary>
        public static WindowPrototype SettingsWindow { get; private set; }

        public static AudioMixer Mixer { get; private set; }

        /// <summary>A channel of the mixer for every sound type, its volume in decibels from -80 to 0.</summary>
        public static SoundChannelConfig[] SoundChannels { get; private set; }

        /// <summary>The player's skeleton, with the animations the player plays.</summary>
        public static SkeletonDataAsset PlayerSkeleton { get; private set; }

        /// <summary>
        /// Builds the core assets before the area hooks, because the hooks read them. For example,
        /// RegisterCustomization adds skins and an animation to PlayerSkeleton and appends its
        /// scene to Scenes.
        /// </summary>
        public static void Register()
        {
            // Clearing keeps the same list instance but drops the scenes of an earlier call, so a
            // second Register does not list each scene twice.
            Scenes.Clear();
            Scenes.Add(Scene(MainSceneId, MainSceneName));

            var settings = Engine.NewPrefab("SettingsWindow").AddComponent<SettingsUI>();
            // These slider names match three of the four sound types below; TopSound gets a
            // channel but no slider.
            settings.Set("_backgroundSlider", Build.Child<Slider>(settings, "Background"))
                .Set("_effectsSlider", Build.Child<Slider>(settings, "Effects"))
                .Set("_dialogueSlider", Build.Child<Slider>(settings, "Dialogue"))
                .Set("_buttonClose", Build.Child<Button>(settings, "Close"));
            SettingsWindow = ScriptableObject.CreateInstance<WindowPrototype>().Set("_prefab", (BaseWindow) settings);

            Mixer = new AudioMixer { name = "Master" };
            var types = new[] { SoundType.Effects, SoundType.Background, SoundType.Dialogue, SoundType.TopSound };
            // Makes one config per sound type, each with its own group on the shared mixer. The
            // curve maps a slider value to decibels in a straight line: 0 gives -80, 0.5 gives -40
            // and 1 gives 0.
            SoundChannels = System.Array.ConvertAll(types, type => ScriptableObject.CreateInstance<SoundChannelConfig>()
                .Set("_soundType", type)
                .Set("_audioMixer", new AudioMixerGroup { name = type.ToString(), audioMixer = Mixer })
                .Set("_volumeCurve", AnimationCurve.Linear(0, -80, 1, 0)));

            // RegisterCustomization adds its animation and skins through GetSkeletonData(true) on
            // this asset, so the asset must exist before the hooks run.
            PlayerSkeleton = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            foreach (var animation in new[] { "idle", "walk", "interact" })
                PlayerSkeleton.GetSkeletonData(true).Animations.Add(new Spine.Animation(animation, 1));

            // Each area's content, in its own file.
            RegisterQuests();
            // RegisterDialogs runs after RegisterQuests, whose DialogTask and SecondQuestLine it
            // edits. It runs before RegisterCustomization, so GameAssets does not exist yet while
            // it runs.
            RegisterDialogs();
            RegisterAchievements();
            RegisterEncyclopedia();
            RegisterCustomization();
            RegisterFurniture();
            RegisterMiniGames();
            RegisterClass();
            RegisterQuestEnd();
            RegisterTaskGames();
            RegisterActionGames();
            RegisterMasterGames();
        }

        /// <summary>
        /// Under C# rules, a hook with no implementing part is removed along with its call in
        /// Register, so a left-out area adds nothing.
        /// </summary>
        static partial void RegisterQuests();
        static partial void RegisterDialogs();
        static partial void RegisterAchievements();
        static partial void RegisterEncyclopedia();
        static partial void RegisterCustomization();
        static partial void RegisterFurniture();
        static partial void RegisterMiniGames();
        static partial void RegisterClass();
        static partial void RegisterQuestEnd();
        static partial void RegisterTaskGames();
        static partial void RegisterActionGames();
        static partial void RegisterMasterGames();

        /// <summary>The sounds the game plays by name.</summary>
        public static List<SoundCell> Sounds() => new List<SoundCell>
        {
            new SoundCell { cellName = "clickable_item_click_sound", cellClip = AudioClip.Create("click", 0.2f) },
            new SoundCell { cellName = "new_player_movement_position_sound", cellClip = AudioClip.Create("step", 0.3f) },
            new SoundCell { cellName = "minigame_drag_start", cellClip = AudioClip.Create("drag", 0.2f) },
            new SoundCell { cellName = "minigame_drag_end_success", cellClip = AudioClip.Create("placed", 0.5f) },
            new SoundCell { cellName = "minigame_drag_end_failure", cellClip = AudioClip.Create("wrong", 0.5f) },
            new SoundCell { cellName = "minigame_victory_panel_show", cellClip = AudioClip.Create("victory", 2) },
        };

        private static GameSceneSO Scene(int id, string name) => Scene<GameSceneSO>(id, name);

        /// <summary>
        /// The method is generic so that a scene of a derived type gets the same setup; the
        /// overload above uses GameSceneSO itself.
        /// </summary>
        private static T Scene<T>(int id, string name) where T : GameSceneSO
        {
            var scene = ScriptableObject.CreateInstance<T>();
            // Other assets pass a display title as the third argument; a scene passes its name
            // again, with no picture.
            scene.Initialize(id, name, name, "", null);
            scene.name = name;
            scene.IsAddressableScene = true;
            // Each scene's sound source holds one 60-second background clip named after the scene,
            // such as Main_music.
            scene.soundSource = ScriptableObject.CreateInstance<SoundSource>()
                .Set("_backgroundAudioClips", new List<AudioClip> { AudioClip.Create(name + "_music", 60) });
            return scene;
        }
    }
}
