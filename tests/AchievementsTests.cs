/*
 * Checks achievements and daily tasks against the shared test server, both in the UI and in the
 * managers' saved data. Each test starts with Play.Register and drives progress by adding currency
 * or publishing task, quest-line, epoch and furniture messages. It then reads texts found by
 * hierarchy path and the save entries that Saved and State look up by id; a missing entry gives
 * null. Two tests use reflection to move the daily reset time into the past. Restart reuses the
 * string returned by Register, so the player comes back through the main menu's Continue.
 */
using System;
using System.Linq;
using Host;
using TMPro;
using UnityEngine;
using WELVIZA.Achievements;
using WELVIZA.Currencies;
using WELVIZA.Epochs;
using WELVIZA.MasterGame;
using WELVIZA.Messages;
using WELVIZA.Preservation;
using WELVIZA.QuestSystem;
using Xunit;

namespace Tests
{
    [Collection("server")]
    public class AchievementsTests
    {
        private const string Window = "Windows/AchievementWindow(Clone)";
        private const string Popup = "Windows/AchievementRewardedWindow(Clone)";
        private readonly GameServerFixture _server;

        public AchievementsTests(GameServerFixture server) => _server = server;

        /// <summary>
        /// Adding 30 coins completes the first row at 30/30. Claiming it must credit exactly 5
        /// experience: 5 can be spent but 6 cannot. The popup must show no coins entry, and both
        /// the row and the saved status become Rewarded. Ok closes the popup.
        /// </summary>
        [Fact]
        public void ACompletedAchievementIsClaimedFromTheWindowWithThePopupAndItsReward()
        {
            Play.Register(_server.Url);
            CurrenciesManager.Instance.AddToCurrency(Currency.Coins, 30);

            Play.Do("click HUD/Achievements");
            Assert.Equal("Задания", Text($"{Window}/Title"));
            // The timer text must be two pairs of digits split by a colon, such as 07:15.
            Assert.Matches(@"^\d\d:\d\d$", Text($"{Window}/Timer/Time"));
            Play.Do($"click {Window}/Tabs/AchievementsTab");
            // The timer belongs to the daily tab, so it must be gone once the achievements tab is
            // chosen.
            Assert.Null(Play.Find($"{Window}/Timer"));
            // The completed one comes first and offers its reward; the others show their progress.
            var row = $"{Window}/Achievements/List/AchievementsPanel(Clone)";
            Assert.Equal("Монетки", Text($"{row}/Title"));
            Assert.Equal("30/30", Text($"{row}/Progress"));
            Assert.Equal("5", Text($"{row}/Experience/Amount"));
            // No experience is held before the claim, so the later checks measure only the reward.
            Assert.False(CurrenciesManager.Instance.CanSpend(Currency.PlayerExperience, 1));

            Play.Do($"click {row}/GetReward");

            Assert.Equal("5", Text($"{Popup}/Experience/Amount"));
            Assert.Null(Play.Find($"{Popup}/Coins"));
            Assert.NotNull(Play.Find($"{row}/Rewarded"));
            Assert.True(CurrenciesManager.Instance.CanSpend(Currency.PlayerExperience, 5));
            Assert.False(CurrenciesManager.Instance.CanSpend(Currency.PlayerExperience, 6));
            Assert.Equal(StatusAchievement.Rewarded, Saved(AchievementManager.Instance, Id<AchievementByIdPrototype>()).Status);
            Play.Do($"click {Popup}/Ok");
            Assert.Null(Play.Find(Popup));
        }

        /// <summary>
        /// Two task messages leave the task-type achievement Ready at 2. The third reaches its
        /// target, Completed at 3, and a fourth leaves the count at 3. Types with no event yet have
        /// no save entry at all. Each other event, and the 40 magic knowledge, moves only its own
        /// type.
        /// </summary>
        [Fact]
        public void EachTypeCountsOnlyItsOwnEventsAndStopsAtItsTarget()
        {
            Play.Register(_server.Url);
            var task = Task(ScriptableObject.CreateInstance<TaskPrototype>());

            for (var i = 0; i < 2; i++) new TaskCompleteMessage(task).Publish();
            Assert.Equal((StatusAchievement.Ready, 2), State(TypeAchievements.TaskPrototype));
            new TaskCompleteMessage(task).Publish();
            new TaskCompleteMessage(task).Publish();
            Assert.Equal((StatusAchievement.Completed, 3), State(TypeAchievements.TaskPrototype));
            // Null means no save entry, so task messages must not create entries for other types.
            Assert.Null(State(TypeAchievements.QuestLinePrototype));
            Assert.Null(State(TypeAchievements.FurniturePrototype));

            new QuestLineCompleteMessage(ScriptableObject.CreateInstance<QuestLinePrototype>()).Publish();
            new EpochCompleteMessage(ScriptableObject.CreateInstance<EpochPrototype>()).Publish();
            new FurniturePrototypeBuyMessage(ScriptableObject.CreateInstance<FurniturePrototype>()).Publish();
            CurrenciesManager.Instance.AddToCurrency(Currency.KnowledgeMagic, 40);

            Assert.Equal((StatusAchievement.Completed, 1), State(TypeAchievements.QuestLinePrototype));
            Assert.Equal((StatusAchievement.Completed, 1), State(TypeAchievements.EpochPrototype));
            Assert.Equal((StatusAchievement.Completed, 1), State(TypeAchievements.FurniturePrototype));
            Assert.Equal((StatusAchievement.Ready, 40), State(TypeAchievements.CurrencyPrototype));
            Assert.Equal((StatusAchievement.Completed, 3), State(TypeAchievements.TaskPrototype));
        }

