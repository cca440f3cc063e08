// The master room's leaderboard games: find words, memory, quiz and basketball, each in a scene of its own (ids
// 1801-1804) run by its MasterMiniGameManager, with two difficulties and the first-play tutorial its manager steps
// through, and their interface scene with the Exit button back to the master room; the windows they share (difficulty with the game's
// leaderboard, win, lose, exit); the articles of the first era whose titles are the words, cards and answers. The
// master room has a door to each game's scene (the scene of its MasterGameMiniGamePrototype), as its own doors are.
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using WELVIZA.Assets;
using WELVIZA.Encyclopedia;
using WELVIZA.Memory;
using WELVIZA.Messages;
using WELVIZA.Minigames.Basketball;
using WELVIZA.Quiz;
using WELVIZA.Tutorial;
using WELVIZA.Windows;

namespace Host
{
    public static partial class Content
    {
        public const string ArticlesOfFirstEra = "articles_first";

        /// <summary>
        /// These are set only in RegisterMasterGames, so they stay null until it runs.
        /// AddMasterGameScenes and MasterGames read their names and scenes, so those must run after
        /// it.
        /// </summary>
        public static MasterGameMiniGamePrototype FindWordsGame { get; private set; }
        public static MasterGameMiniGamePrototype MemoryGame { get; private set; }
        public static MasterGameMiniGamePrototype QuizGame { get; private set; }
        public static MasterGameMiniGamePrototype BasketballGame { get; private set; }

        /// <summary>
        /// The games' interface scene: the Exit button. SceneManager loads it after the game's scene, so the game's
        /// objects have started (and made what their handlers use) when LoadedSceneMessage comes.
        /// </summary>
        public static GameSceneSO MasterGameHud { get; private set; }

        /// <summary>The difficulty window (a button per level, the leaderboard), the win, lose and exit windows.</summary>
        public static WindowPrototype MasterDifficultyWindow { get; private set; }
        public static WindowPrototype MasterWinWindow { get; private set; }
        public static WindowPrototype MasterLoseWindow { get; private set; }
        public static WindowPrototype MasterExitWindow { get; private set; }

        /// <summary>The first era's articles, in the order the quiz asks them (its tutorial asks the second, then the first).</summary>
        public static List<EncyclopediaArticleSO> GameArticles { get; } = new List<EncyclopediaArticleSO>();

        public static MasterGameMiniGamePrototype[] MasterGames => new[] { FindWordsGame, MemoryGame, QuizGame, BasketballGame };

