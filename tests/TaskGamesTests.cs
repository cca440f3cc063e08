using System.Collections.Generic;
using System.Linq;
using Host;
using TMPro;
using UnityEngine;
using WELVIZA.Messages;
using Xunit;

namespace Tests
{
    [Collection("server")]
    public class TaskGamesTests
    {
        private const string Dialog = "HelperDialog(Clone)/Canvas/SayDialog";
        private const string Window = "Windows/EpochSelectionWindow(Clone)";

        private readonly GameServerFixture _server;
        private readonly List<string> _heard = new List<string>();

        public TaskGamesTests(GameServerFixture server) => _server = server;

        private void Listen()
        {
            MessageUtility.Subscribe<CallHelperMinigameMessage>(m => _heard.Add(m.HelperSpeechSO.name));
            MessageUtility.Subscribe<TaskCompleteMessage>(m => _heard.Add("completed " + m.Task.Id));
            Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Error || type == LogType.Exception) _heard.Add(text); };
        }

        /// <summary>Opens the game's scene as host/ builds it, beside the game's managers, and starts it as its task does.</summary>
        private MiniGamePrototype Open(string scene, System.Func<MiniGamePrototype> prototype)
        {
            Play.Start("PersistensManager");
            Engine.LoadScene(scene, Scenes.Builder(scene));
            var game = prototype();
            // The managers' own start asks the game server, which isn't there without a login: what it says is left out.
            Engine.Frame();
            Listen();
            new StartMiniGameMessage(game).Publish();
            Intro(game);
            return game;
        }

        private static string Text(string path) => Play.Find(path)?.GetComponent<TMP_Text>().text;

        private static void Intro(MiniGamePrototype game)
        {
            Play.Do("wait 1");
            Assert.Equal(game.speeches[0].helperSpeech.name, Text(Dialog + "/Story"));
            Play.Do($"click {Dialog}", "wait 1");
        }

        /// <summary>A wrong move was refused with the game's wrong speech, nothing else said.</summary>
        private void Refused(MiniGamePrototype game)
        {
            Assert.True(_heard.SequenceEqual(new[] { game.wrongActionSpeech.name }), string.Join("\n", _heard));
            _heard.Clear();
        }

        /// <summary>The outro, then the victory panel, whose button ends the game.</summary>
        private void OutroAndVictory(MiniGamePrototype game)
        {
            Play.Do("wait 1");
            Assert.Equal(game.speeches[1].helperSpeech.name, Text(Dialog + "/Story"));
            Play.Do($"click {Dialog}", "wait 2");
            Assert.NotNull(Play.Find("Victory/Button"));
            Assert.DoesNotContain(_heard, h => h.Contains("Exception"));
        }

        /// <summary>
        /// Through the quest line: its puzzles played, the colouring task loads the book; a part takes only its own colour,
        /// the spot that is no part none, and the parts coloured end the game.
        /// </summary>
        [Fact]
        public void ColoringFromItsTaskColoursAPartOnlyWithItsColourAndCompletesTheTask()
        {
            Play.Register(_server.Url);
            Play.StartLineAt(Content.SecondQuestLine, Content.TaskGamesQuest);
            Assert.True(Play.SceneLoaded(Content.ColoringScene), Commands.Show());
            Listen();
            Intro(Content.Coloring);

            // No colour chosen, then the wrong one: refused, the part stays blank.
            Play.Do("click Coloring/Part1");
            Refused(Content.Coloring);
            Play.Do("click Coloring/Palette/Colour2", "click Coloring/Part1", "wait 1");
            Refused(Content.Coloring);
            Assert.Equal(0, Play.Find("Coloring/Part1").GetComponent<SpriteRenderer>().color.a);
            // The spot that is no part is never coloured, nor waited for.
            Play.Do("click Coloring/Spot");
            Refused(Content.Coloring);

            Play.Do("click Coloring/Palette/Colour1", "click Coloring/Part1", "wait 1");
            Assert.True(Play.Find("Coloring/Part1").GetComponent<SpriteRenderer>().color.a >= 1);
            Play.Do("click Coloring/Palette/Colour2", "click Coloring/Part2", "click Coloring/Palette/Colour3", "click Coloring/Part3");
            OutroAndVictory(Content.Coloring);
            Assert.Empty(_heard);
            Play.Do("click Victory/Button", "wait 3");
            Assert.Contains("completed 1602", _heard);
        }

        /// <summary>A tap on a spot that is no difference is refused; one on either side of a difference shows both.</summary>
        [Fact]
        public void FindTheDifferencesCountsEachPairOnceFromEitherSideAndEndsWithTheLast()
        {
            var game = Open(Content.DifferencesScene, () => Content.Differences);
            Assert.Equal("2", Text("Differences/Remaining"));
            Play.Do("click Differences/Left/Spot", "wait 1");
            Refused(game);
            Assert.Equal("2", Text("Differences/Remaining"));

            Play.Do("click Differences/Right/Difference1", "wait 1");
            Assert.Equal("1", Text("Differences/Remaining"));
            Assert.True(Play.Find("Differences/Left/Difference1").GetComponent<SpriteRenderer>().color.a >= 1);
            Play.Do("click Differences/Left/Difference1");
            Assert.Equal("1", Text("Differences/Remaining"));
            Play.Do("click Differences/Left/Difference2");
            Assert.Equal("0", Text("Differences/Remaining"));
            OutroAndVictory(game);
        }

        /// <summary>A thing found fills the slot of its own silhouette and goes from the picture; the last one ends the game.</summary>
        [Fact]
        public void FindTheObjectsFillsTheSlotOfTheFoundThingAndEndsWithTheLast()
        {
            var game = Open(Content.FindObjectsScene, () => Content.FindObjects);
            const string slots = "FindObjects/Items";
            Assert.Equal(new[] { "тень: Ключ", "тень: Кувшин", "тень: Подкова" }, Play.Find(slots).transform.Cast<Transform>()
                .Select(slot => slot.Find("Thing").GetComponent<UnityEngine.UI.Image>().sprite.name));

            Play.Do("click FindObjects/Picture/Кувшин");
            Assert.Null(Play.Find("FindObjects/Picture/Кувшин"));
            Assert.Equal(new[] { "тень: Ключ", "Кувшин", "тень: Подкова" }, Play.Find(slots).transform.Cast<Transform>()
                .Select(slot => slot.Find("Thing").GetComponent<UnityEngine.UI.Image>().sprite.name));
            Assert.Equal("найдено", Play.Find(slots).transform.GetChild(1).GetComponent<UnityEngine.UI.Image>().sprite.name);
            Play.Do("click FindObjects/Picture/Ключ", "click FindObjects/Picture/Подкова");
            OutroAndVictory(game);
        }

        /// <summary>Scrolls a blank up to the letter.</summary>
        private static void Scroll(string blank, char letter)
        {
            for (var i = 0; i < 3 && Text(blank + "/Letter") != letter.ToString(); i++) Play.Do($"click {blank}/Up");
            Assert.Equal(letter.ToString(), Text(blank + "/Letter"));
        }

        /// <summary>A word is made only with all its blanks right, and a letter scrolled away undoes it; both words end the game.</summary>
        [Fact]
        public void MakeTheWordCompletesAWordOnlyWithAllItsLettersAndEndsWithTheLastWord()
        {
            var game = Open(Content.MakeWordScene, () => Content.MakeWord);
            const string les = "MakeWord/Words/Word(Clone)[2]/Letters";
            Assert.Equal("0/2", Text("MakeWord/Counter"));
            Scroll($"{les}/Blank(Clone)[1]", 'Л');
            Assert.Equal("0/2", Text("MakeWord/Counter"));
            Scroll($"{les}/Blank(Clone)[1]", 'А');
            Scroll($"{les}/Blank(Clone)[2]", 'С');
            Assert.Equal("0/2", Text("MakeWord/Counter"));
            Scroll($"{les}/Blank(Clone)[1]", 'Л');
            Assert.Equal("1/2", Text("MakeWord/Counter"));
            Assert.Null(Play.Find($"{les}/Blank(Clone)/Up"));

            Scroll("MakeWord/Words/Word(Clone)[1]/Letters/Blank(Clone)", 'О');
            Assert.Equal("2/2", Text("MakeWord/Counter"));
            OutroAndVictory(game);
        }

        /// <summary>
        /// The solver backs out of a dead end past a number that stands in an earlier row too; a full pick of another sum
        /// is refused and every row cleared; the sum ends the game.
        /// </summary>
        [Fact]
        public void CombinationRefusesAFullPickOfAnotherSumAndEndsAtItsSum()
        {
            var game = Open(Content.CombinationScene, () => Content.Combination);
            Assert.Equal(new[] { 1, 3, 5, 4 }, Content.Combination.GetRightCombination());
            Assert.Equal("5", Text("Combination/Row3/Number2/Text"));

            Play.Do("click Combination/Row1/Number1", "click Combination/Row2/Number1", "click Combination/Row3/Number2");
            Play.Do("click Combination/Row3/Number1", "click Combination/Row4/Number1", "wait 1");
            Refused(game);
            Assert.All(Object.FindObjectsOfType<UnityEngine.UI.Toggle>(), toggle => Assert.False(toggle.isOn));
            Assert.Null(Play.Find("Combination/Row4/Number1/Outline"));

            Play.Do("click Combination/Row1/Number1", "click Combination/Row2/Number1", "click Combination/Row3/Number2", "click Combination/Row4/Number2");
            OutroAndVictory(game);
        }

        /// <summary>
        /// The pawn counts the points only in order: a drag that skips one, or a release short of the end, is refused and
        /// the pawn goes back; the way through all in order ends the game.
        /// </summary>
        [Fact]
        public void PathRepeatTakesThePointsOnlyInOrderAndEndsAtTheLast()
        {
            var game = Open(Content.PathRepeatScene, () => Content.PathRepeat);
            const string pawn = "PathRepeat/Pawn";
            Play.Do("wait 3");
            Assert.NotEqual(new Vector3(-3, -1), Play.Find("PathRepeat/Bee").transform.localPosition);

            Play.Do($"drag {pawn} -1 1 3 1", "wait 1");
            Refused(game);
            Assert.Equal(new Vector3(-3, -1), Play.Find(pawn).transform.localPosition);
            Play.Do($"drag {pawn} -1 1 1 -1", "wait 1");
            Refused(game);

            Play.Do($"drag {pawn} -1 1 1 -1 3 1");
            OutroAndVictory(game);
            Assert.Empty(_heard);
        }

        /// <summary>
        /// A pipe is connected only when both its ends touch (the start, the end or the next pipe's); the way whole, the
        /// clutter fades and the water runs, then the game ends.
        /// </summary>
        [Fact]
        public void PipesConnectOnlyWhenBothEndsTouchAndEndWhenTheWayIsWhole()
        {
            UnityEngine.Random.InitState(16);
            var game = Open(Content.PipesScene, () => Content.Pipes);
            // Switched off and on while the pipes turn at the start: they turn again, then take clicks, and the way is checked.
            var pipes = Play.Find("Pipes");
            pipes.SetActive(false);
            pipes.SetActive(true);
            Play.Do("wait 6", "wait 4");
            WELVIZA.PipesMiniGame.Pipe Pipe(int cell) => Play.Find($"Pipes/Board/Cell{cell}/Pipe").GetComponent<WELVIZA.PipesMiniGame.Pipe>();
            float Clutter() => Play.Find("Pipes/Board/Clutter/Pipe").GetComponent<UnityEngine.UI.Image>().color.a;
            // The quarter turns (clockwise) of each cell on the way: the straight pipes across, the corners as it turns.
            var way = new[] { 0, 0, 2, 0, 3, 1 };
            int Turns(int cell) => (Mathf.RoundToInt(-Play.Find($"Pipes/Board/Cell{cell}").transform.localEulerAngles.z / 90) % 4 + 4) % 4;
            bool Placed(int cell) => (Turns(cell) - way[cell - 1] + 4) % (cell == 1 || cell == 4 ? 2 : 4) == 0;
            void Turn(int cell, System.Func<bool> until)
            {
                for (var i = 0; i < 4 && !until(); i++) Play.Do($"click Pipes/Board/Cell{cell}", "wait 1");
            }
            Assert.Equal("угловая труба", Play.Find("Pipes/Board/Cell2/Pipe").GetComponent<UnityEngine.UI.Image>().sprite.name);

            // The last corner turned down, away from the corner above it: the others placed, that one touches one neighbour.
            Turn(6, () => Turns(6) >= 2);
            for (var cell = 1; cell <= 5; cell++) Turn(cell, () => Placed(cell));
            Assert.True(Enumerable.Range(1, 4).All(cell => Pipe(cell).IsConnected));
            Assert.False(Pipe(5).IsConnected);
            Assert.Equal(1, Clutter());

            Turn(6, () => Placed(6));
            Assert.True(Pipe(6).IsConnected);
            // The way whole, a cell turns no more (later the outro's dialog takes the clicks over the board).
            Play.Do("click Pipes/Board/Cell6", "wait 1");
            Assert.True(Placed(6));
            Play.Do("wait 2");
            Assert.Equal(0, Clutter());
            OutroAndVictory(game);
        }
    }
}
