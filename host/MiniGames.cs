// The task mini-games: their content (prototypes, speeches, the helper's dialog) and their scenes.
//
// How a task mini-game is built and reached (the same for every game on the MiniGameManager frame):
// - Its scene is a builder that starts with `MiniGame<TManager>(rootName)`: a canvas holding the game's manager,
//   enabled as the scene is built, so that it hears the task's StartMiniGameMessage, and around it the shared
//   frame: the helper (HelperMinigame: the speeches, hints and its button), the victory panel whose button publishes
//   EndMiniGameMessage, and the continue button (DefeatPanel) offered when the wrong attempts run out. The builder
//   then adds the game's own objects under the root. Add it in the area's Add...Scenes hook: `_builders[name] = BuildX;`.
// - `Content.MiniGameTasks(sceneId, sceneName, firstTaskId, prototype[, play][, back])` makes that scene loadable by id
//   (a GameSceneSO) and returns the tasks a quest lists to play it, as a quest line holds them: a TaskNewLocation
//   that loads the game's scene, the TaskMiniGame with the game's prototype (`play`, else a new one; it publishes
//   StartMiniGameMessage once the scene and its manager are there, and completes on EndMiniGameMessage, which the
//   victory panel's button publishes), and, given a scene `back`, a TaskNewLocation to it. Put them in a quest of a
//   line (Content.AddQuest, host/Quests.cs; the puzzles are a quest of the second line, from the village and back to
//   it). Two TaskNewLocation in a row load their scene twice (QuestManager activates the line again at the end of the
//   frame a location of the line loads in), so leave out `back` where the next task loads a scene: another
//   mini-game's, or the line's way home. Ids 3000-3999 are taken here.
// The game's own dialog for the helper's intro and outro is `Content.HelperDialog` (the manager's _dialogForHelperSpeech).
// VictoryPanel arms itself in Start, at the first StartMiniGameMessage it hears after it: the task's first one comes in
// the frame the scene loads, before Start; QuestManager's activation of the line at that frame's end publishes it again.
using System.Collections.Generic;
using System.Linq;
using Fungus;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Dialogs;
using WELVIZA.Helper;
using WELVIZA.Minigames;
using WELVIZA.Minigames.Puzzle;

namespace Host
{
    public static partial class Content
    {
        public const int PicturePuzzleSceneId = 301;
        public const string PicturePuzzleScene = "PicturePuzzle";
        public const int ColumnPuzzleSceneId = 302;
        public const string ColumnPuzzleScene = "ColumnPuzzle";

        /// <summary>The helper's dialog: a Fungus flowchart whose command says each phrase the HelperFungusDialog hands it.</summary>
        public static GameObject HelperDialog { get; private set; }

        /// <summary>A picture of four parts to put on their places, with one part that belongs to none.</summary>
        public static PuzzlePrototype PicturePuzzle { get; private set; }

        /// <summary>Four words to put into their columns.</summary>
        public static PuzzlePrototype ColumnPuzzle { get; private set; }

        /// <summary>Go to the picture puzzle and play it (in Content.MiniGameTask); the same for the column puzzle.</summary>
        public static TaskPrototype[] PicturePuzzleTasks { get; private set; }
        public static TaskPrototype[] ColumnPuzzleTasks { get; private set; }
        public static QuestPrototype PuzzlesQuest { get; private set; }

        static partial void RegisterMiniGames()
        {
            HelperDialog = NewHelperDialog();

            PicturePuzzle = Puzzle(3001, "Собери картинку", "Собери картинку: перетащи каждый кусочек на его место.",
                "Картинка собрана!", "Этот кусочек подойдёт сюда.");
            PicturePuzzle.wrongSpeech = Speech("Не сюда. Посмотри на образец.");
            PicturePuzzle.wrongFragmentSpeech = Speech("Этот кусочек лишний.");
            PicturePuzzle.wrongFragments.Add(Picture("лишний"));
            PicturePuzzle.SamplePuzzle = Picture("образец");
            PicturePuzzleTasks = MiniGameTasks(PicturePuzzleSceneId, PicturePuzzleScene, 3010, PicturePuzzle, MiniGameTask);

            ColumnPuzzle = Puzzle(3002, "Разложи по столбцам", "Разложи слова: оружие налево, одежда направо.",
                "Всё на своих местах!", "Это слово из этого столбца.");
            ColumnPuzzle.offsetX = 1.5f;
            ColumnPuzzle.offsetY = 3;
            ColumnPuzzleTasks = MiniGameTasks(ColumnPuzzleSceneId, ColumnPuzzleScene, 3020, ColumnPuzzle, back: Village);

            // Both puzzles in the second quest line (the picture puzzle in its mini-game task, Content.MiniGameTask), from
            // the village and back to it, where the line goes on.
            PuzzlesQuest = ScriptableObject.CreateInstance<QuestPrototype>().Set("allTasks", PicturePuzzleTasks.Concat(ColumnPuzzleTasks).ToList());
            PuzzlesQuest.Initialize(3000, "Puzzles", "Головоломки", "", null);
            PuzzlesQuest.name = PuzzlesQuest.AssetName;
            AddQuest(PuzzlesQuest);
        }

