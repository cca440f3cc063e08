// The action mini-games of the content quest line (issue 17): each a scene on the MiniGameManager frame of
// host/MiniGames.cs, reached from its task in the second quest line's village group. Ids: scenes 1700-1799, prototypes
// and tasks 17000-17999.
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Minigames;
using WELVIZA.Minigames.Clicker;
using WELVIZA.Minigames.Customization;
using WELVIZA.Minigames.EggCatching;
using WELVIZA.Minigames.SwipeSorting;
using WELVIZA.Messages;
using WELVIZA.QuestSystem;
using WELVIZA.Sounds;
using WELVIZA.UiElements;

namespace Host
{
    public static partial class Content
    {
        public const int ClickerSceneId = 1701;
        public const string ClickerScene = "Clicker";
        public const int SwipeSortingSceneId = 1702;
        public const string SwipeSortingScene = "SwipeSorting";
        public const int OutfitQuizSceneId = 1703;
        public const string OutfitQuizScene = "OutfitQuiz";
        public const int EggCatchingSceneId = 1704;
        public const string EggCatchingScene = "EggCatching";
        public const int DragAndThrowSceneId = 1705;
        public const string DragAndThrowScene = "DragAndThrow";
        public const int ShootingGallerySceneId = 1706;
        public const string ShootingGalleryScene = "ShootingGallery";

        /// <summary>Knock on the drum four times.</summary>
        public static ClickerPrototype Clicker { get; private set; }

        /// <summary>Village things to the left, rubbish to the right, four pictures in 20 seconds.</summary>
        public static SwipeSortingPrototype SwipeSorting { get; private set; }

        /// <summary>Choose the knight's clothes among three for the tournament: the right one opens them in the wardrobe.</summary>
        public static CustomizationMiniGamePrototype OutfitQuiz { get; private set; }

        /// <summary>Catch three apples in the basket, not the stones; an apple that falls past costs one.</summary>
        public static EggCatchingMiniGamePrototype EggCatching { get; private set; }

        /// <summary>Throw plates at the robber before he has stood 5 seconds at the fence: two hits drive him off.</summary>
        public static OtherMiniGamePrototype DragAndThrow { get; private set; }

        /// <summary>What the drag-and-throw throws: a plate.</summary>
        public static CollectionPrototype Plates { get; private set; }

        /// <summary>Hit three ducks in 15 seconds; a bomb hit takes a point back.</summary>
        public static ShootingGalleryPrototype ShootingGallery { get; private set; }

        /// <summary>The quest that plays the action games, one after another, and goes back to the village.</summary>
        public static QuestPrototype ActionGames { get; private set; }

