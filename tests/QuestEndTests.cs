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

        private void Register()
        {
            Play.Register(_server.Url);
            Engine.Run(2);
        }

        /// <summary>Saves the content quest line's progress at a task (the ids of its group, quest and task) and starts the line there.</summary>
        private static void StartLineAt(QuestGroupPrototype group, QuestPrototype quest, TaskPrototype task)
        {
            var line = new QuestProgressController<QuestLineData>(Content.QuestLine.Id);
            line.Data.SaveIds.AddRange(new[] { group.Id, quest.Id, task.Id });
            line.Save();
            Play.Do("click HUD/Epochs", "click Windows/EpochSelectionWindow(Clone)/Pages/EpochPage(Clone)/Line1",
                "click Windows/EpochSelectionWindow(Clone)/QuestLineCard(Clone)/Start", "wait 3");
        }

        private static int Sum(IEnumerable<TaskPrototype> tasks, Currency currency) =>
            tasks.SelectMany(t => t.GetReward()).OfType<CurrencyReward>().Where(r => r._type == currency).Sum(r => r._current);

        private static List<int> Completed()
        {
            var completed = new List<int>();
            MessageUtility.Subscribe<TaskCompleteMessage>(m => completed.Add(m.Task.Id));
            return completed;
        }

        private static string Text(string path) => Play.Find(path).GetComponent<TMP_Text>().text;

        [Fact]
        public void FinalWindowSumsTheLineAndTheHiddenQuestsFoundAndGrantsTheMainRewardAfterItsCloseAnimation()
        {
            Register();
            var found = new QuestProgressController<QuestLineData>(Content.HiddenQuests[0].Id);
            found.Data.MarkCompleted();
            found.Save();
            var tapestries = FurnitureInventory.GetInventoryAmount(Content.QuestLine.Id);
            var group = Content.QuestLine.GetCollection().Last();
            var home = group.GetCollection().Last();
            StartLineAt(group, home, home.GetCollection().Last());

            Play.WaitFor(Final);
            var tasks = Content.QuestLine.GetCollection().SelectMany(g => g.GetCollection()).SelectMany(q => q.GetCollection()).ToList();
            Assert.Equal("Скрытые задания: 1/2", Text($"{Final}/HiddenTasks/countCountHiddenTask"));
            Assert.Equal((Sum(tasks, Currency.Coins) + 7).ToString(), Text($"{Final}/Coins/countCoin"));
            Assert.Equal((Sum(tasks, Currency.KnowledgeMagic) + 3).ToString(), Text($"{Final}/Magic/countMagic"));
            Assert.NotNull(Play.Find($"{Final}/Rewards/Reward(Clone)"));
            Assert.Equal(tapestries + 1, FurnitureInventory.GetInventoryAmount(Content.QuestLine.Id));
            Assert.False(Player.Instance.gameObject.activeSelf);
            // The rewards are clicked only once the opening animation has ended.
            Assert.True(Engine.RunUntil(() => Play.Find($"{Final}/Rewards").GetComponent<CanvasGroup>().blocksRaycasts, 2));
            Assert.False(CurrenciesManager.Instance.CanSpent(Currency.Coins, 1));

            Play.Do($"click {Final}/Close");
            Assert.True(Play.Find(Final).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("close"));
            Assert.True(Player.Instance.gameObject.activeSelf);
            // Clicked again while the animation plays: the main reward is granted once.
            Play.Do($"click {Final}/Close");
            Assert.True(CurrenciesManager.Instance.CanSpent(Currency.Coins, 50));
            Assert.False(CurrenciesManager.Instance.CanSpent(Currency.Coins, 100));
            Engine.Run(1);
            Assert.Null(Play.Find(Final));
        }

        [Fact]
        public void GuidedTaskPointsAtEachButtonInTurnGoesBackWhenATargetIsHiddenThenTheDressingSceneDressesThePlayer()
        {
            const string arrow = "TutorialArrow(Clone)";
            Register();
            var completed = Completed();
            var group = Content.QuestLine.GetCollection().Last();
            var quest = group.GetCollection().First(q => q.GetCollection().Contains(Content.GuidedTask));
            StartLineAt(group, quest, quest.GetCollection().First());

            Play.WaitFor($"Chest/OpenChest/{arrow}");
            Play.Do("click Chest/OpenChest");
            Assert.NotNull(Play.Find($"Chest/ChestInside/Costume/{arrow}"));
            Assert.Null(Play.Find($"Chest/OpenChest/{arrow}"));
            // The costume is hidden again: the step before it comes back.
            Play.Do("click Chest/ChestInside/CloseChest", "wait 1");
            Assert.NotNull(Play.Find($"Chest/OpenChest/{arrow}"));
            Play.Do("click Chest/OpenChest", "click Chest/ChestInside/Costume");
            Assert.Null(Play.Find($"Chest/ChestInside/Costume/{arrow}"));
            Assert.DoesNotContain(Content.GuidedTask.Id, completed);

            Play.Do("click DressingScreen");
            Assert.Equal(1, completed.Count(id => id == Content.GuidedTask.Id));

            // The costume put the knight's clothes in the stash; behind the curtain the player puts them on.
            var dressing = quest.GetCollection().OfType<DressingVisualizationTaskPrototype>().Single();
            Play.WaitFor("Dressing(Clone)/Curtain");
            Assert.False(Player.Instance.enabled);
            Assert.True(Engine.RunUntil(() => completed.Contains(dressing.Id), 10));
            Assert.EndsWith("cloth_knight", Content.Wardrobe.GetCurrentSkinData().Cloth);
            Assert.True(Player.Instance.enabled);
        }

        [Fact]
        public void ButtonClickTaskCompletesOnceWhenItsButtonIsClickedAgain()
        {
            Register();
            var completed = Completed();
            var group = Content.QuestLine.GetCollection().First();
            var quest = group.GetCollection().First(q => q.GetCollection().OfType<AwaitButtonClickTaskPrototype>().Any());
            var task = quest.GetCollection().OfType<AwaitButtonClickTaskPrototype>().First();
            StartLineAt(group, quest, task);

            Play.Do($"click {task.GetTargetGameObjectName()}", $"click {task.GetTargetGameObjectName()}");
            Assert.Equal(1, completed.Count(id => id == task.Id));
        }
    }
}