        /// <summary>A mini-game's prototype with the helper's intro and outro.</summary>
        public static T GamePrototype<T>(int id, string title, string intro, string outro) where T : MiniGamePrototype
        {
            var game = ScriptableObject.CreateInstance<T>();
            game.Initialize(id, title, title, "", null);
            game.name = title;
            game.speeches.Add(new Speech { index = 0, helperSpeech = Speech(intro) });
            game.speeches.Add(new Speech { index = 1, helperSpeech = Speech(outro) });
            return game;
        }

        /// <summary>
        /// The mini-game's scene, loadable by id, and the tasks that reach it: load it and play the game (in the given
        /// mini-game task, else a new one); with a scene to go back to, a third task loads it.
        /// </summary>
        public static TaskPrototype[] MiniGameTasks(int sceneId, string sceneName, int firstTaskId, MiniGamePrototype game,
            TaskMiniGamePrototype play = null, GameSceneSO back = null)
        {
            var scene = Scene(sceneId, sceneName);
            Scenes.Add(scene);
            var tasks = new List<TaskPrototype>
            {
                GameTask<TaskNewLocationPrototype>(firstTaskId, "Go" + sceneName, "Пойти играть").Set("_location", scene),
                (play ?? GameTask<TaskMiniGamePrototype>(firstTaskId + 1, sceneName, game.Title)).Set("_miniGameProto", game),
            };
            if (back != null) tasks.Add(GameTask<TaskNewLocationPrototype>(firstTaskId + 2, "Back" + sceneName, "Вернуться").Set("_location", back));
            return tasks.ToArray();
        }

        private static T GameTask<T>(int id, string name, string title) where T : TaskPrototype
        {
            var task = ScriptableObject.CreateInstance<T>();
            task.Initialize(id, name, title, "", null);
            task.name = name;
            return task;
        }

        /// <summary>A puzzle with its intro (speech 0), outro (speech 1) and hint, two attempts and a hint after 5 idle seconds.</summary>
        private static PuzzlePrototype Puzzle(int id, string title, string intro, string outro, string hint)
        {
            var puzzle = ScriptableObject.CreateInstance<PuzzlePrototype>();
            puzzle.Initialize(id, title, title, "", null);
            puzzle.name = title;
            puzzle.attemptQuantity = 2;
            puzzle.hintTimer = 5;
            puzzle.itemScale = 1;
            puzzle.offsetX = puzzle.offsetY = 0.5f;
            puzzle.hintSpeech = Speech(hint);
            puzzle.speeches.Add(new Speech { index = 0, helperSpeech = Speech(intro) });
            puzzle.speeches.Add(new Speech { index = 1, helperSpeech = Speech(outro) });
            return puzzle;
        }

        private static HelperSpeechSO Speech(string text)
        {
            var speech = ScriptableObject.CreateInstance<HelperSpeechSO>();
            speech.name = text;
            return speech.Set("Phrases", new List<HelperSpeechSO.PhrasesStruct> { new HelperSpeechSO.PhrasesStruct { text = text } });
        }

