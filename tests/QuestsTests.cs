/*
 * Plays the first quest line through the game client against the shared game server and checks the
 * tasks it activates, the scenes it loads, the rewards it credits and how it unlocks the second
 * line. Each test calls Register first, which logs in and starts recording task ids from
 * activation messages into _activated. StartLine opens a line from the epochs window, and
 * PlaySteps then replays a prefix of Steps, so a test can stop at any task. Currency balances are
 * read back through Amount.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Currencies;
using WELVIZA.MasterGame;
using WELVIZA.Messages;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Puts the class in the xUnit collection named server, so its tests share that collection's
    /// fixture and don't run in parallel with other classes in it.
    /// </summary>
    [Collection("server")]
    public class QuestsTests
    {
        private const string Window = "Windows/EpochSelectionWindow(Clone)";
        private const string Card = Window + "/QuestLineCard(Clone)";

        // The first quest line, task by task, as the player does it.
        private static readonly string[][] Steps =
        {
            new[] { "wait 3" }, // wait
            new[] { "click Signpost" }, // a named button
            new[] { "mouse 4 -3", "click Floor", "wait 2" }, // the camera follows the player
            new[] { "wait 3" }, // the cutscene
            new[] { "click Mushroom1", "wait 2", "click Mushroom2", "wait 2" }, // collect
            new[] { "click Well", "wait 5" }, // interact
            new[] { "click Pest1", "click Pest2", "wait 3" }, // kill pests, then the village
            new[] { "click Hidden1", "wait 3", "click Hidden2", "wait 2", "click Hidden3", "wait 2" }, // hidden objects
            new[] { "click Shell2", "wait 1", "click Shell3", "wait 2" }, // take, then home
        };

        private readonly GameServerFixture _server;
        /// <summary>
        /// Holds activated task ids in arrival order; an id can appear more than once, so
        /// assertions use Distinct or Contains.
        /// </summary>
        private readonly List<int> _activated = new List<int>();

        public QuestsTests(GameServerFixture server) => _server = server;

        /// <summary>
        /// Returns what Play.Register gives back; the restart test passes it to Play.Start to log
        /// in again.
        /// </summary>
        private string Register()
        {
            var data = Play.Register(_server.Url);
            Engine.Run(2); // the epochs come from the game server
            MessageUtility.Subscribe<TaskActivateMessage>(m => _activated.Add(m.Task.Id));
            return data;
        }

        private static void StartLine(int line) =>
            Play.Do("click HUD/Epochs", $"click {Window}/Pages/EpochPage(Clone)/Line{line}", $"click {Card}/Start", "wait 3");

        /// <summary>
        /// Take stops at the end of Steps, so any count of Steps.Length or more plays the whole
        /// line; for example, 6 stops after the Well step.
        /// </summary>
        private static void PlaySteps(int count)
        {
            foreach (var step in Steps.Take(count)) Play.Do(step);
        }

        /// <summary>
        /// Finds the balance as the first n for which n + 1 can't be spent: with 45 coins,
        /// CanSpend(45) is true and CanSpend(46) is false, so this gives 45. First throws when all
        /// 1000 probes can be spent.
        /// </summary>
        private static int Amount(Currency currency) =>
            Enumerable.Range(0, 1000).First(n => !CurrenciesManager.Instance.CanSpend(currency, n + 1));

        /// <summary>
        /// Before the first line is played, the second line is shown disabled, and its card is
        /// locked with Start not interactable.
        /// </summary>
        [Fact]
        public void QuestLineRunsThroughItsTasksCreditsItsRewardsAndOpensTheSecond()
        {
            Register();
            Play.Do("click HUD/Epochs");
            Assert.True(Play.Find($"{Window}/Pages/EpochPage(Clone)/Line1").GetComponent<Animator>().GetBool("Available"));
            Assert.True(Play.Find($"{Window}/Pages/EpochPage(Clone)/Line2").GetComponent<Animator>().GetBool("Disabled"));
            Play.Do($"click {Window}/Pages/EpochPage(Clone)/Line2");
            Assert.NotNull(Play.Find($"{Card}/Locked"));
            Assert.False(Play.Find($"{Card}/Start").GetComponent<Button>().interactable);
            Play.Do($"click {Card}/Close", $"click {Window}/Close");

            StartLine(1);
            Assert.True(Play.SceneLoaded("Meadow"));
            PlaySteps(Steps.Length);

            // Host.Commands.Show() is the failure message, so a scene mismatch prints it.
            Assert.True(Play.SceneLoaded("Main"), Host.Commands.Show());
            Assert.Equal(new[] { 81111, 81112, 81113, 81114, 81121, 81122, 81123, 81124, 81211, 81212, 81221 }, _activated.Distinct());
            Assert.Equal(45, Amount(Currency.Coins));
            Assert.Equal(12, Amount(Currency.KnowledgeMagic));
            Assert.Equal(1, FurnitureInventory.GetInventoryAmount(Host.Content.RewardFurnitureId));

            Play.Do("click HUD/Epochs");
            Assert.True(Play.Find($"{Window}/Pages/EpochPage(Clone)/Line2").GetComponent<Animator>().GetBool("Available"));
            Play.Do($"click {Window}/Pages/EpochPage(Clone)/Line2");
            Assert.Null(Play.Find($"{Card}/Locked"));
            // Cleared so that First() below is the first task activated by starting the second
            // line.
            _activated.Clear();
            Play.Do($"click {Card}/Start", "wait 3");
            Assert.Equal(Host.Content.SecondQuestLine.QuestIds[0], _activated.First());
        }

        [Fact]
        public void HiddenObjectSwitchedOffAndOnIsStillFoundOnceAndTheTaskFinishes()
        {
            Register();
            StartLine(1);
            PlaySteps(6);
            // Switched off and on as the village loads, before its task registers it, then again after.
            void Toggle() { var hidden = Play.Find("Hidden1"); hidden.SetActive(false); hidden.SetActive(true); }
            // The using block disposes the scene listener after Steps[6] (pests, then the
            // village), so Toggle runs only on scene loads within that step.
            using (MessageUtility.Subscribe<WELVIZA.Messages.LoadedSceneMessage>(_ => { if (Play.SceneLoaded("Village")) Toggle(); }))
                Play.Do(Steps[6]);
            Assert.Contains(81211, _activated);
            // The second toggle comes after 81211 has activated, that is, after the hidden-object
            // task has had its chance to register Hidden1.
            Toggle();

            Play.Do(Steps[7]);
            Assert.Null(Play.Find("Hidden1"));
            Assert.Contains(81212, _activated);
        }

        /// <summary>
        /// After two steps and a server sync, a fresh start with the same login data continues at
        /// the third task, 81113, and keeps the 5 coins earned.
        /// </summary>
        [Fact]
        public void SavedProgressResumesAtTheSavedTaskAfterARestartWithItsRewardsKept()
        {
            var data = Register();
            StartLine(1);
            PlaySteps(2);
            // The saves reach the game server, which hands them back at the next login.
            Play.WaitForServer();

            Play.Start(server: _server.Url, data: data);
            Play.WaitFor("MainMenu/ContinueView");
            Play.Do("click MainMenu/ContinueView/Continue");
            Assert.True(Engine.RunUntil(() => Play.SceneLoaded("Main"), 20));
            Engine.Run(2);
            _activated.Clear();
            // Recorded anew after the restart; the clear means only activations from this start of
            // the line are counted.
            MessageUtility.Subscribe<TaskActivateMessage>(m => _activated.Add(m.Task.Id));
            StartLine(1);

            Assert.True(Play.SceneLoaded("Meadow"));
            Assert.Equal(new[] { 81113 }, _activated.Distinct());
            Assert.Equal(5, Amount(Currency.Coins));
        }

        [Fact]
        public void PestClickedBeforeItsTaskIsLeftForItAndTheTaskFinishes()
        {
            Register();
            StartLine(1);
            PlaySteps(5);
            // Play.Do throws ArgumentException for this click while the collect task is still
            // current.
            Assert.Throws<System.ArgumentException>(() => Play.Do("click Pest1"));

            // Skip(5).Take(2) plays Steps[5] and Steps[6]: the Well, then the pests.
            foreach (var step in Steps.Skip(5).Take(2)) Play.Do(step);
            Assert.Contains(81124, _activated);
            Assert.True(Play.SceneLoaded("Village"));
        }

        [Fact]
        public void CollectTaskCountsOnlyTheItemsOfItsCollection()
        {
            Register();
            StartLine(1);
            PlaySteps(4);
            var count = Play.Find("CollectMushroomsCount/Count").GetComponent<TMP_Text>();

            // A shell is picked up and removed, but it isn't part of the mushroom collection, so
            // the counter stays at 0/2.
            Play.Do("click Shell1", "wait 3");
            Assert.Null(Play.Find("Shell1"));
            Assert.Equal("0/2", count.text);
            Play.Do("click Mushroom1", "wait 3");
            Assert.Equal("1/2", count.text);
        }
    }
}
