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
        private const string Window = "Windows/EpochSelectionWindow(Clone)";

        // The first quest line up to the puzzles, in the village.
        private static readonly string[] ToThePuzzles =
        {
            "wait 3", "click HUD/Epochs", $"click {Window}/Pages/EpochPage(Clone)/Line1", $"click {Window}/QuestLineCard(Clone)/Start", "wait 3",
            "wait 3", "click Signpost", "mouse 4 -3", "click Floor", "wait 2", "wait 3",
            "click Mushroom1", "wait 2", "click Mushroom2", "wait 2", "click Well", "wait 5", "click Pest1", "click Pest2", "wait 3",
            "click Hidden1", "wait 3", "click Hidden2", "wait 2", "click Hidden3", "wait 4", "click Shell2", "wait 1", "click Shell3", "wait 2",
        };

        private readonly GameServerFixture _server;
        private readonly List<string> _heard = new List<string>();

        public MiniGamesTests(GameServerFixture server) => _server = server;

        /// <summary>Plays the quest line to its picture puzzle and listens to what the frame says.</summary>
        private void ReachPicturePuzzle()
        {
            Play.Register(_server.Url);
            Play.Do(ToThePuzzles);
            Assert.True(Play.SceneLoaded(Content.PicturePuzzleScene), Commands.Show());
            MessageUtility.Subscribe<CallHelperMinigameMessage>(m => _heard.Add(m.HelperSpeechSO.name));
            MessageUtility.Subscribe<TaskCompleteMessage>(m => _heard.Add("completed " + m.Task.Id));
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
            Assert.DoesNotContain("completed " + taskId, _heard);
            Play.Do("click Victory/Button", "wait 3");
            Assert.Contains("completed " + taskId, _heard);
        }

        /// <summary>
        /// One run of the quest line (a second run in the same process stalls in the line's hidden objects): the picture
        /// puzzle, then the column puzzle.
        /// </summary>
        [Fact]
        public void PuzzlesOfTheQuestLineKeepRightFragmentsRevertWrongOnesHintOfferContinueAndCompleteTheirTasks()
        {
            ReachPicturePuzzle();
            Intro(Content.PicturePuzzle);

            // Wrong place, wrong fragment: back to their places, an attempt each; out of attempts, continue is offered.
            Play.Do($"drag {Fragments}/0/Fragment 5 5");
            Assert.NotNull(Play.Find($"{Fragments}/0/Fragment"));
            Assert.Equal(new[] { Content.PicturePuzzle.wrongSpeech.name }, _heard);
            Assert.Null(Play.Find("Continue/Continue"));
            Play.Do($"drop {Fragments}/4/Fragment Puzzle/Pivots/Pivot1");
            Assert.NotNull(Play.Find($"{Fragments}/4/Fragment"));
            Assert.Equal(Content.PicturePuzzle.wrongFragmentSpeech.name, _heard.Last());
            Assert.NotNull(Play.Find("Continue/Continue"));

            // The helper's button asks for a hint: it points at a fragment that has a place.
            _heard.Clear();
            Play.Do("wait 5", "click Helper/Button");
            var hint = Play.Find("Puzzle/Hint(Clone)");
            Assert.NotNull(hint);
            var pointed = int.Parse(PointedAt(hint).transform.parent.name);
            Assert.InRange(pointed, 0, 3);
            Assert.Equal(new[] { Content.PicturePuzzle.hintSpeech.name }, _heard);

            // A right fragment stays on its pivot and counts; the hint goes, and the next idle hint leaves it out.
            PlacePictures(pointed);
            Assert.Null(Play.Find("Puzzle/Hint(Clone)"));
            Assert.Null(Play.Find($"{Fragments}/{pointed}"));
            Assert.True(Play.Find($"Puzzle/Pivots/Pivot{pointed}").GetComponent<Image>().enabled);
            Play.Do("wait 2");
            Assert.Equal("25%", Text("Puzzle/Progress/Percent"));
            Play.Do("wait 4");
            hint = Play.Find("Puzzle/Hint(Clone)");
            Assert.NotNull(hint);
            Assert.Contains(int.Parse(PointedAt(hint).transform.parent.name), Enumerable.Range(0, 4).Where(i => i != pointed));

            // All placed: the outro, the victory panel, whose button completes the task; the quest goes on to the next game.
            PlacePictures(Enumerable.Range(0, 4).Where(i => i != pointed).ToArray());
            OutroAndVictory(Content.PicturePuzzle, 3011);
            Assert.True(Play.SceneLoaded(Content.ColumnPuzzleScene), Commands.Show());
            Assert.False(Play.SceneLoaded(Content.PicturePuzzleScene));

            // The column puzzle: a word dropped in the other column goes back; one hint, with one hint speech.
            _heard.Clear();
            Intro(Content.ColumnPuzzle);
            const string words = "Columns/Words/Holder(Clone)";
            Play.Do($"drop {words}/0 Columns/Pivots/Одежда");
            Assert.NotNull(Play.Find($"{words}/0"));
            Play.Do("wait 6");
            Assert.Single(Object.FindObjectsOfType<PuzzleHint>());
            Assert.Equal(new[] { Content.ColumnPuzzle.hintSpeech.name }, _heard);

            // A word dropped in its column shows in its block; a second wrong drop offers continue, which ends the game.
            Play.Do($"drop {words}/0 Columns/Pivots/Оружие");
            Assert.Null(Play.Find($"{words}/0"));
            Assert.Equal("Лук", Text("Columns/Pivots/Оружие/Block/Label"));
            Assert.Null(Play.Find("Continue/Continue"));
            Play.Do($"drop {words}/2 Columns/Pivots/Оружие", "click Continue/Continue", "wait 3");
            Assert.Contains("completed 3021", _heard);
            Assert.True(Play.SceneLoaded("Main"));
            Assert.DoesNotContain(_heard, h => h.Contains("Exception"));
        }
    }
}
