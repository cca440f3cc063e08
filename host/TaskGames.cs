// The task mini-games of the second set (colouring, ...): each a small level on the MiniGameManager frame, built as
// host/MiniGames.cs tells (`Scenes.MiniGame<T>`, `Content.MiniGameTasks`), all in one quest of the first quest line,
// after the puzzles: each task loads its game's scene and plays it; the line's way home leaves the last one.
// Ids 1600-1699 and scenes 1601-1609 are taken here.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using WELVIZA.PipesMiniGame;
using WELVIZA.Minigames;
using WELVIZA.QuestSystem;

namespace Host
{
    public static partial class Content
    {
        public const string ColoringScene = "Coloring";
        public const string DifferencesScene = "Differences";
        public const string FindObjectsScene = "FindObjects";
        public const string MakeWordScene = "MakeWord";
        public const string CombinationScene = "Combination";
        public const string PathRepeatScene = "PathRepeat";
        public const string PipesScene = "Pipes";

        /// <summary>Three parts to colour, each only with its own colour of the palette's three.</summary>
        public static ColoringBookPrototype Coloring { get; private set; }

        /// <summary>Two pictures with two differences, and a spot in each that is none.</summary>
        public static ColoringBookPrototype Differences { get; private set; }

        /// <summary>Three things hidden in a picture, each with its silhouette in the panel.</summary>
        public static FindObjectsPrototype FindObjects { get; private set; }

        /// <summary>Two words with blank letters to scroll to: КОТ (the second) and ЛЕС (the first and the third).</summary>
        public static MakeWordMiniGamePrototype MakeWord { get; private set; }

        /// <summary>Four rows of two numbers, one to pick in each, summing to 13; the number 1 stands in two rows.</summary>
        public static CombinationPrototype Combination { get; private set; }

        /// <summary>The bee's way through three points, to trace with the pawn.</summary>
        public static MiniGamePrototype PathRepeat { get; private set; }

        /// <summary>Six pipes, straight ones and corners, to turn until the water's way from the start to the end is whole.</summary>
        public static MiniGamePrototype Pipes { get; private set; }

        /// <summary>The quest of the seven games, in the second line after the puzzles.</summary>
        public static QuestPrototype TaskGamesQuest { get; private set; }

        static partial void RegisterTaskGames()
        {
            Coloring = TaskGame<ColoringBookPrototype>(1620, "Раскраска", "Раскрась картинку: выбери цвет и нажми на часть с его номером.",
                "Какая красивая картинка!", "Этот цвет сюда не подходит.").Set("_timeUntilSkipButtonOpens", 60f);

            Differences = TaskGame<ColoringBookPrototype>(1621, "Найди отличия", "Найди на картинках два отличия.",
                "Все отличия найдены!", "Здесь картинки одинаковые.").Set("_timeUntilSkipButtonOpens", 60f);
            FindObjects = TaskGame<FindObjectsPrototype>(1622, "Найди предметы", "Найди на картинке предметы, чьи тени внизу.",
                "Все предметы найдены!", "");
            MakeWord = TaskGame<MakeWordMiniGamePrototype>(1623, "Составь слово", "Подбери пропущенные буквы.", "Все слова составлены!", "")
                .Set("_words", new List<Words> { Word("КОТ", 2), Word("ЛЕС", 1, 3) }).Set("_wordPrefab", Host.Scenes.MakeWordPrefab())
                .Set("_blankPrefab", Host.Scenes.BlankPrefab()).Set("_characterPrefab", Engine.NewPrefab("Letter").AddComponent<TextMeshProUGUI>().gameObject)
                .Set("_hintPrefab", Engine.NewPrefab("Hint").AddComponent<MakeWordHint>().gameObject);
            Combination = TaskGame<CombinationPrototype>(1624, "Комбинация", "Выбери в каждом ряду по числу, чтобы вместе вышло 13.",
                "Верно, ровно 13!", "Не 13. Попробуй ещё раз.").Set("_requiredAmount", 13).Set("_tableStrings", new List<CombinationPrototype.TableString>
                {
                    Numbers(1, 2), Numbers(3, 6), Numbers(1, 5), Numbers(2, 4),
                });
            // The right combination, which the hint shows, is found by the prototype's solver, as the editor does on saving it.
            typeof(CombinationPrototype).GetMethod("OnEditorValidate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Combination, null);
            PathRepeat = TaskGame<MiniGamePrototype>(1625, "Повтори за пчелой", "Проведи шарик по пути пчелы: через все точки по порядку.",
                "Ты прошёл весь путь!", "Не тот путь. Начни сначала.");
            Pipes = TaskGame<MiniGamePrototype>(1626, "Трубы", "Поверни трубы, чтобы вода дошла до конца.", "Вода течёт!", "");

            var tasks = MiniGameTasks(1601, ColoringScene, 1601, Coloring)
                .Concat(MiniGameTasks(1602, DifferencesScene, 1603, Differences))
                .Concat(MiniGameTasks(1603, FindObjectsScene, 1605, FindObjects))
                .Concat(MiniGameTasks(1604, MakeWordScene, 1607, MakeWord))
                .Concat(MiniGameTasks(1605, CombinationScene, 1609, Combination))
                .Concat(MiniGameTasks(1606, PathRepeatScene, 1611, PathRepeat))
                .Concat(MiniGameTasks(1607, PipesScene, 1613, Pipes));
            TaskGamesQuest = ScriptableObject.CreateInstance<QuestPrototype>().Set("allTasks", tasks.ToList());
            TaskGamesQuest.Initialize(1600, "TaskGames", "Мини-игры", "", null);
            TaskGamesQuest.name = TaskGamesQuest.AssetName;
            AddQuest(TaskGamesQuest);
        }

        private static Words Word(string word, params int[] blanks) => new Words
        {
            word = word, blankLettersNumbers = blanks.ToList(), possibleCharacters = new List<char> { 'А', 'У' }, image = Picture(word),
        };

        private static CombinationPrototype.TableString Numbers(params int[] numbers) =>
            new CombinationPrototype.TableString { name = string.Join(" ", numbers), tableString = numbers.ToList() };

        /// <summary>A game with its intro (speech 0), outro (speech 1) and wrong move's speech, three attempts and no idle hint.</summary>
        private static T TaskGame<T>(int id, string title, string intro, string outro, string wrong) where T : MiniGamePrototype
        {
            var game = GamePrototype<T>(id, title, intro, outro);
            game.attemptQuantity = 3;
            game.wrongActionSpeech = Speech(wrong);
            return game;
        }
    }

