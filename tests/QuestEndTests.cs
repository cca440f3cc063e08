/*
 * Checks how a quest line ends and how some special tasks behave. Each test registers a new player
 * and jumps into a quest line at a chosen quest with Play.StartLineAt. It then drives the scene
 * with clicks and waits, and checks results through CurrenciesManager balances, UI text read by
 * path, and task completions heard on the message bus. Sum totals a set of tasks' currency rewards
 * for comparison with the final window. Completed subscribes a list that fills as tasks complete,
 * so it must be called before the actions it should record.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using TMPro;
using UnityEngine;
using WELVIZA.Currencies;
using WELVIZA.MasterGame;
using WELVIZA.Messages;
using WELVIZA.Movement;
using WELVIZA.Quests;
using WELVIZA.QuestSystem;
using Xunit;

namespace Tests
{
    [Collection("server")]
    public class QuestEndTests
    {
        private const string Final = "Windows/FinalWindow(Clone)";
        private readonly GameServerFixture _server;

        public QuestEndTests(GameServerFixture server) => _server = server;

        /// <summary>
        /// Flattens every task's rewards and adds the amounts of the currency rewards of the given
        /// type; rewards of 5 and 10 coins give 15.
        /// </summary>
        private static int Sum(IEnumerable<TaskPrototype> tasks, Currency currency) =>
            tasks.SelectMany(t => t.GetReward()).OfType<CurrencyReward>().Where(r => r._type == currency).Sum(r => r._current);

        /// <summary>
        /// The list stays empty when returned and fills afterwards, one id per TaskCompleteMessage,
        /// duplicates included.
        /// </summary>
        private static List<int> Completed()
        {
            var completed = new List<int>();
            MessageUtility.Subscribe<TaskCompleteMessage>(m => completed.Add(m.Task.Id));
            return completed;
        }

        /// <summary>
        /// Does not wait: if the object is absent, Find returns null and GetComponent throws.
        /// </summary>
        private static string Text(string path) => Play.Find(path).GetComponent<TMP_Text>().text;

        [Fact]
        public void FinalWindowSumsTheLineAndTheHiddenQuestsFoundAndGrantsTheMainRewardAfterItsCloseAnimation()
        {
            Play.Register(_server.Url);
            // Marking one hidden quest completed before the line starts makes the window count one
            // of the two found.
            var found = new QuestProgressController<QuestLineData>(Content.HiddenQuests[0].Id);
            found.Data.MarkCompleted();
            found.Save();
            var line = Content.SecondQuestLine;
            // The line's furniture count is taken before the end so the window's grant of one more
            // can be checked.
            var tapestries = FurnitureInventory.GetInventoryAmount(line.Id);
            // Starts at the first quest of the line's last group that contains a final window
            // task.
            Play.StartLineAt(line, line.GetCollection().Last().GetCollection().First(q => q.GetCollection().OfType<ShowFinalWindowTaskPrototype>().Any()));

            Play.WaitFor(Final);
            // The expected totals cover every task of every quest in the line, not only the tasks
            // played after the jump.
            var tasks = line.GetCollection().SelectMany(g => g.GetCollection()).SelectMany(q => q.GetCollection()).ToList();
            Assert.Equal("Скрытые задания: 1/2", Text($"{Final}/HiddenTasks/countCountHiddenTask"));
            Assert.Equal((Sum(tasks, Currency.Coins) + 7).ToString(), Text($"{Final}/Coins/countCoin"));
            Assert.Equal((Sum(tasks, Currency.KnowledgeMagic) + 3).ToString(), Text($"{Final}/Magic/countMagic"));
            Assert.NotNull(Play.Find($"{Final}/Rewards/Reward(Clone)"));
            Assert.Equal(tapestries + 1, FurnitureInventory.GetInventoryAmount(line.Id));
            // The player is hidden while the window is open.
            Assert.False(Player.Instance.gameObject.activeSelf);
            // The rewards are clicked only once the opening animation has ended.
            Assert.True(Engine.RunUntil(() => Play.Find($"{Final}/Rewards").GetComponent<CanvasGroup>().blocksRaycasts, 2));
            // No coins yet: the window shows the rewards but has not granted them.
            Assert.False(CurrenciesManager.Instance.CanSpend(Currency.Coins, 1));

            Play.Do($"click {Final}/Close");
            // The first click starts the close animation and shows the player again.
            Assert.True(Play.Find(Final).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("close"));
            Assert.True(Player.Instance.gameObject.activeSelf);
            // Clicked again while the animation plays: the main reward is granted once.
            Play.Do($"click {Final}/Close");
            Assert.True(CurrenciesManager.Instance.CanSpend(Currency.Coins, 50));
            // The balance lies between 50 and 99, so two clicks during the animation granted the
            // main reward once.
            Assert.False(CurrenciesManager.Instance.CanSpend(Currency.Coins, 100));
            Engine.Run(1);
            // The window is destroyed once the close animation has run.
            Assert.Null(Play.Find(Final));
        }

        [Fact]
        public void FinalWindowClosedInSceneOneNinetyFourCompletesTheLineOnceAndANewStartShowsItNoMore()
        {
            Play.Register(_server.Url);
            var line = Content.SecondQuestLine;
            Play.StartLineAt(line, line.GetCollection().Last().GetCollection().First(q => q.GetCollection().Contains(Content.DialogTask)));
            const string say = "click Conversation(Clone)/SayDialog";
            Play.Do("wait 1", "click Sofia", "wait 4.5", say, "wait 1.5", say, "wait 5", say, "wait 1");

            // The cutscene in the village, the way home, then the window over scene 194, closed after a while.
            Assert.Equal("Давным-давно в лесной школе…", Text("HomeCutscene(Clone)/Subtitle"));
            // Waits 15 seconds instead of the default 10, since the cutscene and the way home come
            // first.
            Play.WaitFor(Final, 15);
            Assert.True(Play.SceneLoaded("Main") && !Play.SceneLoaded("Village"));
            Play.Do("wait 5", $"click {Final}/Close", "wait 2");
            // Closing the window marks the line's epoch state as done.
            Assert.True(QuestManager.Instance.GetEpochState(line));
            // The dialog's 5 coins and the main reward's 50.
            Assert.True(CurrenciesManager.Instance.CanSpend(Currency.Coins, 55));
            Assert.False(CurrenciesManager.Instance.CanSpend(Currency.Coins, 56));

            const string window = "Windows/EpochSelectionWindow(Clone)";
            // Restarting the same line from the epoch window shows no final window and pays
            // nothing more.
            Play.Do("click HUD/Epochs", $"click {window}/Pages/EpochPage(Clone)/Line2", $"click {window}/QuestLineCard(Clone)/Start", "wait 5");
            Assert.Null(Play.Find(Final));
            Assert.False(CurrenciesManager.Instance.CanSpend(Currency.Coins, 56));
        }

        [Fact]
        public void GuidedTaskPointsAtEachButtonInTurnGoesBackWhenATargetIsHiddenThenTheDressingSceneDressesThePlayer()
        {
            const string arrow = "TutorialArrow(Clone)";
            Play.Register(_server.Url);
            var completed = Completed();
            var quest = Content.SecondQuestLine.GetCollection().Last().GetCollection().First(q => q.GetCollection().Contains(Content.GuidedTask));
            Play.StartLineAt(Content.SecondQuestLine, quest);

            // The guide's first arrow is on the chest's open button.
            Play.WaitFor($"Chest/OpenChest/{arrow}");
            Play.Do("click Chest/OpenChest");
            Assert.NotNull(Play.Find($"Chest/ChestInside/Costume/{arrow}"));
            Assert.Null(Play.Find($"Chest/OpenChest/{arrow}"));
            // The costume is hidden again: the step before it comes back.
            Play.Do("click Chest/ChestInside/CloseChest", "wait 1");
            Assert.NotNull(Play.Find($"Chest/OpenChest/{arrow}"));
            // The hidden costume keeps no arrow of the step it left.
            Assert.Null(Play.Find("Chest").transform.Find($"ChestInside/Costume/{arrow}"));
            Play.Do("click Chest/OpenChest", "click Chest/ChestInside/Costume");
            Assert.Null(Play.Find($"Chest/ChestInside/Costume/{arrow}"));
            // Clicking the costume ends the pointing but does not yet complete the guided task.
            Assert.DoesNotContain(Content.GuidedTask.Id, completed);

            Play.Do("click DressingScreen");
            // The dressing screen's click completes the guided task exactly once.
            Assert.Equal(1, completed.Count(id => id == Content.GuidedTask.Id));

            // The costume put the knight's clothes in the stash; behind the curtain the player puts them on.
            var dressing = quest.GetCollection().OfType<DressingVisualizationTaskPrototype>().Single();
            Play.WaitFor("Dressing(Clone)/Curtain");
            // The player is disabled while dressing runs behind the curtain.
            Assert.False(Player.Instance.enabled);
            // Dressed, the player admires the clothes with nothing over it.
            var state = Player.Instance.Skeleton_Animation.AnimationState;
            // Track 0 must reach the "clothes" animation, and track 1 must hold nothing over it.
            Assert.True(Engine.RunUntil(() => state.GetCurrent(0)?.Animation.Name == "clothes", 10));
            Assert.Null(state.GetCurrent(1));
            Assert.True(Engine.RunUntil(() => completed.Contains(dressing.Id), 10));
            Assert.EndsWith("cloth_knight", Content.Wardrobe.GetCurrentSkinData().Cloth);
            Assert.True(Player.Instance.enabled);
        }

        [Fact]
        public void ButtonClickTaskCompletesOnceWhenItsButtonIsClickedAgain()
        {
            Play.Register(_server.Url);
            var completed = Completed();
            // Picks the first quest of the first group that holds a button click task.
            var quest = Content.QuestLine.GetCollection().First().GetCollection().First(q => q.GetCollection().OfType<AwaitButtonClickTaskPrototype>().Any());
            var task = quest.GetCollection().OfType<AwaitButtonClickTaskPrototype>().First();
            Play.StartLineAt(Content.QuestLine, quest);

            // The button is clicked twice, yet completion must be reported only once.
            Play.Do($"click {task.GetTargetGameObjectName()}", $"click {task.GetTargetGameObjectName()}");
            Assert.Equal(1, completed.Count(id => id == task.Id));
        }
    }
}
