using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Host;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Messages;
using Xunit;

namespace Tests
{
    [Collection("server")]
    public class MiniGamesTests
    {
        private const string Dialog = "HelperDialog(Clone)/Canvas/SayDialog";
        private const string Fragments = "Puzzle/ScrollView/Fragments";
        private readonly GameServerFixture _server;
        private readonly List<string> _heard = new List<string>();
        private readonly List<string> _tasks = new List<string>();

        public MiniGamesTests(GameServerFixture server) => _server = server;

        /// <summary>Resumes the second quest line at its puzzles, goes to the picture puzzle and listens to what the frame says.</summary>
        private void ReachPicturePuzzle()
        {
            Play.Register(_server.Url);
            Play.StartLineAt(Content.SecondQuestLine, Content.PuzzlesQuest);
            Assert.True(Play.SceneLoaded(Content.PicturePuzzleScene), Commands.Show());
            MessageUtility.Subscribe<CallHelperMinigameMessage>(m => _heard.Add(m.HelperSpeechSO.name));
            MessageUtility.Subscribe<TaskCompleteMessage>(m => _tasks.Add("completed " + m.Task.Id));
            MessageUtility.Subscribe<TaskActivateMessage>(m => _tasks.Add("activated " + m.Task.Id));
            Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Error) _heard.Add(text); };
        }

        /// <summary>The fragment a hint stands on (fragments lie on one another here: no layout is computed).</summary>
        private static GameObject PointedAt(GameObject hint) =>
            (GameObject) typeof(PuzzleHint).GetField("_firstParent", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(hint.GetComponent<PuzzleHint>());

        private static string Text(string path) => Play.Find(path)?.GetComponent<TMP_Text>().text;

        /// <summary>The intro speech is read and clicked away.</summary>
        private static void Intro(MiniGamePrototype game)
        {
            Assert.Equal(game.speeches[0].helperSpeech.name, Text(Dialog + "/Story"));
            Play.Do($"click {Dialog}", "wait 1");
            Assert.Null(Play.Find(Dialog));
        }

        private static void PlacePictures(params int[] fragments)
        {
            foreach (var i in fragments) Play.Do($"drop {Fragments}/{i}/Fragment Puzzle/Pivots/Pivot{i}");
        }

        /// <summary>The outro speech is read and clicked away; the victory panel opens and its button leads back.</summary>
        private void OutroAndVictory(MiniGamePrototype game, int taskId)
        {
            Play.Do("wait 1");
            Assert.Equal(game.speeches[1].helperSpeech.name, Text(Dialog + "/Story"));
            Assert.Null(Play.Find("Victory/Button"));
            Play.Do($"click {Dialog}", "wait 1");
            Assert.NotNull(Play.Find("Victory/Button"));
            Assert.DoesNotContain("completed " + taskId, _tasks);
            Play.Do("click Victory/Button", "wait 3");
            // The task is done and the quest goes on with its next task.
            var done = _tasks.IndexOf("completed " + taskId);
            Assert.True(done >= 0);
            Assert.Contains(_tasks.Skip(done), t => t.StartsWith("activated ") && t != "activated " + taskId);
        }

        [Fact]
        public void PicturePuzzleKeepsRightPartsRevertsWrongOnesOffersContinueAndCompletesItsTask()
        {
            ReachPicturePuzzle();
            Intro(Content.PicturePuzzle);

            // Wrong place, wrong part: back to their places, an attempt each; out of attempts, continue is offered.
            Play.Do($"drag {Fragments}/0/Fragment 5 5");
            Assert.NotNull(Play.Find($"{Fragments}/0/Fragment"));
            Assert.Equal(new[] { Content.PicturePuzzle.wrongSpeech.name }, _heard);
            Assert.Null(Play.Find("Continue/Continue"));
            Play.Do($"drop {Fragments}/4/Fragment Puzzle/Pivots/Pivot1");
            Assert.NotNull(Play.Find($"{Fragments}/4/Fragment"));
            Assert.Equal(Content.PicturePuzzle.wrongFragmentSpeech.name, _heard.Last());
            Assert.NotNull(Play.Find("Continue/Continue"));

            // A right part stays on its pivot and counts.
            PlacePictures(2);
            Assert.Null(Play.Find($"{Fragments}/2"));
            Assert.True(Play.Find("Puzzle/Pivots/Pivot2").GetComponent<Image>().enabled);
            Play.Do("wait 2");
            Assert.Equal("25%", Text("Puzzle/Progress/Percent"));

            // All placed: the outro, the victory panel, whose button completes the task; the quest goes on to the next game.
            PlacePictures(0, 1, 3);
            OutroAndVictory(Content.PicturePuzzle, Content.MiniGameTask.Id);
            Assert.True(Play.SceneLoaded(Content.ColumnPuzzleScene), Commands.Show());
            Assert.False(Play.SceneLoaded(Content.PicturePuzzleScene));
        }

        [Fact]
        public void HintPointsAtAPartWhenAskedOrIdleAndLeavesOutPlacedOnes()
        {
            ReachPicturePuzzle();
            Intro(Content.PicturePuzzle);

            // The helper's button asks for a hint: it points at a part that has a place.
            Play.Do("click Helper/Button");
            var hint = Play.Find("Puzzle/Hint(Clone)");
            Assert.NotNull(hint);
            var pointed = int.Parse(PointedAt(hint).transform.parent.name);
            Assert.InRange(pointed, 0, 3);
            Assert.Equal(new[] { Content.PicturePuzzle.hintSpeech.name }, _heard);

            // Placed, the part takes the hint with it; the next idle hint points at another part.
            PlacePictures(pointed);
            Assert.Null(Play.Find("Puzzle/Hint(Clone)"));
            Play.Do("wait 6");
            hint = Play.Find("Puzzle/Hint(Clone)");
            Assert.NotNull(hint);
            Assert.Contains(int.Parse(PointedAt(hint).transform.parent.name), Enumerable.Range(0, 4).Where(i => i != pointed));
            Assert.DoesNotContain(_heard, h => h.Contains("Exception"));
        }

        [Fact]
        public void ContinueEndsAGameAndColumnPuzzleTakesWordsInTheirColumnWithOneHint()
        {
            ReachPicturePuzzle();
            Intro(Content.PicturePuzzle);
            Play.Do($"drag {Fragments}/0/Fragment 5 5", $"drag {Fragments}/1/Fragment 5 5", "click Continue/Continue", "wait 3");
            Assert.Contains("completed " + Content.MiniGameTask.Id, _tasks);
            Assert.True(Play.SceneLoaded(Content.ColumnPuzzleScene), Commands.Show());

            // A word dropped in the other column goes back; one hint, with one hint speech.
            _heard.Clear();
            Intro(Content.ColumnPuzzle);
            const string words = "Columns/Words/Holder(Clone)";
            Play.Do($"drop {words}/0 Columns/Pivots/Одежда");
            Assert.NotNull(Play.Find($"{words}/0"));
            Play.Do("wait 6");
            Assert.Single(Object.FindObjectsOfType<PuzzleHint>());
            Assert.Equal(new[] { Content.ColumnPuzzle.hintSpeech.name }, _heard);

            // A word dropped in its column shows in its block; all in: outro, victory, the task done, the quest goes back to the village.
            Play.Do($"drop {words}/0 Columns/Pivots/Оружие");
            Assert.Null(Play.Find($"{words}/0"));
            Assert.Equal("Лук", Text("Columns/Pivots/Оружие/Block/Label"));
            Play.Do($"drop {words}/1 Columns/Pivots/Оружие", $"drop {words}/2 Columns/Pivots/Одежда", $"drop {words}/3 Columns/Pivots/Одежда");
            OutroAndVictory(Content.ColumnPuzzle, 3021);
            Assert.DoesNotContain(_heard, h => h.Contains("Exception"));
        }
    }
}