        /// <summary>
        /// The by-id achievement counts coins only: after 40 magic knowledge and 20 coins it stands
        /// at 20, and 10 more coins complete it at 30. The list achievement counts distinct listed
        /// tasks. listed[0] twice plus the unlisted dialog task give 1, and listed[1] and listed[2]
        /// bring it to 3.
        /// </summary>
        [Fact]
        public void AnIdCountsOnlyItsPrototypeAndAListEachOfItsPrototypesOnce()
        {
            Play.Register(_server.Url);
            var byId = Id<AchievementByIdPrototype>();
            var byList = Id<AchievementByListIdPrototype>();

            // Single fails unless exactly one list achievement exists; the test uses the first
            // three of its prototypes.
            var listed = Content.Achievements.Achievements.OfType<AchievementByListIdPrototype>().Single().GetListPrototype.Cast<TaskPrototype>().ToList();

            CurrenciesManager.Instance.AddToCurrency(Currency.KnowledgeMagic, 40);
            CurrenciesManager.Instance.AddToCurrency(Currency.Coins, 20);
            new TaskCompleteMessage(Task(listed[0])).Publish();
            new TaskCompleteMessage(Task(listed[0])).Publish();
            new TaskCompleteMessage(Task(Content.DialogTask)).Publish();
            Assert.Equal((StatusAchievement.Ready, 20), State(byId));
            Assert.Equal((StatusAchievement.Ready, 1), State(byList));

            CurrenciesManager.Instance.AddToCurrency(Currency.Coins, 10);
            new TaskCompleteMessage(Task(listed[1])).Publish();
            new TaskCompleteMessage(Task(listed[2])).Publish();
            Assert.Equal((StatusAchievement.Completed, 30), State(byId));
            Assert.Equal((StatusAchievement.Completed, 3), State(byList));
        }