        static partial void RegisterActionGames()
        {
            Clicker = GamePrototype<ClickerPrototype>(17001, "Стучи в барабан", "Постучи в барабан, пока полоска не заполнится.", "Громко вышло!");
            Clicker.RequiredNumberOfClicks = 4;
            Clicker.ProgressStep = 0.25f;

            SwipeSorting = GamePrototype<SwipeSortingPrototype>(17002, "Разбери находки", "Нужное смахни влево, мусор вправо.", "Всё разобрано!");
            SwipeSorting.wrongActionSpeech = Speech("Это не туда.");
            var item = Engine.NewPrefab("Item").AddComponent<SwipeSortingItem>();
            item.Image = item.gameObject.AddComponent<Image>();
            item.RectT = item.GetComponent<RectTransform>();
            SwipeSorting.Set("_rightItems", new List<Sprite> { Picture("кувшин") }).Set("_trashItems", new List<Sprite> { Picture("мусор") })
                .Set("_totalNumberOfRightItems", 2).Set("_totalNumberOfTrashItems", 2).Set("_itemPrefab", item).Set("_gameTime", 20f);

            OutfitQuiz = GamePrototype<CustomizationMiniGamePrototype>(17003, "Наряд для турнира", "", "");
            OutfitQuiz.Clothes.Add(Outfit(17004, true, "Доспехи подойдут!"));
            OutfitQuiz.Clothes.Add(Outfit(17005, false, "В пижаме на турнир нельзя.", "Пижама", "Ночная рубашка"));
            OutfitQuiz.Clothes.Add(Outfit(17006, false, "Это для пляжа.", "Плавки", "Купальник"));

            EggCatching = GamePrototype<EggCatchingMiniGamePrototype>(17007, "Поймай яблоки", "", "");
            EggCatching.Set("_introPhrase", Speech("Лови яблоки корзиной, камни не лови!")).Set("_completePhrase", Speech("Полная корзина!"))
                .Set("_spawnDelay", 1f).Set("_garbageProbability", 30f).Set("_potSpeed", 10f).Set("_targetCount", 3)
                .Set("_targetItems", new List<Sprite> { Picture("яблоко") }).Set("_garbageItems", new List<Sprite> { Picture("камень") });
            // The helper's dialog the egg catching (and the hidden objects' task) take from GameAssetsManager.
            GameAssets.Set("_defaultMiniGameHelperDialog", HelperDialog);

            DragAndThrow = GamePrototype<OtherMiniGamePrototype>(17100, "Прогони разбойника", "", "");
            DragAndThrow.Set("_introPhrase", Speech("Кидай тарелки в разбойника!")).Set("_completePhrase", Speech("Разбойник убежал!"));
            var plate = ScriptableObject.CreateInstance<CollectionItemPrototype>();
            plate.Initialize(17102, "Plate", "Тарелка", "", Picture("тарелка"));
            var thrown = Engine.NewPrefab("Plate");
            thrown.AddComponent<SpriteRenderer>();
            thrown.AddComponent<BoxCollider>().isTrigger = true;
            thrown.AddComponent<CollectableWorldObjectAssetSilent>();
            Build.Child<Transform>(thrown.transform, "Shine");
            plate.Prefab = thrown;
            Plates = ScriptableObject.CreateInstance<CollectionPrototype>().Set("_items", new List<CollectionItemPrototype> { plate });
            Plates.Initialize(17101, "Plates", "Тарелки", "", null);

            ShootingGallery = GamePrototype<ShootingGalleryPrototype>(17120, "Тир", "Попади в трёх уток, бомбы не трогай!", "Меткий выстрел!");
            (ShootingGallery.scoreToWin, ShootingGallery.numberOfSecondsForTimer) = (3, 15);
            (ShootingGallery.percentageOfCorrectTargets, ShootingGallery.percentageOfFullnessOfSpawnPoints) = (0.5f, 1f);
            (ShootingGallery.defaultRightHitAudioKey, ShootingGallery.defaultWrongHitAudioKey) = ("hit_right", "hit_wrong");

            var tasks = MiniGameTasks(ClickerSceneId, ClickerScene, 17010, Clicker)
                .Concat(MiniGameTasks(SwipeSortingSceneId, SwipeSortingScene, 17020, SwipeSorting))
                .Concat(MiniGameTasks(OutfitQuizSceneId, OutfitQuizScene, 17030, OutfitQuiz))
                .Concat(MiniGameTasks(EggCatchingSceneId, EggCatchingScene, 17040, EggCatching))
                .Concat(MiniGameTasks(DragAndThrowSceneId, DragAndThrowScene, 17110, DragAndThrow))
                .Concat(MiniGameTasks(ShootingGallerySceneId, ShootingGalleryScene, 17130, ShootingGallery, back: Village));
            ActionGames = ScriptableObject.CreateInstance<QuestPrototype>().Set("allTasks", tasks.ToList());
            ActionGames.Initialize(17000, "ActionGames", "Весёлые игры", "", null);
            ActionGames.name = ActionGames.AssetName;
            AddQuest(ActionGames);
        }

        /// <summary>A choice of the outfit quiz: the wardrobe's knight clothes, or a wrong cloth for the boy and the girl.</summary>
        private static CustomizationMiniGameAssetSO Outfit(int id, bool right, string speech, string boy = null, string girl = null)
        {
            var outfit = ScriptableObject.CreateInstance<CustomizationMiniGameAssetSO>();
            outfit.Initialize(id, boy ?? "Доспехи", boy ?? "Доспехи", "", null);
            outfit.isRightChoice = right;
            outfit.helperSpeechAsset = Speech(speech);
            outfit.customizationBoyAssetSo = WardrobeAsset("boy/cloth_knight");
            outfit.customizationGirlAssetSo = WardrobeAsset("girl/cloth_knight");
            (outfit.clothBoyName, outfit.clothGirlName) = (boy, girl);
            (outfit.clothBoySprite, outfit.clothGirlSprite) = (Picture(boy ?? ""), Picture(girl ?? ""));
            return outfit;
        }

    }

    public static partial class Scenes
    {
        static partial void AddActionGameScenes()
        {
            _builders[Content.ClickerScene] = BuildClicker;
            _builders[Content.SwipeSortingScene] = BuildSwipeSorting;
            _builders[Content.OutfitQuizScene] = BuildOutfitQuiz;
            _builders[Content.EggCatchingScene] = BuildEggCatching;
            _builders[Content.DragAndThrowScene] = BuildDragAndThrow;
            _builders[Content.ShootingGalleryScene] = BuildShootingGallery;
        }