        static partial void RegisterMasterGames()
        {
            GameArticles.Clear();
            // Each tuple is a title, a category and a description. The title is both the article's
            // name and the word, card or answer the games show.
            foreach (var (title, category, description) in new[]
                     {
                         ("Береста", Category.Item, "Кора берёзы, на ней писали письма."), ("Прялка", Category.Item, "На ней пряли нитки."),
                         ("Лапти", Category.Item, "Обувь, сплетённая из лыка."), ("Ладья", Category.Item, "Деревянная лодка с парусом."),
                         ("Кикимора", Category.Character, "Дух, что живёт за печкой."), ("Леший", Category.Character, "Хозяин леса."),
                         ("Домовой", Category.Character, "Хранитель дома."), ("Изба", Category.Location, "Деревянный дом с печью."),
                     })
            {
                // The id is 18100 plus the articles already added. The first tuple gets 18100 and
                // the eighth gets 18107.
                var article = Proto<WordArticleSO>(18100 + GameArticles.Count, title, title);
                article.Description = description;
                article.Sprite.name = title;
                article.Set("_guid", "game-article-" + article.Id).Set("_age", Age.First).Set("_category", category);
                // The asset is keyed by its guid and its title and tagged with the era label. The
                // quiz resolves its AssetReferences through the guid, and the encyclopedia loads
                // the articles by the label.
                UnityEngine.AddressableAssets.Addressables.RegisterAsset(article, article.Guid, title, ArticlesOfFirstEra);
                GameArticles.Add(article);
            }

            MasterDifficultyWindow = Window(DifficultyWindow());
            MasterWinWindow = Window(WinWindow());
            // The lose window's two buttons are named Again and Levels, because ConfirmWindow
            // names each button child after its label string.
            MasterLoseWindow = Window(ConfirmWindow<MasterMiniGameLoseWindow>("MasterGameLoseWindow", "Время вышло", "Again", "Levels"));
            var exit = ConfirmWindow<MasterMiniGameExitWindow>("MasterGameExitWindow", "Выйти из игры?", "Yes", "No");
            // Leaving from the difficulty window takes it along.
            var closeLevels = exit.transform.Find("Yes").gameObject.AddComponent<MessageCaller>().Set("_message", new CallCloseWindowCommandMessage(MasterDifficultyWindow));
            // The MessageCaller's Call is added as one more click listener on Yes. The close
            // message therefore goes out on the same click as whatever the exit window itself does
            // with that button.
            exit.transform.Find("Yes").GetComponent<Button>().onClick.AddListener(closeLevels.Call);
            MasterExitWindow = Window(exit);
            // The HUD scene is id 1800. It is made before the four MasterGame calls below, because
            // each one sets it as its scene's InterfaceScene; made after them, those scenes would
            // get null.
            MasterGameHud = Scene(1800, "MasterGameHUD");

            // Find words takes levels of grid lines, columns, words, whether the words are shown,
            // seconds and coins. Easy is a 4 by 8 grid with 3 shown words, 120 seconds and 10
            // coins. Hard is 6 by 9 with 5 hidden words, 90 seconds and 25 coins.
            FindWordsGame = MasterGame(18001, "FindWords", "Найди слова",
                WordsLevel("Лёгкий", 4, 8, 3, true, 120, 10), WordsLevel("Трудный", 6, 9, 5, false, 90, 25));
            // Memory takes pairs, seconds and the two point factors. Easy is 3 pairs in 60
            // seconds, and hard is 4 pairs in 45 seconds.
            MemoryGame = MasterGame(18002, "Memory", "Память",
                MemoryLevel("Лёгкий", 3, 60, 5, 0.2), MemoryLevel("Трудный", 4, 45, 8, 0.5));
            // The quiz takes the number of levels down and then the reward ladder in (coins,
            // points) steps. Easy has three steps, from 5/10 to 20/40. Hard has four, doubling
            // from 10/20 to 80/160.
            QuizGame = MasterGame(18003, "Quiz", "Викторина",
                QuizLevel("Лёгкий", 1, (5, 10), (10, 20), (20, 40)), QuizLevel("Трудный", 2, (10, 20), (20, 40), (40, 80), (80, 160)));
            // Each basketball level holds three moves. Easy keeps all three static, and hard makes
            // them move vertically, then horizontally, then on both axes.
            BasketballGame = MasterGame(18004, "Basketball", "Баскетбол",
                Level<BasketballDifficultySO>("Лёгкий").Set("_difficulty", Throws(Difficulty.Easy, BasketBB.MoveType.Static, BasketBB.MoveType.Static, BasketBB.MoveType.Static)),
                Level<BasketballDifficultySO>("Трудный").Set("_difficulty",
                    Throws(Difficulty.Hard, BasketBB.MoveType.DynamicVertical, BasketBB.MoveType.DynamicHorizontal, BasketBB.MoveType.DynamicBothAxis)));
        }

        /// <summary>
        /// The game's scene is registered and returned inside the prototype. The levels are kept in
        /// argument order, easy first, matching the Level1 and Level2 buttons of the difficulty
        /// window.
        /// </summary>
        private static MasterGameMiniGamePrototype MasterGame(int id, string name, string title, params BaseDifficultySO[] levels)
        {
            // The game's id is mapped onto the scene ids: 18001 - 18000 + 1800 = 1801, and 18004
            // gives 1804.
            var scene = Scene(id - 18000 + 1800, name);
            // SceneManager loads the HUD scene with the game's scene. This needs MasterGameHud to
            // have been made already.
            scene.InterfaceScene = MasterGameHud;
            Scenes.Add(scene);
            return Proto<MasterGameMiniGamePrototype>(id, name, title).Set("_scene", scene).Set("_listDifficulty", levels.ToList());
        }

        /// <summary>
        /// The longest word is set to the column count, so a word of the maximum length still fits
        /// in one grid row. For example, hard allows words of up to 9 letters in its 9 columns.
        /// Both levels share the same point factors, 10.0 and 0.5.
        /// </summary>
        private static SODifficulty WordsLevel(string name, int lines, int columns, int words, bool showWords, int seconds, int coins) =>
            Level<SODifficulty>(name).Set("_countLines", lines).Set("_countColumns", columns)
                .Set("_countWords", words).Set("_maxLengthWord", columns).Set("_isShowWords", showWords).Set("_timeInSec", seconds)
                .Set("_k1ForPoints", 10.0).Set("_k2ForPoints", 0.5).Set("_rewardPrototype", Reward(coins, 0));

