// Dialogs: the two characters and their conversation (a Fungus flowchart with portraits, a skin change and a walk to a
// move point) for the second quest line's dialog task in the village, the helper's hint speech, the tutorial of scene
// 194, and the cutscene with its voice and subtitles: a scene that goes on to 194, and a prefab shown on that line's way home.
using System.Collections.Generic;
using System.Linq;
using Fungus;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using WELVIZA.Dialogs;
using WELVIZA.Helper;
using WELVIZA.Messages;
using WELVIZA.Tutorial;

namespace Host
{
    public static partial class Content
    {
        public const int CutsceneSceneId = 195;
        public const string CutsceneSceneName = "Cutscene";
        public const int TutorialId = 194;

        public static CharacterPrototype Sofia { get; private set; }
        public static CharacterPrototype Luka { get; private set; }

        /// <summary>The conversation of the two characters, as a dialog task instantiates it.</summary>
        public static GameObject Conversation { get; private set; }

        public static HelperSpeechSO HintSpeech { get; private set; }

        public static List<TutorialStep> TutorialSteps { get; private set; }

        /// <summary>The mark over a character to talk to, one of GameAssetsManager's references.</summary>
        public static GameObject ExclamationMark { get; private set; }

        public static SkeletonDataAsset CutsceneSkeleton { get; private set; }

        static partial void RegisterDialogs()
        {
            var cutscene = Scene(CutsceneSceneId, CutsceneSceneName);
            Scenes.Add(cutscene);
            ExclamationMark = Engine.NewPrefab("ExclamationMark");
            ExclamationMark.AddComponent<SpriteRenderer>();

            Sofia = Character(501, "Sofia", "Сова Софья");
            Luka = Character(502, "Luka", "Лис Лука");
            Conversation = NewConversation();

            HintSpeech = ScriptableObject.CreateInstance<HelperSpeechSO>().Set("Phrases", new List<HelperSpeechSO.PhrasesStruct>
            {
                new HelperSpeechSO.PhrasesStruct { text = "Кликни по сове, чтобы поговорить с ней.", clip = AudioClip.Create("hint_1", 2), position = HelperPosition.Bottom },
                new HelperSpeechSO.PhrasesStruct { text = "Восклицательный знак показывает, кто тебя ждёт.", clip = AudioClip.Create("hint_2", 3), position = HelperPosition.TopRight },
            });
            HintSpeech.Initialize(601, "HintSpeech", "Подсказка", "", null);
            TutorialSteps = new List<TutorialStep>
            {
                TutorialStep("TutorialHint", "Это подсказка: помощник скажет, что делать."),
                TutorialStep("TutorialHintAgain", "Не знаешь, что дальше? Нажми на неё."),
            };

            CutsceneSkeleton = Skeleton("Cutscene", "fly", "land");

            // The second line's dialog task: a click on Sofia starts the conversation. Then the cutscene is shown in the
            // village (a task waits until it has ended) before the way home to scene 194, where the line stays active: a
            // line whose scene is the cutscene scene is deactivated when that scene goes on to 194.
            DialogTask.Set("_needClickToStart", true).Set("_dialogPref", Conversation).Set("_character", Sofia);
            var fair = SecondQuestLine.GetCollection().Last().GetCollection().Last().GetCollection();
            fair.Insert(fair.Count - 1, Task<AwaitCutsceneTaskPrototype>(511, "WatchCutscene", "Посмотреть сценку", null)
                .Set("_cutscenePrefab", HomeCutscene()));
        }

        /// <summary>The cutscene as a prefab that removes itself at its end.</summary>
        private static GameObject HomeCutscene()
        {
            var root = Engine.NewPrefab("HomeCutscene");
            Host.Scenes.Cutscene(root.AddComponent<Canvas>(), root.AddComponent<BaseStopDialogFungusCommand>().Set("hideCharacters", false).Set("DialogPrefab", root));
            return root;
        }

        private static SkeletonDataAsset Skeleton(string name, params string[] animations)
        {
            var asset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            asset.name = name;
            var data = asset.GetSkeletonData(true);
            foreach (var animation in animations)
                data.Animations.Add(new Spine.Animation(animation, 1));
            data.Skins.Add(new Spine.Skin("default"));
            data.Skins.Add(new Spine.Skin("scarf"));
            return asset;
        }

        private static CharacterPrototype Character(int id, string name, string title)
        {
            var character = ScriptableObject.CreateInstance<CharacterPrototype>()
                .Set("_locationSkeletonDataAsset", Skeleton(name, "idle", "walk"))
                .Set("_uiSkeletonDataAsset", Skeleton(name + "Portrait", "idle", "talk"));
            character.Initialize(id, name, title, "", null);
            return character;
        }

