/*
 * Drives the game client through its encyclopedia and collections screens against the shared test
 * game server, checking UI object paths, manager state and published messages. Each test registers
 * a fresh player with Play.Register and the fixture's URL, acts through Play.Do commands, and
 * advances time with Engine.Run or Engine.RunUntil before asserting. The first test follows one
 * article unlock through a restart, the unread badges and reading. The second reads the manager's
 * private load-handle list by reflection to check that switching ages and closing the window
 * release Addressables handles. The third collects items in the meadow and claims a set's reward.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;
using WELVIZA.Currencies;
using WELVIZA.Encyclopedia;
using WELVIZA.Epochs;
using WELVIZA.Messages;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The "server" collection gives every class in it the same GameServerFixture instance, so all
    /// tests talk to one server and each registers its own player.
    /// </summary>
    [Collection("server")]
    public class EncyclopediaTests
    {
        /// <summary>
        /// Hierarchy paths as Play.Find resolves them; "(Clone)" is the name Unity gives
        /// instantiated prefabs, so these match windows spawned at run time.
        /// </summary>
        private const string Window = "Windows/EncyclopediaWindow(Clone)";
        private const string Collections = "Windows/CollectionsWindow(Clone)";
        private const string Epochs = "Windows/EpochSelectionWindow(Clone)";
        private const string PopUp = "HUD/CollectionPopUp/CollectionNotice(Clone)/CollectionPanel(Clone)";
        private readonly GameServerFixture _server;

        public EncyclopediaTests(GameServerFixture server) => _server = server;

        /// <summary>
        /// Play.Find returns null for a missing object, so a missing path ends here in a
        /// NullReferenceException that fails the test.
        /// </summary>
        private static string Text(string path) => Play.Find(path).GetComponent<TMP_Text>().text;

        /// <summary>Starts the content quest line from the epoch window: the meadow is loaded.</summary>
        private static void StartTheLine()
        {
            // The epoch window lists the epochs that the server has answered.
            Assert.True(Engine.RunUntil(() => EpochManager.Instance.GetAllControllers().Any()));
            Play.Do("click HUD/Epochs");
            Play.WaitFor($"{Epochs}/Pages/EpochPage(Clone)/Line1");
            Play.Do($"click {Epochs}/Pages/EpochPage(Clone)/Line1");
            Play.WaitFor($"{Epochs}/QuestLineCard(Clone)/Start");
            Play.Do($"click {Epochs}/QuestLineCard(Clone)/Start");
            Assert.True(Engine.RunUntil(() => Play.SceneLoaded("Meadow")));
            // Further run time after the load, before the caller starts clicking world objects.
            Engine.Run(3);
        }

        /// <summary>Clicks world objects one after the other, waiting while the player walks to each.</summary>
        private static void Reach(params string[] names)
        {
            foreach (var name in names)
            {
                Play.Do("click " + name);
                // The click only starts the walk, so the run between clicks must cover the walk
                // and the pickup before the next target is clicked.
                Engine.Run(4);
            }
        }

        [Fact]
        public void AWordNamedByATaskIsUnlockedOnceAndCountedUnreadUntilRead()
        {
            // The returned data string is kept to restart the client later as the same
            // installation.
            var data = Play.Register(_server.Url);
            var unlocked = new List<string>();
            // The handler stays subscribed for the whole test, so the list counts every unlock
            // event, including any raised after the restart.
            EncyclopediaManager.OnNewArticleUnlocked += a => unlocked.Add(a.Title);
            // Before any unlock there is no unread badge on the HUD.
            Assert.Null(Play.Find("HUD/Encyclopedia/Unread"));
            // Starting the second line at the word quest raises exactly one unlock, for
            // "Кольчуга".
            Play.StartLineAt(Host.Content.SecondQuestLine, Host.Content.WordQuest);
            Assert.Equal(new[] { "Кольчуга" }, unlocked);

            // The player comes back: the word named again, as the task does when the line resumes at it, unlocks nothing new.
            Engine.Run(1);
            // The save must reach the server before the restart, or the new start would not know
            // the article.
            Play.WaitForServer();
            Play.Start(server: _server.Url, data: data);
            Play.WaitFor("MainMenu/ContinueView");
            Play.Do("click MainMenu/ContinueView/Continue");
            Assert.True(Engine.RunUntil(() => Play.SceneLoaded("Main"), 20));
            // Publishing the word task's first article again must raise no new event: the list
            // keeps its single title.
            new NewWordMessage(Host.Content.WordTask.ArticlesToUnlock[0]).Publish();
            Engine.Run(1);
            Assert.Single(unlocked);
            // The article stays unread across the restart, so the count is 1 and the HUD badge
            // appears.
            Assert.Equal(1, EncyclopediaManager.Instance.GetUnreadArticlesCount());
            Assert.NotNull(Play.WaitFor("HUD/Encyclopedia/Unread"));

            Play.Do("click HUD/Encyclopedia");
            Engine.Run(1);
            Assert.Equal("Первая эпоха", Text($"{Window}/Age"));
            // With the window open but no category chosen, both the category badge and the HUD
            // badge remain.
            Assert.NotNull(Play.Find($"{Window}/Categories/Word/Unread"));
            Assert.NotNull(Play.Find("HUD/Encyclopedia/Unread"));
            // Opening the Word category lists and shows the article, which marks it read: both
            // badges go and the count drops from 1 to 0.
            Play.Do($"click {Window}/Categories/Word");
            Assert.NotNull(Play.Find($"{Window}/Articles/Кольчуга"));
            Assert.Equal("Кольчуга", Text($"{Window}/Article/Title"));
            Assert.Null(Play.Find($"{Window}/Categories/Word/Unread"));
            Assert.Null(Play.Find("HUD/Encyclopedia/Unread"));
            Assert.Equal(0, EncyclopediaManager.Instance.GetUnreadArticlesCount());

            // The speaker plays the article's voice clip, found by clip name, and its label
            // switches to "Стоп".
            Play.Do($"click {Window}/Article/Speaker");
            Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip.name == "Кольчуга_voice");
            Assert.Equal("Стоп", Text($"{Window}/Article/Speaker/Label"));
        }

        [Fact]
        public void TheAgeSwitchLoadsThatAgesArticlesAndReleasesThePreviousOnes()
        {
            Play.Register(_server.Url);
            // Unlocks one article of each age by its asset GUID.
            foreach (var title in new[] { "Кольчуга", "Перо" })
                new NewWordMessage(new AssetReferenceT<WordArticleSO>(Host.Content.Articles[title].Guid)).Publish();
            // GetValue returns the manager's own list object, so the later asserts see its live
            // contents as handles are added and released.
            var handles = (List<AsyncOperationHandle>) typeof(EncyclopediaManager)
                .GetField("_currentLoadHandles", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(EncyclopediaManager.Instance);

            Play.Do("click HUD/Encyclopedia");
            Engine.Run(1);
            // Single asserts that exactly one load handle is held while one age is shown.
            var first = handles.Single();
            // The first era's: the encyclopedia's two and the master games' words.
            Assert.Equal(new[] { "Крепость", "Кольчуга" }.Concat(Host.Content.GameArticles.Select(a => a.Title)),
                ((IList<EncyclopediaArticleSO>) first.Result).Select(a => a.Title));
            Play.Do($"click {Window}/Categories/Word");
            Assert.NotNull(Play.Find($"{Window}/Articles/Кольчуга"));

            // Switching age releases the first handle (IsValid becomes false) and holds one new
            // one, so the list still has exactly one entry, with the second age's articles.
            Play.Do($"click {Window}/NextAge");
            Engine.Run(1);
            Assert.False(first.IsValid());
            Assert.Equal(new[] { "Усадьба", "Перо" }, ((IList<EncyclopediaArticleSO>) handles.Single().Result).Select(a => a.Title));
            Assert.Equal("Вторая эпоха", Text($"{Window}/Age"));
            Play.Do($"click {Window}/Categories/Word");
            Assert.NotNull(Play.Find($"{Window}/Articles/Перо"));
            // The first age's article is gone from the list after the switch.
            Assert.Null(Play.Find($"{Window}/Articles/Кольчуга"));

            var second = handles.Single();
            // Closing destroys the window and releases the remaining handle, leaving the list
            // empty.
            Play.Do($"click {Window}/Close");
            Assert.Null(Play.Find(Window));
            Assert.Empty(handles);
            Assert.False(second.IsValid());
        }

        [Fact]
        public void CollectedItemsShowInThePopUpAndAFullSetIsExchangedForItsReward()
        {
            Play.Register(_server.Url);
            var added = new List<(Currency, int)>();
            // Records each currency credit as a (type, amount) pair so the claim's payment can be
            // compared exactly.
            MessageUtility.Subscribe<AddedCurrencyMessage>(m => added.Add((m.CurrencyPrototype.GetCurrencyType(), m.Value)));
            StartTheLine();

            // The first mushroom opens the pop-up titled "Грибы"; its item count must appear
            // within 3 time units and the pop-up must close by itself within 5.
            Play.Do("click Mushroom1");
            Play.WaitFor($"{PopUp}/Title");
            Assert.Equal("Грибы", Text($"{PopUp}/Title"));
            Assert.True(Engine.RunUntil(() => Play.Find($"{PopUp}/Items/CollectionItem(Clone)/Count") != null, 3));
            Assert.True(Engine.RunUntil(() => Play.Find(PopUp) == null, 5));
            // Completes the mushroom set with two more and picks one shell, which leaves the shell
            // set incomplete.
            Reach("Mushroom2", "Mushroom3", "Shell1");

            Play.Do("click HUD/Collections");
            var panels = Play.Find(Collections).GetComponentsInChildren<CollectionPanelUI>();
            // Finds the panel whose AssetModel is the given collection and returns its claim
            // button; interactable tells whether the reward can be claimed.
            Button Claim(CollectionPrototype c) => panels.Single(p => p.AssetModel == c).GetComponentInChildren<CollectionRewardUI>().GetComponentInChildren<Button>();
            Assert.False(Claim(Host.Content.Shells).interactable);
            Assert.True(Claim(Host.Content.Mushrooms).interactable);

            added.Clear(); // the line's first task has credited its own coins
            // The path picks the first panel; the asserts after it show the mushroom set was the
            // one claimed.
            Play.Do($"click {Collections}/Collections/CollectionPanel(Clone)/Reward/CollectionReward(Clone)/Claim");
            // Claiming takes every mushroom item down to 0, leaves the shell at 1, and credits one
            // payment of 15 coins.
            Assert.All(Host.Content.Mushrooms.Items, item => Assert.Equal(0, DataProvider.Instance.ReturnQuantity(item.Id)));
            Assert.Equal(1, DataProvider.Instance.ReturnQuantity(Host.Content.Shells.Items[0].Id));
            Assert.Equal(new[] { (Currency.Coins, 15) }, added);
            Assert.True(CurrenciesManager.Instance.CanSpend(Currency.Coins, 15));
            // Once claimed, the mushroom reward can no longer be claimed.
            Assert.False(Claim(Host.Content.Mushrooms).interactable);

            // The same panel objects are hidden for the Hobby era and shown again for Epoch1, so
            // switching eras toggles activeSelf on them.
            Play.Do($"click {Collections}/Eras/Hobby");
            Assert.All(panels, p => Assert.False(p.gameObject.activeSelf));
            Play.Do($"click {Collections}/Eras/Epoch1");
            Assert.All(panels, p => Assert.True(p.gameObject.activeSelf));
        }
    }
}