        /// <summary>
        /// There are always 2 rows, and the column count equals the pair count. That gives exactly
        /// 2 × pairs card slots: easy has 2 × 3 = 6 cards, and hard has 2 × 4 = 8.
        /// </summary>
        private static MemoryDifficulty MemoryLevel(string name, int pairs, int seconds, double k1, double k2) =>
            Level<MemoryDifficulty>(name).Set("_numberOfPairs", pairs).Set("_time", seconds)
                .Set("_numberOfRowsItems", 2).Set("_numberOfColumnsItems", pairs).Set("_k1", k1).Set("_k2", k2);

        /// <summary>
        /// Each (coins, points) step becomes one QuizReward, kept in the order given. The list
        /// therefore runs from the lowest step to the highest.
        /// </summary>
        private static QuizDifficultySO QuizLevel(string name, int levelsDown, params (int coins, int points)[] ladder) =>
            Level<QuizDifficultySO>(name).Set("_numberOfLevelsDown", levelsDown)
                .Set("_rewardSteps", ladder.Select(step => new QuizReward { Coins = step.coins, Points = step.points }).ToList());

        /// <summary>
        /// The level's serialized _name and its object name are both set to the same title, for
        /// example "Лёгкий".
        /// </summary>
        private static T Level<T>(string name) where T : BaseDifficultySO
        {
            var level = ScriptableObject.CreateInstance<T>().Set("_name", name);
            level.name = name;
            return level;
        }

        /// <summary>
        /// This builds the basketball difficulty from its difficulty and its list of moves.
        /// </summary>
        private static DifficultyBB Throws(Difficulty difficulty, params BasketBB.MoveType[] moves)
        {
            object throws = new DifficultyBB();
            throws.Set("_difficulty", difficulty).Set("_moves", moves.ToList());
            return (DifficultyBB) throws;
        }

        /// <summary>A button per difficulty and the leaderboard: a row per leader with place, name, score and medal.</summary>
        private static MasterMiniGameDifficultyWindow DifficultyWindow()
        {
            // The window prefab carries the level buttons and, on the same object, the
            // leaderboard.
            var window = Engine.NewPrefab("MasterGameDifficultyWindow").AddComponent<MasterMiniGameDifficultyWindow>();
            var levels = new List<Button>();
            foreach (var (name, title) in new[] { ("Level1", "Лёгкий"), ("Level2", "Трудный") })
            {
                // Each button child is named Level1 or Level2 and gets a Title text. The list
                // keeps them in that order for the window's _difficultyButtons.
                levels.Add(Build.Child<Button>(window, name));
                Text(levels.Last(), "Title", title);
            }
            var scroll = Build.Child<ScrollRect>(window, "Leaders");
            scroll.content = Build.Child<RectTransform>(scroll, "List");
            // The vertical layout stacks the leader rows that are placed in the list one under
            // another.
            scroll.content.gameObject.AddComponent<VerticalLayoutGroup>();
            // The leader row is a prefab of its own, not a child of the window. It is handed to
            // the leaderboard as _prefabPanel.
            var row = Engine.NewPrefab("Leader").AddComponent<MasterMiniGameLeaderBoardPanel>();
            // The field names, including _textPonts, are the component's own field names as given,
            // so they must be kept as written.
            row.Set("_textPosition", Text(row, "Place")).Set("_textName", Text(row, "Name")).Set("_textPonts", Text(row, "Score"));
            foreach (var medal in new[] { "_goldPlace", "_silverPlace", "_bronzePlace", "_otherPlace", "_leaderPlate" })
                row.Set(medal, Build.Child<Image>(row, medal.Substring(1)).gameObject);
            window.gameObject.AddComponent<MasterMiniGameLeaderBoard>().Set("_container", scroll.content).Set("_prefabPanel", row);
            return window.Set("_difficultyButtons", levels);
        }

