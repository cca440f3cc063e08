// The quests' content and scenes: one epoch (Content.Epoch) with two quest lines, the second opening when the
// first is done; their location scenes Meadow (Content.Meadow, id 201) and Village (Content.Village, id 202),
// built like scene 194; the epoch window, opened by the HUD button "Epochs"; the managers that run quest lines.
//
// Reaching a quest in the content line (for areas): the first line stays issue 8's own tour of the task kinds; the
// areas' quests go to the second line (Content.AddQuest's default), in the order of the Register hooks, before its
// last quest (the dialog, then home). A test reaches its quest with tests/Play.cs `Play.StartLineAt(line, quest)`,
// which saves the line's progress at that quest (the lines before it completed) through the game's save classes and
// starts the line from the epoch window, so the game resumes there; a test never plays other areas' quests by clicks.
//
// For other areas (from their own Register hook, which runs after RegisterQuests):
// - Content.AddQuest(quest[, line]) adds a QuestPrototype with its task prototypes to a quest line (default
//   Content.SecondQuestLine) before the line's last quest, in its last group (the village). Leave the player in the
//   village at the quest's end (a mini-game's quest goes back there). Give every prototype an id of its own: ids
//   8000-8999 are taken here. A world object a task needs is added to a location with
//   Scenes.AddToLocation(Content.Meadow or Content.Village, build), from the Register or AddXScenes hook.
// - Content.QuestLine, Content.SecondQuestLine: the quest lines; Content.Epoch: the epoch (era Age.First).
// - Content.DialogTask (the second line's last quest, before the way home) completes once the dialog area fills it in
//   (`_dialogPref`/`_character`); Content.MiniGameTask is filled (`_miniGameProto`) and placed by the mini-games area
//   (host/MiniGames.cs: the picture puzzle).
// - Content.Mushrooms and Content.Shells: two collections of the epoch's era (Age.First) with their items
//   (Content.Mushrooms.Items...), collected in Meadow and Village.
// - Content.RewardFurniture: the furniture piece (id 7001) that finishing the first line grants to
//   FurnitureInventory; the furniture area fills in its prototype's fields or defines its own with id 7001.
// - Content.Coins, Content.Knowledge: the currency prototypes; the tasks' coins and knowledge go to
//   CurrenciesManager, built here with the managers.
using System;
using System.Collections.Generic;
using System.Linq;
using Fungus;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using WELVIZA;
using WELVIZA.Architecture.Addressables;
using WELVIZA.Currencies;
using WELVIZA.Dialogs;
using WELVIZA.Encyclopedia;
using WELVIZA.Epochs;
using WELVIZA.MasterGame;
using WELVIZA.Messages;
using WELVIZA.QuestSystem;
using WELVIZA.UiElements;
using WELVIZA.Windows;

namespace Host
{
    public static partial class Content
    {
        public const int RewardFurnitureId = 7001;

        public static EpochPrototype Epoch { get; private set; }
        public static EpochReferencesSO Epochs { get; private set; }
        public static QuestLinePrototype QuestLine { get; private set; }
        public static QuestLinePrototype SecondQuestLine { get; private set; }
        public static GameSceneSO Meadow { get; private set; }
        public static GameSceneSO Village { get; private set; }
        public static WindowPrototype EpochWindow { get; private set; }
        public static CollectionPrototype Mushrooms { get; private set; }
        public static CollectionPrototype Shells { get; private set; }
        public static FurniturePrototype RewardFurniture { get; private set; }
        public static CurrencyPrototype Coins { get; private set; }
        public static CurrencyPrototype Knowledge { get; private set; }
        public static DialogTaskPrototype DialogTask { get; private set; }
        public static TaskMiniGamePrototype MiniGameTask { get; private set; }
        public static CollectTaskPrototype CollectMushrooms { get; private set; }
        public static TakeAssetTaskPrototype TakeShells { get; private set; }
        public static KillPestTaskPrototype KillPests { get; private set; }

        /// <summary>The world objects of the quests: the pest, the well, the hidden objects.</summary>
        public static WorldObjectAssetPrototype Well { get; private set; }
        public static WorldObjectAssetPrototype Pest { get; private set; }
        public static List<WorldObjectAssetPrototype> HiddenThings { get; } = new List<WorldObjectAssetPrototype>();

        /// <summary>Adds a quest to a quest line (the second by default) before its last quest, in the line's last group.</summary>
        public static void AddQuest(QuestPrototype quest, QuestLinePrototype line = null)
        {
            line ??= SecondQuestLine;
            var quests = line.GetCollection().Last().GetCollection();
            quests.Insert(quests.Count - 1, quest);
            CountTasks(line);
        }