    public static partial class Scenes
    {
        static partial void AddTaskGameScenes()
        {
            _builders[Content.ColoringScene] = BuildColoring;
            _builders[Content.DifferencesScene] = BuildDifferences;
            _builders[Content.FindObjectsScene] = BuildFindObjects;
            _builders[Content.MakeWordScene] = BuildMakeWord;
            _builders[Content.CombinationScene] = BuildCombination;
            _builders[Content.PathRepeatScene] = BuildPathRepeat;
            _builders[Content.PipesScene] = BuildPipes;
        }

        /// <summary>The colouring book: a palette of three numbered colours and a picture of three numbered parts and a spot that is none.</summary>
        private static void BuildColoring()
        {
            var book = MiniGame<ColoringBookManager>(Content.ColoringScene);
            // No colour is chosen at the start.
            var palette = Build.Child<ToggleGroup>(book, "Palette");
            palette.allowSwitchOff = true;
            var buttons = new List<ColoringButton>();
            var fragments = new List<ColoringFragment>();
            for (var i = 1; i <= 3; i++)
            {
                var button = Build.Child<ColoringButton>(palette, "Colour" + i);
                var toggle = button.GetComponent<Toggle>();
                toggle.group = palette;
                button.transform.localPosition = new Vector3(i * 2 - 4, -4, 0);
                var halo = Build.Child<Image>(button, "Halo");
                halo.enabled = false;
                buttons.Add(button.Set("_number", i).Set("_textNumber", Build.Child<TextMeshProUGUI>(button, "Number")).Set("_halo", halo).Set("_toggle", toggle));

                // The parts stand in the picture in another order than the palette's.
                var part = Build.Child<ColoringFragment>(book, "Part" + i);
                part.transform.localPosition = new Vector3(((i + 1) % 3) * 2 - 2, 1, 0);
                part.GetComponent<SpriteRenderer>().sprite = Content.Picture("часть " + i);
                fragments.Add(part.Set("_number", i).Set("_textNumber", Build.Child<TextMeshProUGUI>(part, "Number"))
                    .Set("_spriteRenderer", part.GetComponent<SpriteRenderer>()).Set("_polygonCollider", part.GetComponent<PolygonCollider2D>()));
            }
            // A spot that is no part, not to be coloured (a wrong fragment), in the list as the editor fills it.
            var spot = Build.Child<ColoringFragment>(book, "Spot");
            spot.transform.localPosition = new Vector3(0, 3, 0);
            spot.GetComponent<SpriteRenderer>().sprite = Content.Picture("пятно");
            fragments.Add(spot.Set("_isWrongFragment", true).Set("_spriteRenderer", spot.GetComponent<SpriteRenderer>())
                .Set("_polygonCollider", spot.GetComponent<PolygonCollider2D>()));
            book.Set("_fragments", fragments).Set("_colorButtons", buttons);
        }