        /// <summary>Sofia greets, Luka answers in a new scarf and walks to move point 1, Sofia ends.</summary>
        private static GameObject NewConversation()
        {
            var root = Engine.NewPrefab("Conversation");
            Dialog(root);
            Flow(root,
                Line(root, Sofia, PortraitPositions.Left, "Здравствуй! Я Сова Софья, я учу зверят грамоте."),
                Line(root, Luka, PortraitPositions.Right, "А я Лис Лука. Смотри, какой у меня новый шарф!").Set("changeSkin", true).Set("skinToChange", "scarf"),
                root.AddComponent<MoveSpineModel>().Set("characterPrototype", Luka).Set("movePointId", 1).Set("animationName", "walk").Set("waitForFinish", true),
                Line(root, Sofia, PortraitPositions.Left, "Лука уже у доски. Приходи и ты на урок!"),
                root.AddComponent<StopDialogFungusCommand>().Set("DialogPrefab", root));
            return root;
        }

        private static Command Line(GameObject root, CharacterPrototype character, PortraitPositions position, string text) =>
            root.AddComponent<CharacterPortraitFungusCommand>().Set("characterPrototype", character).Set("portraitPositions", position)
                .Set("animationName", "talk").Set("isTalking", true).Set("storyText", text)
                .Set("voiceOverClip", AudioClip.Create(character.AssetName + "_voice", 2));

        /// <summary>A dialog's canvas and its say dialog: the speaker's name and the text; a click on it goes on.</summary>
        private static void Dialog(GameObject root)
        {
            root.AddComponent<Canvas>();
            root.AddComponent<GraphicRaycaster>();
            var say = Build.Child<SayDialog>(root.transform, "SayDialog");
            say.gameObject.AddComponent<DialogInput>().SetClickMode(ClickMode.ClickOnDialog);
            say.titlePositionChanger = say.gameObject.AddComponent<TitlePositionChanger>();
            say.Set("nameText", Build.Child<TextMeshProUGUI>(say, "Name")).Set("storyText", Build.Child<TextMeshProUGUI>(say, "Story"));
        }

        /// <summary>A flowchart whose one block runs the commands when the game starts.</summary>
        public static void Flow(GameObject root, params Command[] commands)
        {
            root.AddComponent<Flowchart>();
            var block = root.AddComponent<Block>();
            block.CommandList.AddRange(commands);
            root.AddComponent<GameStarted>().ParentBlock = block;
        }

        /// <summary>A tutorial step: its text on a canvas, lifting the hint button; the step's click ends it through its stop command.</summary>
        private static TutorialStep TutorialStep(string name, string text)
        {
            var root = Engine.NewPrefab(name);
            root.AddComponent<Canvas>();
            root.AddComponent<GraphicRaycaster>();
            root.AddComponent<StopDialogFungusCommand>().Set("DialogPrefab", root).Set("hideCharacters", false);
            Build.Child<TextMeshProUGUI>(root.transform, "Text").text = text;
            return new TutorialStep { DialogPrefab = root, TutorialObjectNames = { "HUD/Hint" } };
        }
    }

    public static partial class Scenes
    {
        static partial void AddDialogScenes()
        {
            // Content.GameAssets is made by the customization area's Register hook, which runs after this area's.
            Content.GameAssets.Set("_exclamationMark", Content.ExclamationMark);
            _builders[Content.CutsceneSceneName] = BuildCutscene;
            AddToLocation(Content.Village, BuildCharacters);
        }

        /// <summary>The helper's hint window.</summary>
        static partial void BuildDialogManagers()
        {
            var helper = Build.Root<Helper>("Helper");
            var window = Build.Child<Canvas>(helper, "Window");
            var panel = Build.Child<RectTransform>(window, "Panel");
            var offsets = new SerializedDictionary<HelperPosition, Vector2>();
            foreach (HelperPosition position in System.Enum.GetValues(typeof(HelperPosition)))
                offsets[position] = Vector2.zero;
            helper.Set("_canvas", window.gameObject).Set("_helperWinRectTransform", panel)
                .Set("_storyText", Build.Child<TextMeshProUGUI>(panel, "Text")).Set("_skipButton", Build.Child<Button>(panel, "Skip"))
                .Set("_defaultPosition", HelperPosition.Bottom).Set("_positionDictionary", offsets);
        }

        /// <summary>The dialog scene's portrait anchors, the hint button and, in scene 194 (not in the locations), the tutorial and the door to the cutscene scene.</summary>
        static partial void BuildDialogMainScene(Canvas hud)
        {
            var dialogScene = Build.Root<DialogScene>("DialogScene");
            dialogScene.gameObject.AddComponent<Canvas>();
            var anchors = new (string name, float x)[]
            {
                ("left", -5), ("leftBack", -7), ("offscreenLeft", -20), ("right", 5), ("rightBack", 7), ("offscreenRight", 20),
                ("smallLeft", -3), ("smallRight", 3), ("parent", 0),
            };
            foreach (var (name, x) in anchors)
                dialogScene.Set(name, Build.Child<Transform>(dialogScene, name)).transform.Find(name).localPosition = new Vector3(x, 0, 0);
            dialogScene.blackout = Build.Child<Image>(dialogScene, "blackout").gameObject;

            HudButton(hud, "Hint", new CallHelperMessage(Content.HintSpeech));
            if (hud.gameObject.scene.name != Content.MainSceneName)
                return;
            BuildTutorial();
            Door(hud, "Cutscene", Content.Scenes.Find(s => s.Id == Content.CutsceneSceneId));
        }

