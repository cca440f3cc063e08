/*
 * Plays the master room's mini games end to end. Each test registers a fresh player against the
 * shared game server and opens one game through its door. It then clears tutorials by clicking
 * their black layers, plays a level by swiping, clicking or dragging objects found by hierarchy
 * path, and reads the win window. Static helpers turn a path into its label text, a grid row into
 * a swipe command, or a quiz question into the panel to click. Every helper reaches the scene
 * through Play's frame-running waits, so each step acts only after the game has shown the object
 * it touches.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Currencies;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in the "server" collection share one GameServerFixture, and xUnit does not run them in
    /// parallel with each other.
    /// </summary>
    [Collection("server")]
    public class MasterGamesTests
    {
        private const string Levels = "Windows/MasterGameDifficultyWindow(Clone)";
        private const string Won = "Windows/MasterGameWinWindow(Clone)";
        private readonly GameServerFixture _server;

        public MasterGamesTests(GameServerFixture server) => _server = server;

        /// <summary>
        /// Waits up to Play.WaitFor's default ten seconds; if the object never shows, it throws
        /// with the scene dump instead of returning null.
        /// </summary>
        private static string Text(string path) => Play.WaitFor(path).GetComponent<TMP_Text>().text;

        /// <summary>The leaderboard's rows, in the difficulty window or lifted by its tutorial.</summary>
        private static IEnumerable<MasterMiniGameLeaderBoardPanel> Leaders()
        {
            // GameObject.Find sees only active objects, so the game runs first to let the
            // leaderboard appear before it is looked up.
            Engine.Run(2);
            return GameObject.Find("Leaders").GetComponentsInChildren<MasterMiniGameLeaderBoardPanel>();
        }

        /// <summary>
        /// A locked level is expected to show its button as not interactable.
        /// </summary>
        private static bool LevelOpen(int level) => Play.WaitFor($"{Levels}/Level{level}").GetComponent<Button>().interactable;

        /// <summary>A new player opens the game by its door in the master room and goes through the difficulty window's tutorial steps.</summary>
        private void Open(string game, int tutorialClicks = 1)
        {
            // Play.Register starts the game in a new data directory, so each test begins as a new
            // player.
            Play.Register(_server.Url);
            // Find words draws from the epochs the server sent at the start.
            Assert.True(Engine.RunUntil(() => WELVIZA.Epochs.EpochManager.Instance.GetAllControllers().Any()));
            Play.Do("click HUD/MasterRoom");
            Play.WaitFor("Games");
            Play.Do($"click Games/{game}");
            Play.WaitFor(Levels);
            // Lets the difficulty window's tutorial come up before its layer is clicked;
            // Basketball's tutorial needs two clicks, the others one.
            Engine.Run(1);
            for (var i = 0; i < tutorialClicks; i++) Play.Do("click Windows/TutorialBlackLayer");
        }

        private static void Tutorial(string game, int clicks)
        {
            // Unlike Open's clicks, these target the tutorial layer inside the game scene itself.
            for (var i = 0; i < clicks; i++) Play.Do($"click {game}/TutorialBlackLayer");
        }

        private static (int coins, int points) Win()
        {
            // Both labels must hold plain integers, or int.Parse throws.
            Play.WaitFor(Won);
            return (int.Parse(Text($"{Won}/Coins")), int.Parse(Text($"{Won}/Points")));
        }

        /// <summary>
        /// Checks the exact balance: spending n must be possible and n + 1 not, e.g. a balance of
        /// 10 passes HasCoins(10) but fails HasCoins(9).
        /// </summary>
        private static bool HasCoins(int coins) =>
            CurrenciesManager.Instance.CanSpend(Currency.Coins, coins) && !CurrenciesManager.Instance.CanSpend(Currency.Coins, coins + 1);

        /// <summary>
        /// One swipe command lists the cells in the given order, each named by its line and column,
        /// e.g. "2_5".
        /// </summary>
        private static string Swipe(IEnumerable<FindWordsItem> letters) =>
            "swipe " + string.Join(" ", letters.Select(l => $"FindWords/Game/Plate/Grid/{l.IndexLines}_{l.IndexColumns}"));

        private static List<FindWordsItem> Row(int line) =>
            Play.WaitFor("FindWords/Game/Plate/Grid").GetComponentsInChildren<FindWordsItem>().Where(l => l.IndexLines == line)
                .OrderBy(l => l.IndexColumns).ToList();

        /// <summary>The letters of a word in the grid's rows.</summary>
        private static List<FindWordsItem> Letters(string word)
        {
            // Rows are scanned from 0 until the word appears in one row's letters read left to
            // right. For a row spelling "XABCY" and the word "ABC", at is 1 and the letters in
            // columns 1 to 3 are returned.
            for (var line = 0; ; line++)
            {
                var row = Row(line);
                var at = string.Concat(row.Select(l => l.GetTextSymbol)).IndexOf(word);
                if (at >= 0) return row.Skip(at).Take(word.Length).ToList();
            }
        }

        [Fact]
        public void AWordCountsOnlyAlongOneRowAndFindingAllWinsCoinsThatAreCreditedAScoreSentAndTheNextLevel()
        {
            Open("FindWords");
            Assert.False(LevelOpen(2));
            Play.Do($"click {Levels}/Level1");
            Tutorial("FindWords", 2);
            // The counter shows found words over all words, starting from none.
            Assert.Equal("0/3", Text("FindWords/Game/State/Count"));

            // The tutorial's word lies in row 0 from column 1; leaving the row ends the selection.
            var birchBark = Row(0).Skip(1).Take(7).ToList();
            // This swipe covers six letters of the word and then drops to row 1, so the selection
            // ends without a word.
            Play.Do(Swipe(birchBark.Take(6).Append(Row(1)[7])));
            Assert.Equal("0/3", Text("FindWords/Game/State/Count"));
            Play.Do(Swipe(birchBark));
            Assert.Equal("1/3", Text("FindWords/Game/State/Count"));
            Tutorial("FindWords", 1);

            // The first word panel holds the tutorial's word found above; every other word is
            // located in the grid and swiped.
            foreach (var word in Play.WaitFor("FindWords/Game/Words").GetComponentsInChildren<UIPanelItems>().Skip(1).Select(w => w.GetTextWord).ToList())
                Play.Do(Swipe(Letters(word)));
            var (coins, points) = Win();
            Assert.Equal(10, coins);
            // Points are only bounded, while the coins are checked exactly.
            Assert.InRange(points, 80, 90);
            // The balance equals the prize, so the win's coins were credited once.
            Assert.True(HasCoins(10));
            // The game's end counts for its achievement (host/Achievements.cs, by the game's id).
            Assert.Equal(WELVIZA.Achievements.StatusAchievement.Completed, WELVIZA.Achievements.AchievementManager.Instance.GetSaveData()[11109].Status);
            Play.Do($"click {Won}/Ok");
            // Winning level 1 unlocks level 2.
            Assert.True(LevelOpen(2));
            // The win's points appear among the leaderboard scores, so the score reached the
            // server and came back.
            var leaders = Leaders().Select(row => row.transform.Find("Score").GetComponent<TMP_Text>().text);
            Assert.Contains(points.ToString(), leaders);
        }

        [Fact]
        public void WhenTheTimeRunsOutTheLoseWindowStartsTheGameOverWithItsTimerRunningAndExitLeadsBackToTheRoom()
        {
            Open("FindWords");
            Play.Do($"click {Levels}/Level1");
            Tutorial("FindWords", 2);
            Play.Do(Swipe(Row(0).Skip(1).Take(7)));
            Tutorial("FindWords", 1);

            // Runs past the level's time limit so the lose window opens.
            Engine.Run(121);
            Play.Do("click Windows/MasterGameLoseWindow(Clone)/Again");
            Engine.Run(3);
            Assert.Null(Play.Find("Windows/MasterGameLoseWindow(Clone)"));
            Assert.Equal("0/3", Text("FindWords/Game/State/Count"));
            // A fresh count and a timer already below its start show the restarted game is running
            // with its clock going.
            Assert.Equal("01:57", Text("FindWords/Game/State/Timer"));

            Play.Do("click GameHUD/Exit", "click Windows/MasterGameExitWindow(Clone)/Yes");
            // Leaving succeeds only once the room scene is loaded and the game scene is gone.
            Assert.True(Engine.RunUntil(() => Play.SceneLoaded("MasterRoom") && !Play.SceneLoaded("FindWords")));
        }

        [Fact]
        public void TheLeadersAreListedInOrderAndCardsPairByTitleToAWinWhoseCoinsArePoints()
        {
            using var http = new HttpClient { BaseAddress = new System.Uri(_server.Url) };
            var names = new[] { Play.NewName(), Play.NewName() };
            // Zip pairs the first new name with 5000 and the second with 7000; each player
            // registers and puts its Memory score with its own bearer token.
            foreach (var (name, score) in names.Zip(new[] { 5000, 7000 }))
            {
                var token = Play.RegisterOverHttp(http, name, "Лидер");
                var put = new HttpRequestMessage(HttpMethod.Put, "player/score")
                    { Content = new FormUrlEncodedContent(new Dictionary<string, string> { ["identifier"] = "Memory", ["value"] = score.ToString() }) };
                put.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
                // EnsureSuccessStatusCode throws on any non-success answer, failing the test
                // before the leaderboard is checked.
                http.Send(put).EnsureSuccessStatusCode();
            }
            Open("Memory");
            var rows = Leaders().Take(2)
                .Select(row => string.Join(" ", new[] { "Place", "Name", "Score" }.Select(part => row.transform.Find(part).GetComponent<TMP_Text>().text)));
            // The higher score comes first, places are padded to two digits, and the name label
            // shows the first name (the username here) and the last name.
            Assert.Equal(new[] { $"01 {names[1]} Лидер 7000", $"02 {names[0]} Лидер 5000" }, rows);

            Play.Do($"click {Levels}/Level1");
            // The six face titles are read before play, so matching pairs are known in advance.
            var titles = Enumerable.Range(0, 6).Select(i => Text($"Memory/Game/Cards/Card{i}/Face/Title")).ToList();
            Tutorial("Memory", 1);
            // The tutorial's pair lies at cards 1 and 3.
            Play.Do("click Memory/Game/Cards/Card1");
            Tutorial("Memory", 1);
            Play.Do("click Memory/Game/Cards/Card3");
            Tutorial("Memory", 1);
            Assert.Equal("1/3", Text("Memory/Game/Progress"));

            // These are the cards outside the tutorial's pair. With titles [C, A, D, A, C, D],
            // other is [0, 2, 4, 5], and mismatch is 2, the first card whose title differs from
            // card 0's.
            var other = Enumerable.Range(0, 6).Where(i => titles[i] != titles[1]).ToList();
            var mismatch = other.First(i => titles[i] != titles[other[0]]);
            Play.Do($"click Memory/Game/Cards/Card{other[0]}", $"click Memory/Game/Cards/Card{mismatch}");
            // After the wait the unmatched pair has turned back: progress is unchanged and the
            // card shows its Back again.
            Engine.Run(1.5f);
            Assert.Equal("1/3", Text("Memory/Game/Progress"));
            Assert.NotNull(Play.Find($"Memory/Game/Cards/Card{mismatch}/Back"));

            // Sorting by title puts each pair's cards next to each other, so consecutive clicks
            // match; in the example above the order is 0, 4, 2, 5.
            foreach (var i in other.OrderBy(i => titles[i]))
                Play.Do($"click Memory/Game/Cards/Card{i}");
            var (coins, points) = Win();
            // For Memory the win's coins equal its points, and both fall in a narrow range.
            Assert.Equal(coins, points);
            Assert.InRange(coins, 25, 27);
        }

        /// <summary>Answers the shown question: its picture is the article's, its text the article's description.</summary>
        private static void Answer(bool right)
        {
            // The ?. yields null for whichever of picture and text is not shown, so the article is
            // matched by the one that is; Single throws if no article, or more than one, matches.
            var picture = Play.Find("Quiz/Game/Question/Picture")?.GetComponent<Image>().sprite.name;
            var text = Play.Find("Quiz/Game/Question/Text")?.GetComponent<TMP_Text>().text;
            var article = Host.Content.GameArticles.Single(a => a.Title == picture || a.Description == text);
            // For a right answer this picks the first panel labelled with the article's title; for
            // a wrong one, the first panel labelled otherwise.
            var answer = Play.WaitFor("Quiz/Game/Answers").GetComponentsInChildren<WELVIZA.Quiz.QuizAnswerPanel>()
                .First(panel => (panel.GetComponentInChildren<TMP_Text>().text == article.Title) == right);
            Play.Do($"click Quiz/Game/Answers/{answer.name}");
        }

        /// <summary>
        /// Returns the index of the first ladder step whose Green child is active, or -1 if none
        /// is.
        /// </summary>
        private static int Lit() =>
            Play.WaitFor("Quiz/Game/Ladder").GetComponentsInChildren<WELVIZA.Quiz.QuizRewardPanel>().ToList().FindIndex(step => step.transform.Find("Green").gameObject.activeSelf);

        [Fact]
        public void TheQuizLevelGoesUpOnARightAnswerAndDownOnAWrongOneAndAPerfectRunReachesTheTopReward()
        {
            Open("Quiz");
            Play.Do($"click {Levels}/Level1");
            Tutorial("Quiz", 2);
            Answer(true);
            Assert.Equal(1, Lit());
            Tutorial("Quiz", 3);
            Answer(false);
            Assert.Equal(0, Lit());
            Answer(true);
            // After going up, down and up again, the win pays 10 coins and 20 points.
            Assert.Equal((10, 20), Win());

            Play.Do($"click {Won}/Ok", $"click {Levels}/Level1");
            for (var round = 0; round < 3; round++) Answer(true);
            // A replay with three right answers in a row pays more, and the balance is the sum of
            // both wins.
            Assert.Equal((20, 40), Win());
            Assert.True(HasCoins(30));
        }

        [Fact]
        public void AThrowIntoTheHoopScoresByTheHoopsMoveAndTheNextLevelMovesIt()
        {
            const string ball = "Basketball/Gameplay(Clone)/Balls/Ball(Clone)";
            // Basketball's difficulty window needs two tutorial clicks.
            Open("Basketball", 2);
            Play.Do($"click {Levels}/Level1");
            Engine.Run(1);
            // The ring's bottom check a little under its top check: the ball falls through the top, then the bottom.
            Object.FindObjectOfType<WELVIZA.Minigames.Basketball.BasketBB>().GetComponents<BoxCollider2D>()[2].offset = new Vector2(0, -.3f);
            Tutorial("Basketball", 1);
            // Pulled back down and right of the ball, it flies up and left and falls into the hoop.
            Play.Do($"drag {ball} 0.6 -3.546", "wait 3");
            Tutorial("Basketball", 1);
            Play.Do($"drag {ball} 2 -2", "wait 3", $"drag {ball} 0.6 -3.546");
            Assert.Equal((2, 2), Win());

            Play.Do($"click {Won}/Ok", $"click {Levels}/Level2");
            // The same throw is repeated three times, with a wait before each drag so a ball is
            // ready.
            for (var i = 0; i < 3; i++) Play.Do("wait 1", $"drag {ball} 0.6 -3.546", "wait 2");
            // Moving up and down, sideways, both: 2 + 3 + 5.
            Assert.Equal((10, 10), Win());
        }
    }
}