        /// <summary>
        /// Find the differences: two pictures, left and right, each with the two parts that differ (a pair a difference)
        /// and a spot that is no difference; the count of differences left.
        /// </summary>
        private static void BuildDifferences()
        {
            var game = MiniGame<FindDifferencesManager>(Content.DifferencesScene);
            var sides = new[] { "Left", "Right" }.Select(side => Build.Child<RectTransform>(game, side)).ToArray();
            var differences = new List<Difference>();
            for (var d = 1; d <= 3; d++)
            {
                var pair = sides.Select((side, i) =>
                {
                    var part = Build.Child<ColoringFragment>(side, d < 3 ? "Difference" + d : "Spot");
                    part.transform.localPosition = new Vector3(i * 6 - 5 + d, d - 1, 0);
                    part.GetComponent<SpriteRenderer>().sprite = Content.Picture(part.name);
                    return part.Set("_isWrongFragment", d == 3).Set("_spriteRenderer", part.GetComponent<SpriteRenderer>())
                        .Set("_polygonCollider", part.GetComponent<PolygonCollider2D>());
                }).ToArray();
                if (d < 3) differences.Add(new Difference().Set("_leftFragment", pair[0]).Set("_rightFragment", pair[1]));
            }
            game.Set("_differences", differences).Set("_remainingDifferencesText", Build.Child<TextMeshProUGUI>(game, "Remaining"));
        }

        /// <summary>Find the objects: three things (buttons) in the picture, and the panel that gets a silhouette slot for each.</summary>
        private static void BuildFindObjects()
        {
            var game = MiniGame<FindObjectsManager>(Content.FindObjectsScene);
            var picture = Build.Child<Image>(game, "Picture");
            foreach (var (thing, i) in new[] { "Ключ", "Кувшин", "Подкова" }.Select((thing, i) => (thing, i)))
            {
                var goal = Build.Child<FindObjectsGoal>(picture, thing);
                goal.transform.localPosition = new Vector3(i * 3 - 3, 1, 0);
                goal.GetComponent<Image>().sprite = Content.Picture(thing);
                goal.Set("_shadow", Content.Picture("тень: " + thing)).Set("_button", goal.GetComponent<Button>());
            }

            var item = Engine.NewPrefab("Item").AddComponent<FindObjectItem>();
            item.Set("_backgroundImage", item.GetComponent<Image>()).Set("_itemImage", Build.Child<Image>(item, "Thing"))
                .Set("_foundItemSprite", Content.Picture("найдено"));
            var panel = Build.Child<HorizontalLayoutGroup>(game, "Items");
            panel.transform.localPosition = new Vector3(0, -4, 0);
            game.Set("_itemPrefab", item).Set("_panelForItems", panel.gameObject);
        }

        /// <summary>Make the word: the words' row and the counter of words made.</summary>
        private static void BuildMakeWord()
        {
            var game = MiniGame<MakeWordManager>(Content.MakeWordScene);
            game.Set("_wordSpawnParent", Build.Child<VerticalLayoutGroup>(game, "Words").transform)
                .Set("_wordCounterText", Build.Child<TextMeshProUGUI>(game, "Counter"));
        }

        /// <summary>A word: its picture and its letters in a row.</summary>
        public static GameObject MakeWordPrefab()
        {
            var word = Engine.NewPrefab("Word").AddComponent<MakeWordItem>();
            word.Set("_image", Build.Child<Image>(word, "Picture")).Set("_characterSpawnParent", Build.Child<HorizontalLayoutGroup>(word, "Letters").transform);
            return word.gameObject;
        }

        /// <summary>A blank letter with its up and down buttons.</summary>
        public static GameObject BlankPrefab()
        {
            var blank = Engine.NewPrefab("Blank").AddComponent<Image>().gameObject.AddComponent<MakeWordBlank>();
            var letter = Build.Child<TextMeshProUGUI>(blank, "Letter");
            letter.text = "?";
            blank.Set("_currentChar", letter).Set("_upButton", Build.Child<Button>(blank, "Up")).Set("_downButton", Build.Child<Button>(blank, "Down"));
            return blank.gameObject;
        }