        private static MasterMiniGameWinWindow WinWindow()
        {
            // The win window shows its title and has texts for the points and the coins, an Ok
            // button and an Animator.
            var window = Engine.NewPrefab("MasterGameWinWindow").AddComponent<MasterMiniGameWinWindow>();
            Text(window, "Title", "Победа!");
            return window.Set("_textPoints", Text(window, "Points")).Set("_textGold", Text(window, "Coins"))
                .Set("_button", Build.Child<Button>(window, "Ok")).Set("_animator", window.gameObject.AddComponent<Animator>());
        }

        private static T ConfirmWindow<T>(string name, string question, string first, string second) where T : MasterMiniGameConfirmWindow
        {
            // This works for any confirm window type: the caller picks the component and gives the
            // question and the two button names.
            var window = Engine.NewPrefab(name).AddComponent<T>();
            Text(window, "Title", question);
            return window.Set("_button1", Build.Child<Button>(window, first)).Set("_button2", Build.Child<Button>(window, second));
        }

        /// <summary>
        /// A game's scene: its manager with the shared windows, the exit to the master room and its tutorial (a step per
        /// object it lifts); its play lies in the child Game.
        /// </summary>
        private static T GameScene<T>(MasterGameMiniGamePrototype game, params string[] tutorial) where T : MasterMiniGameManager
        {
            // The manager sits on a root object named after the game's prototype, with a Canvas on
            // that same object.
            var manager = Build.Root<T>(game.name);
            manager.gameObject.AddComponent<Canvas>();
            // Each string becomes one tutorial step whose object name is that string. A name
            // listed twice makes two steps on the same object; for example, find words has six
            // steps, with Leaders twice and Words four times.
            manager.gameObject.AddComponent<TutorialManager>()
                .Set("_tutorialSteps", tutorial.Select(lifted => new TutorialStep { TutorialObjectNames = { lifted } }).ToList());
            // Every game's manager gets the same three shared windows and MasterRoom as the room
            // it leaves to.
            return manager.Set("_miniGamePrototype", game).Set("_windowSelectDifficulty", MasterDifficultyWindow)
                .Set("_windowLose", MasterLoseWindow).Set("_windowWin", MasterWinWindow).Set("_exitRoomSO", MasterRoom);
        }

        private static TimerHandlerInUI Timer<T>(Component parent) where T : TimerHandlerInUI
        {
            var timer = Build.Child<T>(parent, "Timer");
            return timer.Set("_textTime", timer.gameObject.AddComponent<TextMeshProUGUI>());
        }

        /// <summary>The letter grid (a row per line, named "row_column"), the words to find with their pictures, the counter, the timer and the cat.</summary>
        internal static void BuildFindWords()
        {
            // The names Leaders and Words match the objects the tutorial steps lift.
            var manager = GameScene<FindWordsManager>(FindWordsGame, "Leaders", "Leaders", "Words", "Words", "Words", "Words");
            var game = Build.Child<RectTransform>(manager, "Game");
            var plate = Build.Child<RectTransform>(game, "Plate");
            var grid = Rect(plate, "Grid", 720, 480);
            // The grid layout arranges the letter items placed under Grid.
            grid.gameObject.AddComponent<GridLayoutGroup>();
            var words = Build.Child<VerticalLayoutGroup>(game, "Words");
            var state = Build.Child<UIPanelState>(game, "State");
            state.Set("_textCountWords", Text(state, "Count")).Set("_textDiff", Text(state, "Difficulty")).Set("_timer", Timer<TimerHandlerInUI>(state));
            var cat = Build.Child<SkeletonGraphic>(game, "Cat");
            // The skeleton data is made in code, and the three animations are added by name so
            // that the cat has idle, emote_yes and emote_no to play.
            cat.skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            foreach (var animation in new[] { "idle", "emote_yes", "emote_no" })
                cat.skeletonDataAsset.GetSkeletonData(true).Animations.Add(new Spine.Animation(animation, 1));

            // The letter prefab has its symbol text plus Light and Cross objects that the item
            // switches.
            var letter = Engine.NewPrefab("Letter").AddComponent<FindWordsItem>();
            letter.Set("_text", Text(letter, "Symbol")).Set("_light", Build.Child<Image>(letter, "Light").gameObject)
                .Set("_cross", Build.Child<Image>(letter, "Cross").gameObject);
            // The word panel prefab has a picture, a caption plate with text, and a Found check
            // mark.
            var word = Engine.NewPrefab("Word").AddComponent<UIPanelItems>();
            var caption = Build.Child<Image>(word, "Caption");
            word.Set("_image", Build.Child<Image>(word, "Picture")).Set("_plateText", caption.gameObject).Set("_text", Text(caption, "Text"))
                .Set("_checkMark", Build.Child<Image>(word, "Found").gameObject);
            // The probability asset lists one epoch, Epoch, and _epoch1 holds the single value
            // 100.
            var probability = ScriptableObject.CreateInstance<SOProbabilityWord>().Set("_listEpochs", new List<WELVIZA.QuestSystem.EpochPrototype> { Epoch })
                .Set("_epoch1", new List<int> { 100 });
            // This wires everything to the manager: the letter and word prefabs, the state panel,
            // the Game root, the plate, the word list's parent, the grid and the cat.
            manager.Set("_itemPrefab", letter).Set("_itemPanelPrefab", word).Set("_uiPanelState", state).Set("_rootObj", game.gameObject)
                .Set("_mainPlate", plate.gameObject).Set("_probabilityWord", probability).Set("_transformParentPanelItems", words.transform)
                .Set("_transformGridControl", grid).Set("_catSkeletonGraphic", cat);
        }