        [Fact]
        public void AfterTheSavedResetDateARestartGrantsTheCompletedDailyTasksAndClearsThem()
        {
            var data = Play.Register(_server.Url);
            new FurniturePrototypeBuyMessage(ScriptableObject.CreateInstance<FurniturePrototype>()).Publish();
            // The furniture message alone must have completed the second daily task.
            var daily = Saved(DailyTasksManager.Instance, Content.Achievements.DailyTasks[1].Id);
            Assert.Equal(StatusAchievement.Completed, daily.Status);
            // The save controller is a private field of the manager's base class, so reflection
            // reaches it through BaseType.
            var saved = (SaveDataController<SaveDataDailyTasks>) typeof(DailyTasksManager).BaseType
                .GetField("_saveDataController", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .GetValue(DailyTasksManager.Instance);
            // A saved date a minute in the past makes the reset due when the game loads it again.
            // SaveData and WaitForServer come before the restart, so the restart reads the new
            // date.
            saved.GetData().Date = DateTime.Now.AddMinutes(-1);
            saved.SaveData();
            Play.WaitForServer();
            // No magic knowledge is held yet, so the 3 checked after the restart can only come
            // from the daily reward.
            Assert.False(CurrenciesManager.Instance.CanSpend(Currency.KnowledgeMagic, 1));

            Restart(data);

            Assert.Empty(DailyTasksManager.Instance.GetSaveData());
            // After the reset, the next one falls at the start of tomorrow, that is DateTime.Today
            // plus one day.
            Assert.Equal(DateTime.Today.AddDays(1), DailyTasksManager.Instance.GetUpdateTime);
            Assert.True(CurrenciesManager.Instance.CanSpend(Currency.KnowledgeMagic, 3));
        }

        [Fact]
        public void AResetWhileTheAchievementsTabIsShownRenewsTheDailyTabShownAgain()
        {
            Play.Register(_server.Url);
            new FurniturePrototypeBuyMessage(ScriptableObject.CreateInstance<FurniturePrototype>()).Publish();
            // _timeUpdate is a private field of DailyTasksManager itself; setting it stands in for
            // the clock reaching the reset.
            var resetTime = typeof(DailyTasksManager).GetField("_timeUpdate", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            // An hour before midnight.
            resetTime.SetValue(DailyTasksManager.Instance, DateTime.Now.AddHours(1));
            var claim = $"{Window}/DailyTasks/List/DailyTasksPanel(Clone)/GetReward";
            Play.Do("click HUD/Achievements");
            Assert.NotNull(Play.Find(claim));
            Play.Do($"click {Window}/Tabs/AchievementsTab");

            // Midnight: the reset credits the completed daily task and starts the tasks again.
            resetTime.SetValue(DailyTasksManager.Instance, DateTime.Now.AddMinutes(-1));
            // The game runs briefly so the manager can act on the reset time now in the past,
            // while the achievements tab is still shown.
            Play.Do("wait 0.1");
            Assert.True(CurrenciesManager.Instance.CanSpend(Currency.KnowledgeMagic, 3));
            // Back on the daily tab, the old task's claim button must be gone and the timer shown
            // again.
            Play.Do($"click {Window}/Tabs/DailyTasksTab", "wait 0.1");

            Assert.Null(Play.Find(claim));
            Assert.Matches(@"^\d\d:\d\d$", Text($"{Window}/Timer/Time"));
        }

        [Fact]
        public void OnceItsEpochIsCompletedTheMiniGameDailyTaskIsOfferedAfterARestartAndCountsItsGame()
        {
            var data = Play.Register(_server.Url);
            // A local function, so every call reads the single daily task with access conditions
            // from Content, also after the restart.
            AchievementPrototype Game() => Content.Achievements.DailyTasks.OfType<AchievementByIdWithAccessPrototype>().Single();
            // The task is not offered before its epoch is completed.
            Assert.DoesNotContain(Game(), DailyTasksManager.Instance.GetListAchievements());
            Assert.True(Engine.RunUntil(() => EpochManager.Instance.GetAllControllers().Any(), 10));
            // As the epoch's last quest line does when it completes.
            QuestLinePrototype.OnStateChanged(Content.SecondQuestLine.Id, Status.Completed);
            Assert.Equal(Status.Completed, EpochManager.Instance.GetControllerById(Content.Epoch.Id).Status);
            // Waiting for the server keeps the completed epoch in the data that Restart loads.
            Play.WaitForServer();

            Restart(data);
            Assert.True(Engine.RunUntil(() => EpochManager.Instance.GetAllControllers().Any(), 10));
            Assert.Contains(Game(), DailyTasksManager.Instance.GetListAchievements());
            // Completing the mini-game task must now complete the daily task in the saved data.
            new TaskCompleteMessage(Task(Content.MiniGameTask)).Publish();
            Assert.Equal(StatusAchievement.Completed, Saved(DailyTasksManager.Instance, Game().Id).Status);
        }

        /// <summary>
        /// data is the string returned by Play.Register. The game restarts with it, goes through
        /// Continue and must reach the Main scene within the limit of 20, then runs once more
        /// before the caller checks anything.
        /// </summary>
        private void Restart(string data)
        {
            Play.Start(server: _server.Url, data: data);
            Play.WaitFor("MainMenu/ContinueView");
            Play.Do("click MainMenu/ContinueView/Continue");
            Assert.True(Engine.RunUntil(() => Play.SceneLoaded("Main"), 20));
            Engine.Run(1);
        }

        /// <summary>A task of the quest system with the prototype, as a quest builds it.</summary>
        private static ITask Task(TaskPrototype prototype)
        {
            // The GameObject takes the prototype's asset name, and AssetModel carries the
            // prototype itself.
            var task = new GameObject(prototype.AssetName).AddComponent<Task<TaskPrototype>>();
            task.AssetModel = prototype;
            return task;
        }

        /// <summary>
        /// Throws when nothing is found at the path; absence is checked with Play.Find instead.
        /// </summary>
        private static string Text(string path) => Play.Find(path).GetComponent<TMP_Text>().text;

        /// <summary>
        /// First takes the first achievement of that prototype type and throws if there is none.
        /// </summary>
        private static int Id<T>() where T : AchievementPrototype => Content.Achievements.Achievements.OfType<T>().First().Id;

        /// <summary>
        /// Returns null when the manager holds no save entry for the id, which the tests read as no
        /// progress yet.
        /// </summary>
        private static AchievementData Saved<T, TSave>(BaseAchievementManager<T, TSave> manager, int id)
            where T : MonoBehaviour where TSave : SaveDataAchievements, new() =>
            manager.GetSaveData().TryGetValue(id, out var data) ? data : null;

        /// <summary>
        /// Status and count travel as one tuple, so a single Assert.Equal checks both; null stands
        /// for no entry.
        /// </summary>
        private static (StatusAchievement, int)? State(int id) =>
            Saved(AchievementManager.Instance, id) is AchievementData data ? (data.Status, data.Count) : null;

        /// <summary>
        /// Single throws unless exactly one achievement counts that type.
        /// </summary>
        private static (StatusAchievement, int)? State(TypeAchievements type) =>
            State(Content.Achievements.Achievements.OfType<AchievementByTypePrototype>().Single(a => a.TypePrototype == type).Id);
    }
}