        static partial void RegisterQuests()
        {
            Coins = Proto<CurrencyPrototype>(8001, "Coins", "Монеты").Set("_currencyType", Currency.Coins);
            Knowledge = Proto<CurrencyPrototype>(8002, "Knowledge", "Знания").Set("_currencyType", Currency.KnowledgeMagic);
            RewardFurniture = Proto<FurniturePrototype>(RewardFurnitureId, "Tapestry", "Гобелен");

            Meadow = Scene(201, "Meadow");
            Village = Scene(202, "Village");
            Scenes.Add(Meadow);
            Scenes.Add(Village);
            var main = Scenes.First(s => s.Id == MainSceneId);

            Mushrooms = Collection(8010, "Mushrooms", "Грибы", 1, "Mushroom", new Vector3(3, -2, -1), new Vector3(5, -2, -1), new Vector3(7, -2, -1));
            Shells = Collection(8020, "Shells", "Ракушки", 2, "Shell", new Vector3(-5, -2, -1), new Vector3(2, -2, -1), new Vector3(5, -2, -1));
            Well = Proto<WorldObjectAssetPrototype>(8030, "Well", "Колодец");
            Pest = Proto<WorldObjectAssetPrototype>(8031, "Pest", "Жук");
            HiddenThings.Clear();
            for (var i = 1; i <= 3; i++)
                HiddenThings.Add(Proto<WorldObjectAssetPrototype>(8031 + i, "Hidden" + i, "Спрятанная вещь " + i));

            var arrow = Engine.NewPrefab("TutorialArrow");
            arrow.AddComponent<SpriteRenderer>();
            CollectMushrooms = Task<CollectTaskPrototype>(81121, "CollectMushrooms", "Собрать грибы", Reward(0, 2), 2)
                .Set("_collection", Mushrooms);
            TakeShells = Task<TakeAssetTaskPrototype>(81212, "TakeShells", "Собрать ракушки", null, 2)
                .Set("_items", Shells.Items.Select(item => new TakeAssetTaskPrototype.Item { Asset = item, Position = item.Position }).ToList());
            KillPests = Task<KillPestTaskPrototype>(81123, "Pests", "Прогнать жуков", Reward(5, 0), 2);

            QuestLine = Line(8100, "ForestPath", "Лесная тропа",
                Group(8110, "MeadowGroup", "На поляне", Meadow, null,
                    Quest(8111, "Arrival", "Прибытие", null,
                        Task<AwaitTaskPrototype>(81111, "Look", "Осмотреться", Reward(5, 0)).Set("_awaitTime", 2f),
                        Task<AwaitButtonClickTaskPrototype>(81112, "ReadSign", "Прочитать указатель", null)
                            .Set("_targetGameObjectName", "Signpost"),
                        Task<AwaitCameraMoveActionTaskPrototype>(81113, "LookAround", "Пройти по поляне", null),
                        Task<AwaitCutsceneTaskPrototype>(81114, "Watch", "Посмотреть сценку", null)
                            .Set("_cutscenePrefab", Cutscene())),
                    Quest(8112, "Gather", "Сбор", Reward(10, 3),
                        CollectMushrooms,
                        Task<InteractTaskPrototype>(81122, "UseWell", "Набрать воды в колодце", null).Set("_target", Well),
                        KillPests,
                        Task<TaskNewLocationPrototype>(81124, "GoToVillage", "Пойти в деревню", null).Set("_location", Village))),
                Group(8120, "VillageGroup", "В деревне", Village, Reward(20, 5),
                    Quest(8121, "Search", "Поиски", null,
                        Task<HiddenObjectsTaskPrototype>(81211, "FindThings", "Найти спрятанные вещи", Reward(5, 2))
                            .Set("_hiddenObjectId", 1).Set("tutorialArrow", arrow), TakeShells),
                    Quest(8122, "Home", "Домой", Reward(0, 0, RewardFurniture),
                        Task<TaskNewLocationPrototype>(81221, "GoHome", "Вернуться домой", null).Set("_location", main))));

            // The areas' quests go before the last quest, which talks (the dialog area fills DialogTask) and goes home;
            // MiniGameTask is filled and placed by the mini-games area (host/MiniGames.cs: the picture puzzle).
            DialogTask = Task<DialogTaskPrototype>(82111, "Talk", "Поговорить", Reward(5, 0));
            MiniGameTask = Task<TaskMiniGamePrototype>(82112, "Play", "Сыграть", Reward(5, 0));
            SecondQuestLine = Line(8200, "VillageFair", "Ярмарка",
                Group(8210, "FairGroup", "На ярмарке", Village, null,
                    Quest(8211, "Fair", "Ярмарка", null, DialogTask,
                        Task<TaskNewLocationPrototype>(82121, "ReturnHome", "Вернуться домой", null).Set("_location", main))));

            Epoch = Proto<EpochPrototype>(8000, "FirstEpoch", "Первая эпоха").Set("_age", Age.First).Set("_order", 1)
                .Set("_minStatus", Status.Ready)
                .Set("_questLinesReferences", new List<QuestLineAssetReference> { new QuestLineAssetReference(QuestLine), new QuestLineAssetReference(SecondQuestLine) });
            Epochs = ScriptableObject.CreateInstance<EpochReferencesSO>().Set("_prototypes", new[] { Epoch });
            EpochWindow = ScriptableObject.CreateInstance<WindowPrototype>();
            EpochWindow.Set("_prefab", (BaseWindow) EpochSelection(EpochWindow));
        }

