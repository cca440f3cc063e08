using System.Collections.Generic;
using System.Linq;
using Host;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Messages;
using WELVIZA.Minigames.Clicker;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The action games: the first from its task in the content line; the others in their scenes as their tasks load
    /// them (SceneManager by the scene's id), started by the StartMiniGameMessage their TaskMiniGame publishes.
    /// </summary>
    [Collection("server")]
    public class ActionGamesTests
    {
        private const string Dialog = "HelperDialog(Clone)/Canvas/SayDialog";
        private readonly GameServerFixture _server;
        private readonly List<string> _heard = new List<string>();

        public ActionGamesTests(GameServerFixture server) => _server = server;

        /// <summary>Registers, loads the game's scene and starts the game (its prototype read once Content is registered).</summary>
        private void Reach(int sceneId, string scene, System.Func<MiniGamePrototype> prototype)
        {
            Play.Register(_server.Url);
            var game = prototype();
            SceneManager.Instance.LoadScene(sceneId);
            Play.Do("wait 3");
            Assert.True(Play.SceneLoaded(scene), Commands.Show());
            MessageUtility.Subscribe<EndMiniGameMessage>(m => _heard.Add("end"));
            new StartMiniGameMessage(game).Publish();
            Play.Do("wait 1");
        }

        private static string Text(string path) => Play.Find(path)?.GetComponent<TMP_Text>().text;

        /// <summary>The intro speech, said in the helper's dialog, is read and clicked away.</summary>
        private static void Intro(MiniGamePrototype game)
        {
            Assert.Equal(game.speeches[0].helperSpeech.name, Text(Dialog + "/Story"));
            Play.Do($"click {Dialog}", "wait 1");
        }

        /// <summary>The outro, said by the helper's dialog, is clicked away; the victory panel's button ends the game (its task completes on that).</summary>
        private void Victory()
        {
            Play.Do("wait 1", $"click {Dialog}", "wait 1");
            Assert.Empty(_heard);
            Play.Do("click Victory/Button", "wait 1");
            Assert.Equal(new[] { "end" }, _heard);
        }

        [Fact]
        public void ClickerFillsItsBarAStepAClickAndWinsWhenFull()
        {
            // From the quest's first task in the content line: it loads the clicker's scene, the next starts the game.
            Play.Register(_server.Url);
            MessageUtility.Subscribe<EndMiniGameMessage>(m => _heard.Add("end"));
            Play.StartLineAt(Content.SecondQuestLine, Content.ActionGames);
            Assert.True(Play.SceneLoaded(Content.ClickerScene), Commands.Show());
            Intro(Content.Clicker);
            var bar = BaseClickerManager.Instance._progressBar;
            Play.Do("click Drum", "click Drum", "click Drum");
            Assert.Equal(0.75f, bar.Progress, 3);
            Assert.Null(Play.Find("Victory/Button"));
            Play.Do("click Drum");
            Assert.Equal(1f, bar.Progress, 3);
            Victory();
            Play.Do("wait 3");
            Assert.True(Play.SceneLoaded(Content.SwipeSortingScene), Commands.Show());
        }
    
        [Fact]
        public void SwipeSortingTakesRightSwipesBacksWrongOnesWinsOnTheLastAndOffersReplayWhenTimeRunsOut()
        {
            Reach(Content.SwipeSortingSceneId, Content.SwipeSortingScene, () => Content.SwipeSorting);
            Assert.StartsWith("00:1", Text("Swipe/Timer/Text"));
            Assert.Equal("4", Text("Swipe/Left"));

            // A wrong swipe brings the picture back with the wrong speech; the count stays; the right one takes it.
            var wrongWay = Play.Find("Swipe/Panel/Item(Clone)").GetComponent<Image>().sprite.name != "кувшин";
            var heard = new List<string>();
            MessageUtility.Subscribe<CallHelperMinigameMessage>(m => heard.Add(m.HelperSpeechSO.name));
            Play.Do($"click Swipe/Panel/{(wrongWay ? "Left" : "Right")}", "wait 1");
            Assert.Equal(new[] { Content.SwipeSorting.wrongActionSpeech.name }, heard);
            Assert.NotNull(Play.Find("Swipe/Panel/Item(Clone)"));
            Assert.Equal("4", Text("Swipe/Left"));
            Play.Do($"click Swipe/Panel/{(wrongWay ? "Right" : "Left")}", "wait 1");
            Assert.Equal("3", Text("Swipe/Left"));

            // Time runs out: the lose panel's replay starts again with a full timer and count.
            Play.Do("wait 20");
            Assert.Null(Play.Find("Swipe/Panel/Item(Clone)"));
            Assert.Equal("00:00", Text("Swipe/Timer/Text"));
            Play.Do("click Swipe/Lose/Replay", "wait 1");
            Assert.Null(Play.Find("Swipe/Lose/Replay"));
            Assert.StartsWith("00:1", Text("Swipe/Timer/Text"));
            Assert.Equal("4", Text("Swipe/Left"));

            // A short drag springs the picture back to the middle: a button pressed meanwhile does nothing.
            var panel = Play.Find("Swipe/Panel").GetComponent<WELVIZA.Minigames.SwipeSorting.SwipePanel>();
            panel.OnDrag(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { delta = new Vector2(Screen.width * .6f, 0) });
            panel.OnEndDrag(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
            var kept = Play.Find("Swipe/Panel/Item(Clone)").GetComponent<Image>().sprite.name == "кувшин";
            Play.Find($"Swipe/Panel/{(kept ? "Left" : "Right")}").GetComponent<Button>().onClick.Invoke();
            Play.Do("wait 1");
            Assert.Equal("4", Text("Swipe/Left"));

            // Right swipes take the four pictures; the last one wins.
            for (var i = 0; i < 4; i++)
            {
                var keep = Play.Find("Swipe/Panel/Item(Clone)").GetComponent<Image>().sprite.name == "кувшин";
                Play.Do($"click Swipe/Panel/{(keep ? "Left" : "Right")}", "wait 1");
            }
            Assert.Null(Play.Find("Swipe/Left"));
            Assert.Equal(Content.SwipeSorting.speeches[1].helperSpeech.name, heard.Last());
            Assert.Empty(_heard);
            Play.Do("click Victory/Button", "wait 1");
            Assert.Equal(new[] { "end" }, _heard);
        }
    
        [Fact]
        public void OutfitQuizTakesOnlyTheRightChoiceAndOpensItsClothesInTheWardrobe()
        {
            Reach(Content.OutfitQuizSceneId, Content.OutfitQuizScene, () => Content.OutfitQuiz);
            const string choice = "Outfit/Choices/Choice(Clone)";
            Assert.Equal(new[] { "Доспехи рыцаря", "Пижама", "Плавки" }, new[] { 1, 2, 3 }.Select(i => Text($"{choice}[{i}]/Title")));

            // Nothing chosen yet; a wrong choice: its speech, the complete button does nothing.
            Assert.Null(Play.Find(Dialog));
            Play.Do($"click {choice}[2]", "wait 1");
            Assert.Equal(Content.OutfitQuiz.Clothes[1].helperSpeechAsset.name, Text(Dialog + "/Story"));
            Play.Do($"click {Dialog}", "wait 1", "click Outfit/Complete", "wait 1");
            Assert.Empty(_heard);

            // The right one: its speech, then the outro title; complete opens the knight's clothes and ends the game.
            Play.Do($"click {choice}[1]", "wait 1", $"click {Dialog}", "wait 1");
            Assert.Equal("Теперь ты готов к турниру!", Text("Outfit/Title"));
            Assert.DoesNotContain("boy/cloth_knight", Content.Wardrobe.Cloth);
            Play.Do("click Outfit/Complete", "wait 1");
            Assert.Contains("boy/cloth_knight", Content.Wardrobe.Cloth);
            Assert.Equal(new[] { "end" }, _heard);

            // Switched off and on and started again: the three choices once, none chosen yet.
            var quiz = Play.Find("Outfit");
            quiz.SetActive(false);
            quiz.SetActive(true);
            new StartMiniGameMessage(Content.OutfitQuiz).Publish();
            Play.Do("wait 1");
            Assert.Equal(3, quiz.GetComponentsInChildren<WELVIZA.Minigames.Customization.CustomizationMiniGameToggle>().Length);
            Play.Do("click Outfit/Complete", "wait 1");
            Assert.Equal(new[] { "end" }, _heard);
        }
    
        [Fact]
        public void EggCatchingCountsCaughtApplesLessStonesAndMissedApplesAndEndsOnceAtItsTarget()
        {
            Reach(Content.EggCatchingSceneId, Content.EggCatchingScene, () => Content.EggCatching);
            UnityEngine.Random.InitState(1);
            Assert.Equal(Content.EggCatching.IntroPhrase.name, Text(Dialog + "/Story"));
            Play.Do($"click {Dialog}", "wait 1");
            var progress = WELVIZA.Minigames.EggCatching.Progression.Instance;
            var basket = Play.Find("Basket");
            var seen = new List<int> { progress.Value };
            // The basket follows the lowest apple and keeps away from stones; after the first catch it keeps away from
            // everything until an apple falls past (one less).
            for (var t = 0; t < 900 && !_heard.Any(); t++)
            {
                var eggs = Object.FindObjectsOfType<WELVIZA.Minigames.EggCatching.Egg>().OrderBy(e => e.transform.position.y).ToList();
                var miss = seen.SequenceEqual(new[] { 0, 1 });
                var apple = miss ? null : eggs.FirstOrDefault(e => e._isTarget);
                var x = basket.transform.position.x;
                if (apple != null) x = apple.transform.position.x;
                else if (eggs.Any(e => System.Math.Abs(e.transform.position.x - x) < 2)) x = eggs.First().transform.position.x > 0 ? -4.5f : 4.5f;
                Input.mousePosition = new Vector3(x, -3);
                Play.Do("wait 0.1");
                if (seen.Last() != progress.Value) seen.Add(progress.Value);
                // The mini-game helper hidden while the last phrase is said ends the game; the phrase's end does not again.
                if (Play.Find(Dialog) != null && progress.Value == 3) new HideHelperMessage().Publish();
            }
            Assert.Equal(new[] { 0, 1, 0, 1, 2, 3 }, seen);
            Assert.False(Play.Find("Progress/Count") != null);
            for (var i = 0; i < 5 && Play.Find(Dialog) != null; i++) Play.Do($"click {Dialog}", "wait 1");
            Assert.Null(Play.Find(Dialog));
            Play.Do("wait 3");
            Assert.Equal(new[] { "end" }, _heard);
        }

        [Fact]
        public void DragAndThrowCountsHitsOnTheRobberLosesWhenHeStandsTooLongAndReplaysToAWin()
        {
            Reach(Content.DragAndThrowSceneId, Content.DragAndThrowScene, () => Content.DragAndThrow);
            Assert.Equal(Content.DragAndThrow.IntroPhrase.name, Text("Helper/Text"));
            // A click throws the plate where the sweeping aim is on the ground.
            void ThrowAt(float x)
            {
                for (var t = 0; t < 200 && System.Math.Abs(Play.Find("Aim(Clone)").transform.position.x - x) > 0.3f; t++) Play.Do("wait 0.05");
                Play.Do("key Mouse0", "wait 1.5");
            }
            float Health() => Play.Find("Throw/Robber(Clone)/Health").GetComponent<Slider>().value;

            // A plate in the box does not count; the robber, at the fence, stands there too long: defeat.
            ThrowAt(-3);
            Assert.Null(Object.FindObjectOfType<InteractWithDishes>());
            Play.Do("wait 6");
            Assert.Equal(0, Health());
            Assert.NotNull(Play.Find("Defeat/Continue"));
            Play.Do("key Mouse0", "wait 1.5");
            Assert.Null(Object.FindObjectOfType<InteractWithDishes>());

            // Replay: a new robber walks in; each plate on him counts, the second drives him off.
            Play.Do("click Defeat/Replay", "wait 1.5");
            Assert.Null(Play.Find("Defeat/Replay"));
            Assert.InRange(Play.Find("Throw/Robber(Clone)").transform.position.x, 2f, 2.1f);
            ThrowAt(2);
            Assert.Equal(1, Health());
            ThrowAt(2);
            Assert.Null(Play.Find("Throw/Robber(Clone)/Health"));
            Assert.Equal(Content.DragAndThrow.CompletePhrase.name, Text("Helper/Text"));
            Assert.Empty(_heard);
            Play.Do("click Helper/Button", "wait 1");
            Assert.Equal(new[] { "end" }, _heard);
        }

        [Fact]
        public void ShootingGalleryScoresDucksLessBombsLosesWhenTimeRunsOutAndReplaysToAWin()
        {
            Reach(Content.ShootingGallerySceneId, Content.ShootingGalleryScene, () => Content.ShootingGallery);
            Intro(Content.ShootingGallery);
            Assert.Empty(Object.FindObjectsOfType<WELVIZA.Minigames.Target>());
            // Start: four of the six points get a target, two ducks and two bombs; the timer runs.
            Play.Do("click Gallery/Start", "wait 1");
            string Shoot(string name)
            {
                var target = Object.FindObjectsOfType<WELVIZA.Minigames.Target>().First(t => t.name.StartsWith(name));
                Play.Do($"click Range/{target.transform.parent.name}/{target.name}");
                return Text("Gallery/Score/Text");
            }
            Assert.Equal(new[] { "Bomb(Clone)", "Bomb(Clone)", "Duck(Clone)", "Duck(Clone)" },
                Object.FindObjectsOfType<WELVIZA.Minigames.Target>().Select(t => t.name).OrderBy(n => n));
            Assert.Equal("00:14", Text("Gallery/Timer/Text"));
            // A duck counts one, a bomb takes one back, never under 0; a hit target goes and another of its kind comes.
            Assert.Equal(new[] { "1", "0", "0" }, new[] { Shoot("Duck"), Shoot("Bomb"), Shoot("Bomb") });
            Assert.Equal(4, Object.FindObjectsOfType<WELVIZA.Minigames.Target>().Length);

            // Time runs out: the defeat panel, which takes a click on a duck under it; replay starts again from 0 with the full time.
            Play.Do("wait 15");
            Assert.Equal("00:00", Text("Gallery/Timer/Text"));
            Assert.Equal("0", Shoot("Duck"));
            Play.Do("click Continue/Replay", "wait 1");
            Assert.Null(Play.Find("Continue/Replay"));
            Assert.Equal("0", Text("Gallery/Score/Text"));
            Assert.Equal("00:14", Text("Gallery/Timer/Text"));
            Assert.Equal(4, Object.FindObjectsOfType<WELVIZA.Minigames.Target>().Length);

            // The third duck wins.
            Assert.Equal(new[] { "1", "2", "3" }, new[] { Shoot("Duck"), Shoot("Duck"), Shoot("Duck") });
            Victory();
        }
    }
}