        /// <summary>The clicker: a drum (its picture) in the world to click, the progress bar under the manager.</summary>
        private static void BuildClicker()
        {
            var clicker = MiniGame<ClickerManager>("Clicker");
            clicker._progressBar = Build.Child<ProgressBar>(clicker, "Progress");
            var drum = Build.Root<ClickableObject>("Drum");
            drum.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
            drum.gameObject.AddComponent<SpriteRenderer>().sprite = Content.Picture("барабан");
        }
    
        /// <summary>
        /// The swipe sorting: the panel the pictures come on (dragged or sent by its Left and Right buttons), the places
        /// they go to, the timer, the count left and the lose panel with its replay button.
        /// </summary>
        private static void BuildSwipeSorting()
        {
            var game = MiniGame<SwipeSortingManager>("Swipe");
            var timer = Build.Child<SwipeSortingTimer>(game, "Timer");
            timer.Set("_timerText", Build.Child<TextMeshProUGUI>(timer, "Text"));
            var panel = Build.Child<SwipePanel>(game, "Panel");
            panel.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 300);
            panel.Set("_leftSwipeBut", Build.Child<Button>(panel, "Left")).Set("_rightSwipeBut", Build.Child<Button>(panel, "Right"))
                .Set("_canvasGroup", panel.gameObject.AddComponent<CanvasGroup>());
            var right = Build.Child<RectTransform>(game, "Right");
            right.anchoredPosition = new Vector2(-300, 0);
            var trash = Build.Child<RectTransform>(game, "Trash");
            trash.anchoredPosition = new Vector2(300, 0);
            var lose = Build.Child<SwipeSortingLosePanel>(game, "Lose");
            var replay = Build.Child<Button>(lose, "Replay", false);
            Build.Child<TextMeshProUGUI>(replay, "Label").text = "Ещё раз";
            lose.Set("_replayBut", replay);
            game.Set("_timer", timer).Set("_swipePanel", panel).Set("_losePanel", lose).Set("_rightTarget", right).Set("_trashTarget", trash)
                .Set("_itemsAmountText", Build.Child<TextMeshProUGUI>(game, "Left"));
        }
    
        /// <summary>
        /// The outfit quiz: a title, the choices (toggles in a group, each with its title, picture and check mark) and the
        /// button that puts the right one on.
        /// </summary>
        private static void BuildOutfitQuiz()
        {
            var quiz = Build.Root<Canvas>("Outfit").gameObject.AddComponent<CustomizationMiniGame>();
            var title = Build.Child<TextMeshProUGUI>(quiz, "Title");
            title.text = "Выбери наряд для турнира";
            var choices = Build.Child<Animator>(quiz, "Choices");
            choices.gameObject.AddComponent<ToggleGroup>().allowSwitchOff = true;

            var toggle = Engine.NewPrefab("Choice").AddComponent<CustomizationMiniGameToggle>();
            var choice = toggle.GetComponent<Toggle>();
            choice.isOn = false;
            toggle.Set("_toggle", choice).Set("_canvas", toggle.gameObject.AddComponent<Canvas>())
                .Set("_title", Build.Child<TextMeshProUGUI>(toggle, "Title")).Set("_image", Build.Child<Image>(toggle, "Cloth"))
                .Set("_checkMark", Build.Child<Image>(toggle, "CheckMark"))
                .Set("_rightSelectionCheckMark", Content.Picture("верно")).Set("_wrongSelectionCheckMark", Content.Picture("неверно"));

            var complete = Build.Child<Button>(quiz, "Complete");
            var button = complete.gameObject.AddComponent<CustomizationCompleteButton>();
            button.Set("_button", complete).Set("_image", complete.gameObject.AddComponent<Image>())
                .Set("_animator", complete.GetComponent<Animator>())
                .Set("_textEnabled", Build.Child<TextMeshProUGUI>(complete, "Ready")).Set("_textDisabled", Build.Child<TextMeshProUGUI>(complete, "Choose"))
                .Set("_spriteEnabled", Content.Picture("надеть")).Set("_spriteDisabled", Content.Picture("выбери"));
            complete.transform.Find("Ready").GetComponent<TextMeshProUGUI>().text = "Надеть";
            complete.transform.Find("Choose").GetComponent<TextMeshProUGUI>().text = "Сначала выбери";

            quiz.Set("_dialogForHelperSpeech", Content.HelperDialog).Set("customizationTogglePrefab", toggle)
                .Set("_customizationButtonContainer", choices).Set("_title", title).Set("_customizationSo", Content.Wardrobe)
                .Set("_outroText", "Теперь ты готов к турниру!").Set("_completeSound", quiz.gameObject.AddComponent<PlaySoundFromLocalLibrary>());
        }
    