        public static Sprite Picture(string name)
        {
            var sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), Vector2.one / 2);
            sprite.name = name;
            return sprite;
        }

        /// <summary>
        /// The helper's dialog prefab: the speaker's say dialog on a canvas that takes the clicks over the game, and a flowchart
        /// that runs, from its start, the command waiting for the phrases; a click on the dialog goes on.
        /// </summary>
        private static GameObject NewHelperDialog()
        {
            var dialog = Engine.NewPrefab("HelperDialog");
            dialog.AddComponent<HelperFungusDialog>();
            var canvas = Build.Child<Canvas>(dialog.transform, "Canvas");
            canvas.gameObject.AddComponent<GraphicRaycaster>();
            var say = Build.Child<SayDialog>(canvas, "SayDialog");
            say.gameObject.AddComponent<DialogInput>().SetClickMode(ClickMode.ClickOnDialog);
            say.Set("nameText", Build.Child<TextMeshProUGUI>(say, "Name")).Set("storyText", Build.Child<TextMeshProUGUI>(say, "Story"));
            say.titlePositionChanger = say.gameObject.AddComponent<TitlePositionChanger>();

            var helper = ScriptableObject.CreateInstance<CharacterPrototype>().Set("_uiSkeletonDataAsset", ScriptableObject.CreateInstance<SkeletonDataAsset>());
            helper.Initialize(3900, "Helper", "Помощник", "", null);
            var flowchart = Build.Child<Flowchart>(dialog.transform, "Flowchart");
            var command = flowchart.gameObject.AddComponent<CharacterPortraitWithActionActivationFungusCommand>()
                .Set("characterPrototype", helper).Set("setSayDialog", say);
            command.isTalking = true;
            var block = flowchart.gameObject.AddComponent<Block>().Set("commandList", new List<Command> { command });
            flowchart.gameObject.AddComponent<GameStarted>().ParentBlock = block;
            return dialog;
        }
    }

    public static partial class Scenes
    {
        static partial void AddMiniGameScenes()
        {
            _builders[Content.PicturePuzzleScene] = BuildPicturePuzzle;
            _builders[Content.ColumnPuzzleScene] = BuildColumnPuzzle;
        }

        /// <summary>The mini-game helper: it says a CallHelperMinigameMessage's phrases; its button hides it.</summary>
        public static HelperMinigame MiniGameHelper()
        {
            var helper = Build.Root<HelperMinigame>("Helper");
            return helper.Set("_storyText", Build.Child<TextMeshProUGUI>(helper, "Text"))
                .Set("_button", Build.Child<Button>(helper, "Button"))
                .Set("_animator", helper.gameObject.AddComponent<Animator>())
                .Set("_icon", Build.Child<Image>(helper, "Icon"));
        }

        /// <summary>
        /// The root of a mini-game's scene: a canvas with the game's manager, and the shared frame beside it: the helper, the
        /// victory panel and the continue button.
        /// </summary>
        public static T MiniGame<T>(string name) where T : MiniGameManager
        {
            var game = Build.Root<Canvas>(name).gameObject.AddComponent<T>();
            game.Set("_dialogForHelperSpeech", Content.HelperDialog);

            MiniGameHelper();

            var victory = Build.Root<Canvas>("Victory");
            var text = Build.Child<TextMeshProUGUI>(victory, "Text");
            text.text = "Победа!";
            var image = Build.Child<Image>(victory, "Image");
            image.gameObject.AddComponent<VictoryImage>().Set("_image", image).Set("_duration", 1f);
            var button = Build.Child<Button>(victory, "Button");
            Build.Child<TextMeshProUGUI>(button, "Label").text = "Дальше";
            victory.gameObject.AddComponent<VictoryPanel>().Set("_button", button).Set("_canvas", victory).Set("_text", text);

            // The defeat panel's shade takes the clicks over the game while it is open.
            var defeat = Build.Root<DefeatPanel>("Continue");
            defeat.gameObject.AddComponent<Canvas>();
            defeat.gameObject.AddComponent<GraphicRaycaster>();
            Build.Child<Image>(defeat, "Shade", false);
            var skip = Build.Child<Button>(defeat, "Continue", false);
            Label(skip, "Продолжить");
            defeat.Set("_replayGameButton", Build.Child<Button>(defeat, "Replay", false)).Set("_continueButton", skip);
            return game;
        }

        /// <summary>A button's label, the size of a button (3 by 1).</summary>
        public static void Label(Component button, string text)
        {
            var label = Build.Child<TextMeshProUGUI>(button, "Label");
            label.text = text;
            label.rectTransform.sizeDelta = new Vector2(3, 1);
        }

        /// <summary>The puzzles' shared parts: the fragment and hint prefabs, the pivots and fragments under the manager, the drop effects.</summary>
        private static T Puzzle<T>(string name, PuzzleItem item, Transform fragments, params Transform[] parts) where T : PuzzleManager
        {
            var puzzle = MiniGame<T>(name);
            var hint = Engine.NewPrefab("Hint").AddComponent<PuzzleHint>();
            hint.gameObject.AddComponent<Image>().sprite = Content.Picture("указатель");
            puzzle.Set("_puzzleItemPrefab", item).Set("_puzzleHintPrefab", hint).Set("_panelForFragments", fragments.gameObject)
                .Set("_canvas", puzzle.GetComponent<Canvas>());
            foreach (var part in parts) part.SetParent(puzzle.transform, false);

            var effects = Build.Root<RenderParticlesEffect>("Effects");
            var vfx = Engine.NewPrefab("Vfx").AddComponent<RawImage>();
            effects.Set("particlesCamera", effects.gameObject.AddComponent<Camera>()).Set("_rawImage", vfx.gameObject)
                .Set("_correctParticles", Particles(effects, "Correct")).Set("_wrongParticles", Particles(effects, "Wrong"));
            return puzzle;
        }

        private static ParticleSystem Particles(Component parent, string name)
        {
            var particles = Build.Child<ParticleSystem>(parent, name);
            var main = particles.main;
            main.duration = 1;
            return particles;
        }

        /// <summary>
        /// The picture puzzle: four pivots above, the fragments (one too many) in a scroll view below, the sample picture
        /// shown at the start and reopened by its button.
        /// </summary>
        private static void BuildPicturePuzzle()
        {
            var pivots = Build.Root<RectTransform>("Pivots");
            pivots.localPosition = new Vector3(0, 2, 0);
            for (var i = 0; i < 4; i++)
            {
                var pivot = Build.Child<Image>(pivots, "Pivot" + i);
                pivot.transform.localPosition = new Vector3(i * 2 - 3, 0, 0);
                pivot.sprite = Content.Picture("часть " + (i + 1));
                pivot.gameObject.AddComponent<DynamicPivotForFragmentImage>();
            }

            var item = Engine.NewPrefab("PuzzleItem").AddComponent<Image>().gameObject.AddComponent<PuzzleItem>();
            item.Set("_outline", Content.Picture("контур"));
            Build.Child<Image>(item, "Fragment").gameObject.AddComponent<PuzzleDragDrop>();
            var popUp = Build.Child<Image>(item, "PopUp");
            popUp.enabled = false;
            item.gameObject.AddComponent<PopUp>().Set("popUpObject", popUp);

            var scroll = Build.Root<ScrollViewSystem>("ScrollView");
            scroll.transform.localPosition = new Vector3(0, -3, 0);
            var fragments = Build.Child<RectTransform>(scroll, "Fragments");
            scroll.Set("_content", fragments.gameObject).Set("_maxActiveItems", 5)
                .Set("_leftButton", Build.Child<Button>(scroll, "Left")).Set("_rightButton", Build.Child<Button>(scroll, "Right"));

            var puzzle = Puzzle<PuzzleManager>("Puzzle", item, fragments, pivots, scroll.transform);
            puzzle.Set("_scrollViewSystem", scroll);

            var progress = Build.Child<PuzzleProgress>(puzzle, "Progress", false);
            progress.Set("_fillImage", Build.Child<Image>(progress, "Fill")).Set("_text", Build.Child<TextMeshProUGUI>(progress, "Percent"))
                .Set("_rightFragmentsPanel", pivots);
            progress.gameObject.SetActive(true);

            var sample = Build.Child<SamplePuzzle>(puzzle, "Sample");
            var panel = Build.Child<Image>(sample, "Panel");
            Build.Child<Button>(panel, "Close");
            var open = Build.Child<Button>(sample, "Open");
            sample.Set("_puzzleManager", puzzle).Set("_panel", panel.gameObject).Set("_panelIcon", panel)
                .Set("_panelOpenButton", open).Set("_openPanelButtonIcon", open.gameObject.AddComponent<Image>());
        }

        /// <summary>
        /// The column puzzle: two columns of hidden word blocks (weapons on the left, clothes on the right) and the words
        /// below, each in a holder.
        /// </summary>
        private static void BuildColumnPuzzle()
        {
            var pivots = Build.Root<RectTransform>("Pivots");
            pivots.localPosition = new Vector3(0, 1, 0);
            Column(pivots, "Оружие", -3, "Лук", "Копьё");
            Column(pivots, "Одежда", 3, "Рубаха", "Сапоги");

            var item = Engine.NewPrefab("Word").AddComponent<Image>().gameObject.AddComponent<PuzzleItemWithText>();
            Build.Child<Image>(item, "Image");
            item.textItem = Build.Child<TextMeshProUGUI>(item, "Text");
            item.gameObject.AddComponent<PuzzleDragDrop>();

            var words = Build.Root<RectTransform>("Words");
            words.localPosition = new Vector3(0, -3, 0);
            var puzzle = Puzzle<ColumnPuzzleManager>("Columns", item, words, pivots, words);
            puzzle.Set("_holder", Engine.NewPrefab("Holder"));
        }

        private static void Column(Transform pivots, string title, float x, params string[] words)
        {
            var column = Build.Child<VerticalLayoutGroup>(pivots, title);
            column.transform.localPosition = new Vector3(x, 0, 0);
            Build.Child<TextMeshProUGUI>(column, "Title").text = title;
            foreach (var word in words)
            {
                var block = Build.Child<Image>(column, "Block");
                var label = Build.Child<TextMeshProUGUI>(block, "Label").gameObject.AddComponent<DynamicPivotForImageWTextBlock>();
                label.Set("_rightText", word).Set("_rightImage", Content.Picture(word)).Set("_layoutImage", block);
            }
        }
    }
}