        /// <summary>The cards (a template in the grid, face with picture and title, back), the blocker, the pairs found, the level and the timer.</summary>
        internal static void BuildMemory()
        {
            // This gives nine tutorial steps over Leaders, Progress, Difficulty and Timer, some of
            // them repeated.
            var manager = GameScene<MemoryManager>(MemoryGame, "Leaders", "Leaders", "Progress", "Difficulty", "Timer", "Progress", "Timer", "Difficulty", "Progress");
            var game = Build.Child<RectTransform>(manager, "Game");
            var cards = Rect(game, "Cards", 600, 300);
            cards.gameObject.AddComponent<GridLayoutGroup>();
            // The card is a template inside the Cards grid. It is handed to the manager as
            // _prefabItem.
            var card = Build.Child<MemoryItem>(cards, "Card", false);
            var face = Build.Child<Image>(card, "Face");
            // A card has a face, with a picture and title under it, and a back as separate
            // objects, so its two sides can be swapped.
            card.Set("_faceSide", face.gameObject).Set("_image", Build.Child<Image>(face, "Picture")).Set("_title", Text(face, "Title"))
                .Set("_backSide", Build.Child<Image>(card, "Back").gameObject);
            // The manager gets a 1 second animation delay, the Block object, the card template, a
            // Timer under Game, and the Progress and Difficulty texts.
            manager.Set("_animationDelay", 1f).Set("_rootObj", game.gameObject).Set("_blockObj", Build.Child<Image>(game, "Block").gameObject)
                .Set("_prefabItem", card).Set("_timer", Timer<TimerHandlerInUI>(game))
                .Set("_progressText", Text(game, "Progress")).Set("_difficultyText", Text(game, "Difficulty"));
        }

        /// <summary>The question (picture or description), four answers, the reward ladder and the round lights (templates), the round timer.</summary>
        internal static void BuildQuiz()
        {
            // This gives eight tutorial steps over Leaders, Question, Ladder, Rounds and Timer.
            var manager = GameScene<QuizManager>(QuizGame, "Leaders", "Leaders", "Question", "Ladder", "Rounds", "Question", "Ladder", "Timer");
            var game = Build.Child<RectTransform>(manager, "Game");
            var question = Build.Child<RectTransform>(game, "Question");
            var answers = Build.Child<HorizontalLayoutGroup>(game, "Answers");
            // This makes four answer panels, Answer1 to Answer4, in a horizontal row. Each has a
            // Title text and a Button on its own object, and they are passed in that order as
            // _answerPanels.
            var panels = Enumerable.Range(1, 4).Select(i =>
            {
                var panel = Build.Child<QuizAnswerPanel>(answers, "Answer" + i);
                return panel.Set("_answerText", Text(panel, "Title")).Set("_button", panel.gameObject.AddComponent<Button>());
            }).ToArray();
            // The Step sits under Ladder and is the manager's reward panel prefab, with a coins
            // text and green and red lights.
            var step = Build.Child<QuizRewardPanel>(Build.Child<VerticalLayoutGroup>(game, "Ladder"), "Step");
            step.Set("_textCoins", Text(step, "Coins")).Set("_correctLight", Build.Child<Image>(step, "Green").gameObject)
                .Set("_incorrectLight", Build.Child<Image>(step, "Red").gameObject);
            // The Round sits under Rounds and is the manager's indicator prefab, with green and
            // red lights.
            var round = Build.Child<QuizIndicator>(Build.Child<HorizontalLayoutGroup>(game, "Rounds"), "Round");
            round.Set("_correctLight", Build.Child<Image>(round, "Green").gameObject).Set("_incorrectLight", Build.Child<Image>(round, "Red").gameObject);
            // The quiz timer also gets an Image on its own object.
            var timer = Timer<QuizTimer>(game);
            timer.Set("_timerImage", timer.gameObject.AddComponent<Image>());
            var questions = ScriptableObject.CreateInstance<QuizReferencesCollectionSO>().Set("_availableArticlesReferences",
                GameArticles.Select(article => new AssetReferenceT<EncyclopediaArticleSO>(article.Guid)).ToArray());
            manager.Set("_referencesCollectionSO", questions).Set("_rootObj", game.gameObject).Set("_questionPanel", question.gameObject)
                .Set("_questionImage", Build.Child<Image>(question, "Picture")).Set("_questionText", Text(question, "Text"))
                .Set("_answerPanels", panels).Set("_prefabRewardPanel", step).Set("_prefabIndicator", round).Set("_timer", timer);
        }