        /// <summary>
        /// Scene 194's tutorial, started when the scene opens, as the mini-games start theirs: two steps, each dimming
        /// the screen around the hint button; a click goes on; the steps done are saved.
        /// </summary>
        private static void BuildTutorial()
        {
            var tutorial = Build.Root<TutorialManager>("Tutorial").Set("_tutorialSteps", Content.TutorialSteps);
            var start = new UnityEvent();
            start.AddListener(() => tutorial.Initialize(Content.TutorialId).ShowTutorial(() => tutorial.ShowTutorial(() => { })));
            tutorial.gameObject.AddComponent<AwakeEvent>().Set("_action", start);
        }

        /// <summary>The village's two characters and the point Luka walks to.</summary>
        private static void BuildCharacters()
        {
            var dialogScene = UnityEngine.Object.FindObjectOfType<DialogScene>();
            Character(dialogScene, Content.Sofia, -9);
            Character(dialogScene, Content.Luka, 8);
            Build.Root<Transform>("move point1").position = new Vector3(-4, -2, 0);
        }

        private static void Character(DialogScene dialogScene, CharacterPrototype prototype, float x)
        {
            var character = Build.Root<InteractableCharacter>(prototype.AssetName);
            character.transform.position = new Vector3(x, -2, 0);
            character.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 3, 2);
            var skeleton = character.gameObject.AddComponent<SkeletonAnimation>();
            skeleton.skeletonDataAsset = prototype.LocationSkeletonDataAsset;
            var portrait = Build.Child<SkeletonGraphic>(dialogScene, prototype.AssetName + "Portrait", false);
            portrait.skeletonDataAsset = prototype.UISkeletonDataAsset;
            character.Set("_locationSkeleton", skeleton);
            character._characterUi = portrait;
            character.AssetModel = prototype;
        }

        /// <summary>The cutscene scene: the cutscene, then, or at Space, the game goes back to scene 194.</summary>
        private static void BuildCutscene()
        {
            var cutscene = Build.Root<Canvas>("Cutscene");
            var changer = cutscene.gameObject.AddComponent<CutsceneSceneChanger>().Set("_nextScene", Content.Scenes.Find(s => s.Id == Content.MainSceneId));
            var next = new UnityEvent();
            next.AddListener(changer.GoToNextScene);
            Cutscene(cutscene, cutscene.gameObject.AddComponent<InvokeEvent>().Set("staticEvent", next));
        }

        /// <summary>The cutscene: the owl flies in to its voice-over and lands while a timeline shows the subtitles; then the end command.</summary>
        public static void Cutscene(Canvas cutscene, Command end)
        {
            var art = Build.Child<SkeletonGraphic>(cutscene, "Art");
            art.skeletonDataAsset = Content.CutsceneSkeleton;
            var root = cutscene.gameObject;
            root.AddComponent<CutsceneManager>().Set("_targetCutscene", art).Set("transforms", new List<CutsceneManager.CutsceneTransform>
            {
                new CutsceneManager.CutsceneTransform { Position = new Vector3(-8, 4, 0), Scale = Vector3.one / 2 },
            });
            Content.Flow(root,
                root.AddComponent<CutsceneCommand>().Set("_targetCutscene", art).Set("_skeletonDataAsset", Content.CutsceneSkeleton)
                    .Set("_controlType", CutsceneCommand.ControlType.TransformAndPlayAnimation).Set("_moveDuration", 1f)
                    .Set("_targetTransform", Vector3.zero).Set("_targetScale", Vector3.one).Set("_animationName", "fly").Set("_animationDuration", 1f)
                    .Set("_dialogueAudioClip", AudioClip.Create("cutscene_voice", 3)).Set("_waitUntilVOIsFinished", true),
                root.AddComponent<F_PlayAnimation>().Set("_target", art).Set("_skeletonDataAsset", Content.CutsceneSkeleton).Set("_animationName", "land"),
                end);

            var subtitle = Build.Child<TextMeshProUGUI>(cutscene, "Subtitle");
            var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
            var track = timeline.CreateTrack<SubtitleTrack>("Subtitles");
            var lines = new[] { "Давным-давно в лесной школе…", "…сова Софья учила зверят грамоте." };
            for (var i = 0; i < lines.Length; i++)
            {
                var clip = track.CreateClip<SubtitleClip>();
                clip.start = i * 2;
                clip.duration = 2;
                ((SubtitleClip) clip.asset).subtitleText = lines[i];
            }
            var director = Build.Child<PlayableDirector>(cutscene, "Timeline");
            director.playableAsset = timeline;
            director.SetGenericBinding(track, subtitle);
        }
    }
}