        /// <summary>
        /// The egg catching: the basket (moved by the mouse inside its field), three spawn points above, the ground that
        /// takes what falls past, the progress slider with its count; the egg prefab falls (a Rigidbody2D) as a trigger.
        /// </summary>
        private static void BuildEggCatching()
        {
            var game = Build.Root<EggCatchingMiniGame>("Eggs");
            var audio = game.GetComponent<AudioManager>();

            var egg = Engine.NewPrefab("Egg").AddComponent<Egg>();
            egg.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
            egg.gameObject.AddComponent<Rigidbody2D>();
            Build.Child<ParticleSystem>(egg, "Fx");
            var pickup = Engine.NewPrefab("Pickup");
            egg.Set("_targetPickup", pickup).Set("_garbagePickup", pickup).Set("_audioManager", audio)
                .Set("_fxRightCollect", Engine.NewPrefab("Right").AddComponent<ParticleSystem>())
                .Set("_fxWrongCollect", Engine.NewPrefab("Wrong").AddComponent<ParticleSystem>());
            var spawner = Build.Root<Spawner>("Spawner");
            var points = new List<Transform>();
            for (var i = 0; i < 3; i++)
            {
                var point = Build.Child<Transform>(spawner, "Point" + i);
                point.position = new Vector3(i * 3 - 3, 5, 0);
                points.Add(point);
            }
            spawner.Set("<EggPrefab>k__BackingField", egg).Set("_spawnPositions", points);

            var basket = Build.Root<Control>("Basket");
            basket.transform.position = new Vector3(0, -3, 0);
            basket.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2, 1);
            basket.Set("_fieldSize", new Vector2(8, 0)).Set("_fieldOffset", new Vector2(0, -3))
                .Set("_targetCamera", Build.Child<Camera>(basket, "Camera")).Set("_animator", basket.gameObject.AddComponent<Animator>());
            var ground = Build.Root<BoxCollider2D>("Ground");
            ground.transform.position = new Vector3(0, -5, 0);
            ground.size = new Vector2(20, 1);
            ground.gameObject.AddComponent<Destroyer>();