        /// <summary>
        /// The court: the sounds, and the gameplay each game instantiates. In it the hoop, in a zone whose field is a
        /// little larger than the hoop, left of where the balls spawn (the tutorial's first spot is the zone's centre);
        /// the hoop's colliders on its object: the zone above it, the top and bottom checks across the ring, the left
        /// check at its left edge; the ball (thrown by dragging it, with its aim and trajectory); a result point per throw.
        /// </summary>
        internal static void BuildBasketball()
        {
            // This gives six tutorial steps: Leaders three times, then Progress three times.
            var manager = GameScene<GameManagerBB>(BasketballGame, "Leaders", "Leaders", "Leaders", "Progress", "Progress", "Progress");
            var sounds = Build.Child<SoundManagerBB>(manager, "Sounds");
            // Each of the seven sound fields gets a generated clip named after the field without
            // its underscore.
            foreach (var clip in new[] { "_ballSpawn", "_ballThrow", "_ballHitOther", "_ballHitRing", "_successfulAttempt", "_unsuccessfulAttempt", "_gameEnd" })
                sounds.Set(clip, AudioClip.Create(clip.Substring(1), .5f));
            var gameplay = Engine.NewPrefab("Gameplay").AddComponent<GameplayBB>();

            var zone = Build.Child<SpawnZoneBB>(gameplay, "Zone");
            var hoop = Build.Child<SpriteRenderer>(zone, "Hoop");
            // The hoop's sprite is made from a 100 by 100 texture with its pivot at the centre.
            hoop.sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), Vector2.one / 2);
            zone.Set("_fieldSize", new Vector2(1.4f, 1f)).Set("_fieldOffset", new Vector2(-3.75f, 0)).Set("_target", hoop);
            // The four boxes are added to the hoop in a fixed order. BasketBB takes indices 1, 2
            // and 3 as its top, bottom and left checks, so reordering them would swap those roles.
            var checks = new[] { (new Vector2(0, 1), new Vector2(2.4f, 1.2f)), (Vector2.zero, new Vector2(1.2f, .4f)), (Vector2.zero, new Vector2(1.2f, .4f)), (new Vector2(-.8f, 0), new Vector2(.2f, .4f)) }
                .Select(box =>
                {
                    var collider = hoop.gameObject.AddComponent<BoxCollider2D>();
                    collider.offset = box.Item1;
                    collider.size = box.Item2;
                    // Each box is a trigger, so it reports overlaps without blocking the ball.
                    collider.isTrigger = true;
                    return collider;
                }).ToArray();
            var animation = hoop.gameObject.AddComponent<BasketAnimationBB>().Set("_animator", hoop.gameObject.AddComponent<Animator>());
            // The basket is given the gameplay, its animation, an Fx particle child, the three
            // checks and the zone it sits in.
            var basket = hoop.gameObject.AddComponent<BasketBB>().Set("_gameplay", gameplay).Set("_animation", animation)
                .Set("_fx", Build.Child<ParticleSystem>(hoop, "Fx")).Set("_topCheck", checks[1]).Set("_botCheck", checks[2])
                .Set("_leftCheck", checks[3]).Set("_spawnZoneBB", zone);