        /// <summary>The combination: four rows (a toggle group each) of two number toggles, with an outline and a hint's pulsar.</summary>
        private static void BuildCombination()
        {
            var game = MiniGame<CombinationManager>(Content.CombinationScene);
            var rows = new List<CombinationRow>();
            for (var r = 1; r <= 4; r++)
            {
                var row = Build.Child<CombinationRow>(game, "Row" + r);
                var group = row.gameObject.AddComponent<ToggleGroup>();
                group.allowSwitchOff = true;
                row.transform.localPosition = new Vector3(0, 3 - r * 1.5f, 0);
                var fragments = new List<CombinationFragment>();
                for (var n = 1; n <= 2; n++)
                {
                    var fragment = Build.Child<CombinationFragment>(row, "Number" + n);
                    fragment.transform.localPosition = new Vector3(n * 2 - 3, 0, 0);
                    var toggle = fragment.gameObject.AddComponent<Toggle>();
                    toggle.group = group;
                    fragments.Add(fragment.Set("_toggle", toggle).Set("_tmpText", Build.Child<TextMeshProUGUI>(fragment, "Text"))
                        .Set("_outline", Build.Child<Image>(fragment, "Outline", false).gameObject).Set("_pulsar", Build.Child<Image>(fragment, "Pulsar", false).gameObject));
                }
                rows.Add(row.Set("_fragments", fragments).Set("_manager", game));
            }
            game.Set("_rows", rows);
        }

        /// <summary>
        /// Path repeat: the way's three points (small triggers) in order, the pawn that the player drags (an event trigger
        /// hands it the drag, as the scene wires it), and the bee that shows the way along the line's Bezier segments.
        /// </summary>
        private static void BuildPathRepeat()
        {
            var game = MiniGame<PathRepeatMiniGame>(Content.PathRepeatScene);
            var way = new[] { new Vector2(-3, -1), new Vector2(-1, 1), new Vector2(1, -1), new Vector2(3, 1) };

            var path = Build.Child<PathToRepeat>(game, "Path");
            var holder = Build.Child<RectTransform>(path, "PathPoints");
            var points = way.Skip(1).Select((at, i) =>
            {
                var point = Build.Child<PathRepeatPoint>(holder, "Point" + (i + 1));
                point.transform.localPosition = at;
                var trigger = point.gameObject.AddComponent<BoxCollider2D>();
                trigger.size = Vector2.one / 2;
                trigger.isTrigger = true;
                return point;
            }).ToList();

            var trail = Engine.NewPrefab("Trail").AddComponent<TrailRenderer>();
            var pawn = Build.Child<DragUIPawn>(game, "Pawn");
            pawn.transform.localPosition = way[0];
            pawn.gameObject.AddComponent<Image>();
            pawn.gameObject.AddComponent<BoxCollider2D>().size = Vector2.one / 2;
            pawn.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
            var drag = pawn.gameObject.AddComponent<EventTrigger>();
            foreach (var (id, handler) in new (EventTriggerType, UnityAction<BaseEventData>)[]
                { (EventTriggerType.BeginDrag, pawn.StartDrag), (EventTriggerType.Drag, pawn.DragHandler), (EventTriggerType.EndDrag, pawn.EndDrag) })
            {
                var entry = new EventTrigger.Entry { eventID = id };
                entry.callback.AddListener(handler);
                drag.triggers.Add(entry);
            }
            pawn.Set("_canvas", game.GetComponent<Canvas>()).Set("_rectTransform", pawn.GetComponent<RectTransform>()).Set("_trailRenderer", trail);
            path.Set("_dragUiPawn", pawn).Set("_pointHolder", holder.transform).Set("_points", points);

            // The bee: straight segments (control points on the ends) from the pawn's place through the points.
            var bee = Build.Child<LineMovement>(game, "Bee");
            var line = Build.Child<UILineRenderer>(game, "Line");
            line.Points = way.Take(1).Concat(way.Skip(1).SelectMany((at, i) => new[] { way[i], at, at })).ToArray();
            bee.Set("_lineRenderer", line).Set("_rectTransform", bee.GetComponent<RectTransform>())
                .Set("_trailRenderer", Build.Child<TrailRenderer>(bee, "Trail")).Set("_pointerDefault", Build.Child<Image>(bee, "Pointer"))
                .Set("_pointerActive", Build.Child<Image>(bee, "PointerActive")).Set("_dragUiPawn", pawn);
            game.Set("_path", path).Set("_pawn", pawn);
        }