        private static T Proto<T>(int id, string name, string title) where T : GameAssetPrototype
        {
            var proto = ScriptableObject.CreateInstance<T>();
            proto.Initialize(id, name, title, "", Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), Vector2.one / 2));
            proto.name = name;
            return proto;
        }

        private static CollectionPrototype Collection(int id, string name, string title, int priority, string item, params Vector3[] positions)
        {
            var items = positions.Select((p, i) => Proto<CollectionItemPrototype>(id + i + 1, item + (i + 1), title + " " + (i + 1)).Set("position", p)).ToList();
            return Proto<CollectionPrototype>(id, name, title).Set("_items", items).Set("_ages", new List<Age> { Age.First })
                .Set("_priority", priority).Set("_reward", Reward(10, 0));
        }

        private static RewardPrototype Reward(int coins, int knowledge, GameAssetPrototype item = null)
        {
            var currencies = new List<CurrencyReward>();
            if (coins > 0) currencies.Add(new CurrencyReward { _type = Currency.Coins, _current = coins });
            if (knowledge > 0) currencies.Add(new CurrencyReward { _type = Currency.KnowledgeMagic, _current = knowledge });
            var items = new List<RewardPrototype.ItemRewardData>();
            if (item != null) items.Add(new RewardPrototype.ItemRewardData { _asset = item, Amount = 1 });
            return ScriptableObject.CreateInstance<RewardPrototype>().Set("_allRewards", currencies).Set("_itemRewards", items);
        }

        private static T Task<T>(int id, string name, string title, RewardPrototype reward, int needAmount = 0) where T : TaskPrototype =>
            Proto<T>(id, name, title).Set("_rewardPrototype", reward).Set("needAmount", needAmount);

        private static QuestPrototype Quest(int id, string name, string title, RewardPrototype reward, params TaskPrototype[] tasks) =>
            Proto<QuestPrototype>(id, name, title).Set("_rewardPrototype", reward).Set("allTasks", tasks.ToList());

        private static QuestGroupPrototype Group(int id, string name, string title, GameSceneSO location, RewardPrototype reward, params QuestPrototype[] quests) =>
            Proto<QuestGroupPrototype>(id, name, title).Set("_location", location).Set("_rewardPrototype", reward).Set("allQuests", quests.ToList());

        private static QuestLinePrototype Line(int id, string name, string title, params QuestGroupPrototype[] groups)
        {
            var line = Proto<QuestLinePrototype>(id, name, title).Set("_questGroups", groups.ToList()).Set("_guid", "questline-" + id)
                .Set("_mainReward", new IconGameAssetReward());
            line.Description = "Сюжетная линия «" + title + "»";
            CountTasks(line);
            UnityEngine.AddressableAssets.Addressables.RegisterAsset(line, line.Guid, name);
            return line;
        }

        /// <summary>The ids of the line's tasks, in order, from which its progress is counted.</summary>
        private static void CountTasks(QuestLinePrototype line)
        {
            var tasks = new List<TaskPrototype>();
            line.GetCollection().GrabOnlyTyped(ref tasks);
            line.QuestIds.Clear();
            line.QuestIds.AddRange(tasks.Select(t => t.Id));
        }

        /// <summary>A cutscene: a Fungus flowchart plays its animation, then ends it, destroying the cutscene.</summary>
        private static GameObject Cutscene()
        {
            var cutscene = Engine.NewPrefab("Cutscene");
            var skeleton = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            skeleton.GetSkeletonData(true).Animations.Add(new Spine.Animation("play", 2));
            var graphic = Build.Child<SkeletonGraphic>(cutscene.transform, "Picture");
            graphic.skeletonDataAsset = skeleton;
            var manager = cutscene.AddComponent<CutsceneManager>().Set("_targetCutscene", graphic)
                .Set("transforms", new List<CutsceneManager.CutsceneTransform> { new CutsceneManager.CutsceneTransform { Scale = Vector3.one } });
            cutscene.AddComponent<Flowchart>();
            var block = cutscene.AddComponent<Block>();
            var play = cutscene.AddComponent<CutsceneCommand>().Set("_cutsceneManager", manager).Set("_targetCutscene", graphic)
                .Set("_skeletonDataAsset", skeleton).Set("_animationName", "play").Set("_animationDuration", 2f)
                .Set("_controlType", CutsceneCommand.ControlType.PlayAnimation);
            var stop = cutscene.AddComponent<BaseStopDialogFungusCommand>().Set("hideCharacters", false).Set("DialogPrefab", cutscene);
            block.Set("commandList", new List<Command> { play, stop });
            cutscene.AddComponent<GameStarted>().Set("parentBlock", block);
            return cutscene;
        }

        /// <summary>
        /// The epoch window: a page per epoch (EpochWindowInstance) with a button per quest line, the card of a
        /// line (EpochWidget) with its start button, and a close button.
        /// </summary>
        private static EpochSelectionWindow EpochSelection(WindowPrototype prototype)
        {
            var window = Engine.NewPrefab("EpochSelectionWindow").AddComponent<EpochSelectionWindow>();
            var pages = Build.Child<ScrollSnap>(window, "Pages");

            var page = Engine.NewPrefab("EpochPage").AddComponent<EpochWindowInstance>();
            var buttons = new List<QuestLineButton>();
            for (var i = 1; i <= 2; i++)
            {
                var button = Build.Child<QuestLineButton>(page, "Line" + i).Set("_order", i);
                button.Set("_questLineButton", button.gameObject.AddComponent<Button>())
                    .Set("_saluteAnimator", button.gameObject.AddComponent<Animator>());
                buttons.Add(button);
            }

            var card = Engine.NewPrefab("QuestLineCard").AddComponent<EpochWidget>();
            card.Set("_questLineTitleText", Build.Child<TextMeshProUGUI>(card, "Title"))
                .Set("_epochTitleText", Build.Child<TextMeshProUGUI>(card, "Epoch"))
                .Set("_descriptionText", Build.Child<TextMeshProUGUI>(card, "Description"))
                .Set("_iconImage", Build.Child<Image>(card, "Icon"))
                .Set("_button", Build.Child<Button>(card, "Start"))
                .Set("_inactiveButton", Build.Child<Transform>(card, "Locked").gameObject)
                .Set("_closeButton", Build.Child<Button>(card, "Close"));
            page.Set("_questLineButtons", buttons).Set("_questLineWindowPrefab", card).Set("_questlineWindowParent", page.transform);

            window.Set("_epochWindowParent", pages.transform).Set("_scrollSnap", pages)
                .Set("_epochWindowPrefabs", new List<GameObject> { page.gameObject })
                .Set("_epochTitle", Build.Child<TextMeshProUGUI>(window, "Title"))
                .Set("_leftScrollButton", Build.Child<Button>(window, "Left"))
                .Set("_rightScrollButton", Build.Child<Button>(window, "Right"));
            var close = Build.Child<MessageCaller>(window, "Close").Set("_message", new CallCloseWindowCommandMessage(prototype));
            close.gameObject.AddComponent<Button>().onClick.AddListener(close.Call);
            return window;
        }
    }

    public static partial class Scenes
    {
        // By the location's GameSceneSO, made anew at each start.
        private static readonly Dictionary<GameSceneSO, List<Action>> _locationObjects = new Dictionary<GameSceneSO, List<Action>>();

        /// <summary>Adds objects to a location scene: build runs when the location is built.</summary>
        public static void AddToLocation(GameSceneSO location, Action build)
        {
            if (!_locationObjects.ContainsKey(location)) _locationObjects[location] = new List<Action>();
            _locationObjects[location].Add(build);
        }

        static partial void AddQuestScenes()
        {
            _builders[Content.Meadow.AssetName] = () => BuildLocation(Content.Meadow, BuildMeadow);
            _builders[Content.Village.AssetName] = () => BuildLocation(Content.Village, BuildVillage);
        }

        static partial void BuildQuestManagers()
        {
            Build.Root<QuestManager>("QuestManager");
            Build.Root<EpochManager>("EpochManager").Set("_references", Content.Epochs);
            Build.Root<LastQuestLineObserver>("LastQuestLineObserver");
            Build.Root<CurrenciesManager>("CurrenciesManager").Set("_prototypes", new List<CurrencyPrototype> { Content.Coins, Content.Knowledge });
            Build.Root<RewardManager>("RewardManager");
        }

        static partial void BuildQuestMainScene(Canvas hud)
        {
            HudButton(hud, "Epochs", new CallOpenWindowCommandMessage(Content.EpochWindow));
        }

        /// <summary>A location: what scene 194 holds (floor, player, camera, HUD), then its own objects.</summary>
        private static void BuildLocation(GameSceneSO location, Action build)
        {
            BuildMainScene();
            build();
            if (_locationObjects.TryGetValue(location, out var builds))
                foreach (var b in builds) b();
        }

        /// <summary>
        /// The meadow: a signpost, mushrooms and a shell, the well and two pests, which are shown (and so clicked) while
        /// their task is active, as a task's counter is: a pest clicked earlier would be gone before its task counts it.
        /// </summary>
        private static void BuildMeadow()
        {
            var sign = Build.Root<SpriteRenderer>("Signpost");
            sign.transform.position = new Vector3(-3, -1, -1);
            sign.gameObject.AddComponent<Button>();
            foreach (var item in Content.Mushrooms.Items) Collectable(item);
            Collectable(Content.Shells.Items[0]);
            Counter(Content.CollectMushrooms);
            Interactable<InteractableWorldObjectAsset>(Content.Well, new Vector3(-7, -1, -1));
            for (var i = 1; i <= 2; i++)
            {
                var pest = Interactable<InteractableWorldObjectAsset>(Content.Pest, new Vector3(-8 - 2 * i, -2, -1));
                pest.name = "Pest" + i;
                pest.gameObject.SetActive(false);
                pest.gameObject.AddComponent<ProgressBarUpdaterAction>().Set("_taskPrototype", Content.KillPests)
                    .Set("_progressBar", pest.gameObject.AddComponent<ProgressBar>()).Set("_view", pest.gameObject.AddComponent<Canvas>());
                var caller = pest.gameObject.AddComponent<MessageCaller>().Set("_message", new KillPestMessage(pest));
                var button = pest.gameObject.AddComponent<Button>();
                button.onClick.AddListener(caller.Call);
                button.onClick.AddListener(() => UnityEngine.Object.Destroy(pest.gameObject));
                pest.gameObject.SetActive(true);
            }
        }

        /// <summary>The village: three hidden objects and the other shells.</summary>
        private static void BuildVillage()
        {
            for (var i = 0; i < Content.HiddenThings.Count; i++)
                Interactable<HiddenObject>(Content.HiddenThings[i], new Vector3(-6 + 4 * i, -1, -1)).Set("_id", 1);
            foreach (var item in Content.Shells.Items.Skip(1)) Collectable(item);
            Counter(Content.TakeShells);
        }

        /// <summary>The count of a collect task's items, shown while the task is active.</summary>
        private static void Counter(TaskPrototype task)
        {
            var go = new GameObject(task.AssetName + "Count");
            go.SetActive(false);
            var text = Build.Child<TextMeshProUGUI>(go.transform, "Count");
            go.AddComponent<ProgressBarUpdaterAction>().Set("_taskPrototype", task).Set("_progressBar", go.AddComponent<ProgressBar>())
                .Set("_view", go.AddComponent<Canvas>()).Set("isUsingCounter", true).Set("_counterText", text);
            text.text = $"0/{task.NeedAmount}";
            go.SetActive(true);
        }

        private static void Collectable(CollectionItemPrototype item)
        {
            var go = new GameObject(item.AssetName, typeof(SpriteRenderer), typeof(BoxCollider));
            go.transform.position = item.Position;
            go.AddComponent<CollectableWorldObjectAssetWithNotification>().AssetModel = item;
        }

        private static T Interactable<T>(WorldObjectAssetPrototype prototype, Vector3 position) where T : InteractableWorldObjectAsset
        {
            var go = new GameObject(prototype.AssetName, typeof(SpriteRenderer), typeof(BoxCollider));
            go.transform.position = position;
            var asset = go.AddComponent<T>();
            asset.SetAssetModel(prototype);
            return asset;
        }
    }
}