            var progression = Build.Root<Canvas>("Progress").gameObject.AddComponent<Progression>();
            var counter = Build.Child<TextMeshProUGUI>(progression, "Count");
            progression.Set("_slider", progression.gameObject.AddComponent<Slider>()).Set("_counter", counter.gameObject)
                .Set("_counterText", counter).Set("_counterIcon", Build.Child<Image>(progression, "Icon"));
            game.Set("_spawner", spawner).Set("_progression", progression).Set("_controlPawn", basket).Set("_audioManager", audio);
        }

        /// <summary>
        /// The drag-and-throw: the aim sweeps along the ground (its arc drawn from the hand), a click throws the queued
        /// plate; the robber walks in from the right to the fence and starts the defeat timer there; a box on the left
        /// catches plates thrown short; the defeat panel (replay, continue) and the mini-game helper for the phrases.
        /// </summary>
        private static void BuildDragAndThrow()
        {
            MiniGameHelper();
            var game = Build.Root<DragAndThrowMiniGame>("Throw");
            var hand = Build.Child<Transform>(game, "Hand");
            hand.position = new Vector3(-6, 2, 0);
            var next = Build.Child<CollectableWorldObjectAssetSilent>(game, "Next");
            next.gameObject.AddComponent<SpriteRenderer>();
            next.gameObject.AddComponent<Animator>();
            var explosion = Engine.NewPrefab("Explosion").AddComponent<ParticleSystem>();

            var robber = Engine.NewPrefab("Robber").AddComponent<TrajectoryEnemyController>();
            var body = robber.gameObject.AddComponent<BoxCollider>();
            (body.isTrigger, body.size) = (true, new Vector3(1, 2, 1));
            robber.gameObject.AddComponent<SkeletonAnimation>();
            robber.Set("SkeletonAnimation", robber.GetComponent<SkeletonAnimation>()).Set("_hp", 0).Set("_needHitAmount", 2)
                .Set("_isMovingCharacter", true).Set("_moveSpeed", 4f).Set("_explosion", explosion)
                .Set("_healthBar", Build.Child<Slider>(robber, "Health").Set("_maxValue", 2f)).Set("_firstStickPoint", Build.Child<Transform>(robber, "Stick"));
            var spawn = Build.Child<Transform>(game, "Spawn");
            spawn.position = new Vector3(6, -1.5f, 0);
            var fence = Build.Child<Transform>(game, "Fence");
            fence.position = new Vector3(2, -1.5f, 0);

            var box = Build.Root<BoxFallingObjectTrigger>("Box");
            box.transform.position = new Vector3(-3, -1.5f, 0);
            box.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            box.Set("_explosion", explosion).Set("_goldBags", new[] { Build.Child<Transform>(box, "Gold", false).gameObject });

            var defeat = Build.Root<DefeatPanel>("Defeat");
            var replay = Build.Child<Button>(defeat, "Replay", false);
            Build.Child<TextMeshProUGUI>(replay, "Label").text = "Ещё раз";
            var skip = Build.Child<Button>(defeat, "Continue", false);
            Build.Child<TextMeshProUGUI>(skip, "Label").text = "Продолжить";
            defeat.Set("_replayGameButton", replay).Set("_continueButton", skip);

            game.Set("_aimingArea", new Vector2(-4, 4)).Set("_speed", 1f).Set("_timeUntilDefeat", 5f)
                .Set("_aimData", new AimData { aimingSpeed = 4, aimingDuration = 1 })
                .Set("_enemyPrefabs", new List<GameObject> { robber.gameObject }).Set("_spawnPoints", new List<Transform> { spawn })
                .Set("_movePoints", new List<Transform> { fence }).Set("_enemyParent", game.transform)
                .Set("nextInQueueView", next).Set("_throwCurve", AnimationCurve.Linear(0, 1, 1, 0)).Set("_speedCurve", AnimationCurve.Linear(0, 0, 1, 1))
                .Set("_throwObject", Content.Plates).Set("_startPos", hand).Set("_explowEffect", explosion)
                .Set("_aimLineRenderer", Build.Child<LineRenderer>(game, "Arc")).Set("_aimObject", Engine.NewPrefab("Aim"))
                .Set("_timer", Build.Child<Timer>(game, "Timer")).Set("_defeatPanel", defeat);
        }

        /// <summary>
        /// The shooting gallery: six spawn points in a row, ducks (+1, moving a little) and bombs (-1), both removable; the
        /// score, the timer, the start button (it publishes PlayMiniGameMessage, as a scene's MessageCaller does) and the
        /// frame's defeat panel (replay, continue).
        /// </summary>
        private static void BuildShootingGallery()
        {
            var gallery = MiniGame<ShootingGalleryManager>("Gallery");
            var score = Build.Child<MinigameScore>(gallery, "Score");
            score.Set("_scoreText", Build.Child<TextMeshProUGUI>(score, "Text"));
            var timer = Build.Child<TimerHandlerInUI>(gallery, "Timer");
            timer.Set("_textTime", Build.Child<TextMeshProUGUI>(timer, "Text"));
            Build.Child<TextMeshProUGUI>(HudButton(gallery, "Start", new PlayMiniGameMessage()), "Label").text = "Начать";

            var points = new List<ShootingGallerySpawnPoint>();
            var range = Build.Root<Transform>("Range");
            for (var i = 0; i < 6; i++)
            {
                var point = Build.Child<ShootingGallerySpawnPoint>(range, "Point" + i);
                point.transform.position = new Vector3(i * 2 - 5, 1, 0);
                points.Add(point);
            }
            var zone = new ShootingGallerySpawnZone().Set("_spawnPoints", points)
                .Set("_targetPrefabs", new List<Target> { GalleryTarget("Duck", 1, 0.5f), GalleryTarget("Bomb", -1, 0) });
            var defeat = Object.FindObjectOfType<DefeatPanel>();
            Label(defeat.transform.Find("Replay"), "Ещё раз");
            gallery.Set("_minigameScore", score).Set("_timerHandlerInUI", timer).Set("_defeatPanel", defeat)
                .Set("_spawnZones", new List<ShootingGallerySpawnZone> { zone });
        }

        /// <summary>A target to click (a collider for the mouse), going half a unit up and back at the given speed.</summary>
        private static Target GalleryTarget(string name, int reward, float speed)
        {
            var target = Engine.NewPrefab(name).AddComponent<RemovableTarget>();
            target.gameObject.AddComponent<BoxCollider2D>();
            return target.Set("_reward", reward).Set("_speed", speed).Set("_positions", new List<Vector3> { Vector3.zero, Vector3.up / 2 });
        }
    }
}