        /// <summary>
        /// Pipes: the start and end points and, between them, a way of six cells on a board of two rows, straight pipes and
        /// corners (each end a small trigger), and a cell of clutter in the gap; the rotators are off until the game starts
        /// them. The pipes are laid out turned so that the start turns, all at once, practically never pass the whole way.
        /// The water's trail runs along the points at the end. The pipes' images are laid out as the editor does
        /// (ElementUI's validation).
        /// </summary>
        private static void BuildPipes()
        {
            var game = MiniGame<PipeGamePlay>(Content.PipesScene);
            var board = Build.Child<RectTransform>(game, "Board");
            var path = new List<RectTransform>();
            var rotators = new List<ElementRotator>();
            void End(string name, float x, float y)
            {
                var point = Build.Child<WELVIZA.PipesMiniGame.Point>(board, name);
                point.transform.localPosition = new Vector3(x, y, 0);
                var trigger = point.gameObject.AddComponent<BoxCollider2D>();
                trigger.size = Vector2.one / 5;
                trigger.isTrigger = true;
                path.Add(point.GetComponent<RectTransform>());
            }
            Element Cell(string name, float x, float y, ElementType type)
            {
                var cell = Build.Child<Element>(board, name);
                cell.transform.localPosition = new Vector3(x, y, 0);
                cell.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
                var rotator = cell.gameObject.AddComponent<ElementRotator>().Set("_rectTransform", cell.GetComponent<RectTransform>());
                rotator.enabled = false;
                rotators.Add(rotator);
                var image = Build.Child<ElementUI>(cell, "Pipe");
                image.Set("_rt", image.GetComponent<RectTransform>()).Set("_image", image.GetComponent<Image>()).Set("_pipeGamePlay", game).Set("_element", cell);
                return cell.Set("_type", type).Set("_elementUI", image).Set("_rotator", rotator);
            }

            // The way from the start at the left of the lower row to the end at its right, over the upper row: each cell,
            // its pipe's ends unturned (a straight pipe's across, a corner's to the left and up) and the quarter turns
            // (clockwise) it is laid out with.
            End("Start", -2, -0.5f);
            var way = new (float x, float y, Shapes shape, int turns)[]
            {
                (-1.5f, -0.5f, Shapes.TwoSided, 0), (-0.5f, -0.5f, Shapes.Curved, 2), (-0.5f, 0.5f, Shapes.Curved, 0),
                (0.5f, 0.5f, Shapes.TwoSided, 0), (1.5f, 0.5f, Shapes.Curved, 1), (1.5f, -0.5f, Shapes.Curved, 1),
            };
            for (var i = 0; i < way.Length; i++)
            {
                var cell = Cell("Cell" + (i + 1), way[i].x, way[i].y, ElementType.RotatablePipe);
                var pipe = cell.ElementUI.gameObject.AddComponent<Pipe>().Set("_element", cell).Set("<Shape>k__BackingField", way[i].shape);
                var ends = way[i].shape == Shapes.Curved
                    ? new[] { ("Left", new Vector3(-0.5f, 0, 0)), ("Top", new Vector3(0, 0.5f, 0)) }
                    : new[] { ("Left", new Vector3(-0.5f, 0, 0)), ("Right", new Vector3(0.5f, 0, 0)) };
                foreach (var (name, at) in ends)
                {
                    var end = Build.Child<CollisionBroadcaster2D>(pipe, name);
                    end.transform.localPosition = at;
                    var trigger = end.gameObject.AddComponent<BoxCollider2D>();
                    trigger.size = Vector2.one / 5;
                    trigger.isTrigger = true;
                }
                cell.Set("_pipe", pipe);
                path.Add(cell.GetComponent<RectTransform>());
                var turned = new Vector3(0, 0, ElementRotator.DEFAULT_ROTATION_ANGLE * way[i].turns);
                cell.transform.localEulerAngles = turned;
                cell.GetComponent<ElementRotator>().Set("_currentRotation", turned);
            }
            End("End", 2, -0.5f);
            var clutter = Cell("Clutter", 0.5f, -0.5f, ElementType.RotatableGarbage);
            clutter.ElementUI.GetComponent<Image>().sprite = Content.Picture("камень");

            var water = Build.Child<PipesPathVisualization>(game, "Water");
            water.Set("_trailTransform", Build.Child<RectTransform>(water, "Trail")).Set("_points", path)
                .Set("_trail", Particles(water, "TrailParticles")).Set("_poof", Particles(water, "Poof"));
            var sprites = new SerializedDictionary<Shapes, Sprite>
            {
                [Shapes.TwoSided] = Content.Picture("прямая труба"), [Shapes.Curved] = Content.Picture("угловая труба"),
            };
            game.Set("_sprites", sprites).Set("_garbageSprites", new List<Sprite> { Content.Picture("камень") })
                .Set("_finalVisualization", water).Set("_rotators", rotators);
            foreach (var image in board.GetComponentsInChildren<ElementUI>())
                typeof(ElementUI).GetMethod("OnEditorValidate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(image, null);
        }
    }
}