            var ball = Engine.NewPrefab("Ball");
            ball.AddComponent<BoxCollider2D>().size = new Vector2(.5f, .5f);
            // A kinematic body is not moved by gravity or forces.
            ball.AddComponent<Rigidbody2D>().isKinematic = true;
            var trajectory = Build.Child<TrajectoryRendererBB>(ball.transform, "Trajectory");
            trajectory.Set("_lineRenderer", trajectory.gameObject.AddComponent<LineRenderer>());
            // BallBB and the controller sit on the ball's root. The controller also gets the
            // trajectory child.
            var control = ball.AddComponent<BallControllerBB>().Set("_ball", ball.AddComponent<BallBB>()).Set("_trajectory", trajectory);
            var view = Build.Child<ControllerViewBB>(ball.transform, "Control");
            view.Set("_ballController", control).Set("_controlArea", Build.Child<SpriteRenderer>(view, "Area"))
                .Set("_controlPointer", Build.Child<SpriteRenderer>(view, "Pointer"));
            // BallManagementBB gets the ball prefab's BallBB. It sits under Gameplay at (0, -2).
            var balls = Build.Child<BallManagementBB>(gameplay, "Balls").Set("_ballPrefab", ball.GetComponent<BallBB>());
            balls.transform.position = new Vector3(0, -2);

            var result = Build.Child<ResultViewBB>(gameplay, "Result");
            var points = Build.Child<HorizontalLayoutGroup>(result, "Points");
            // This makes three result points, Point1 to Point3, each with Disabled, Completed and
            // Failed images. Each basketball level also has three moves.
            var throws = Enumerable.Range(1, 3).Select(i =>
            {
                var point = Build.Child<ResultCheckPointBB>(points, "Point" + i);
                return point.Set("_disabled", Build.Child<Image>(point, "Disabled").gameObject)
                    .Set("_completed", Build.Child<Image>(point, "Completed").gameObject).Set("_failed", Build.Child<Image>(point, "Failed").gameObject);
            }).ToList();
            // The result view is given its points, the basket, a Progress slider and the group
            // holding the points.
            result.Set("_checkPoints", throws).Set("_basket", basket).Set("_slider", Build.Child<Slider>(result, "Progress")).Set("_checkPointGroup", points.transform);
            gameplay.Set("_basket", basket).Set("_resultView", result);
            manager.Set("_gameplay", gameplay);
        }
    }

    public static partial class Scenes
    {
        static partial void AddMasterGameScenes()
        {
            // Builders are keyed by the prototypes' names, so this must run after
            // RegisterMasterGames has set the games and the HUD.
            _builders[Content.FindWordsGame.name] = Content.BuildFindWords;
            _builders[Content.MemoryGame.name] = Content.BuildMemory;
            _builders[Content.QuizGame.name] = Content.BuildQuiz;
            _builders[Content.BasketballGame.name] = Content.BuildBasketball;
            // The HUD is a canvas named GameHUD whose Exit button sends the command that opens the
            // exit window.
            _builders[Content.MasterGameHud.name] = () => HudButton(Build.Root<Canvas>("GameHUD"), "Exit", new CallOpenWindowCommandMessage(Content.MasterExitWindow));
            // The master room gets a Games canvas with a door per game, in MasterGames order, each
            // leading to that game's scene.
            AddToLocation(Content.MasterRoom, () =>
            {
                var doors = Build.Root<Canvas>("Games");
                foreach (var game in Content.MasterGames)
                    Door(doors, game.name, game.Scene);
            });
        }

        /// <summary>The encyclopedia's manager that loads the articles by era, unless the encyclopedia's managers hold it already.</summary>
        static partial void BuildMasterGameManagers()
        {
            // FindObjectOfType only sees loaded, active objects. A second EncyclopediaManager is
            // made only when none is found, with no unlock listeners and Age.First mapped to the
            // era's label.
            if (UnityEngine.Object.FindObjectOfType<EncyclopediaManager>() == null)
                Build.Root<EncyclopediaManager>("EncyclopediaManager").Set("_unlockListeners", new WELVIZA.Encyclopedia.ArticleUnlocker.IArticleUnlockListener[0])
                    .Set("_ageToAddressableLabel", new SerializedDictionary<Age, string> { [Age.First] = Content.ArticlesOfFirstEra });
        }
    }
}
