// Achievements and daily tasks: the content (achievements and daily tasks of each kind, with currency rewards),
// the managers in the scene that keeps them, the achievements window opened from scene 194's HUD and the reward popup.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Achievements;
using WELVIZA.Achievements.Windows;
using WELVIZA.Currencies;
using WELVIZA.Messages;
using WELVIZA.QuestSystem;
using WELVIZA.Windows;

namespace Host
{
    public static partial class Content
    {
        /// <summary>The achievements (one of each kind) and the daily tasks.</summary>
        public static AchievementsReferencesSO Achievements { get; private set; }

        /// <summary>The window with the achievements and daily tasks tabs.</summary>
        public static WindowPrototype AchievementWindow { get; private set; }

        /// <summary>The popup that shows the amounts of a claimed reward.</summary>
        public static WindowPrototype AchievementRewardedWindow { get; private set; }

        static partial void RegisterAchievements()
        {
            var popup = Engine.NewPrefab("AchievementRewardedWindow").AddComponent<AchievementRewardedWindow>();
            popup.Set("_button", Build.Child<Button>(popup, "Ok"));
            foreach (var currency in new[] { "Coins", "Magic", "Experience" })
            {
                var shown = Build.Child<Image>(popup, currency);
                popup.Set("_obj" + currency, shown.gameObject).Set("_text" + currency, Build.Child<TextMeshProUGUI>(shown, "Amount"));
            }
            AchievementRewardedWindow = ScriptableObject.CreateInstance<WindowPrototype>().Set("_prefab", (BaseWindow) popup);

            var window = Engine.NewPrefab("AchievementWindow").AddComponent<AchievementWindow>();
            var tabs = Build.Child<ToggleGroup>(window, "Tabs");
            Toggle Tab(string name, bool on) => Build.Child<Toggle>(tabs, name).Set("_group", tabs).Set("_isOn", on);
            var achievements = Build.Child<AchievementsScrolling>(window, "Achievements");
            achievements.Set("_container", Build.Child<Transform>(achievements, "List")).Set("_prefabPanel", Panel<AchievementsPanel>());
            var timer = Build.Child<TextMeshProUGUI>(Build.Child<Transform>(window, "Timer"), "Time");
            var daily = Build.Child<DailyTasksScrolling>(window, "DailyTasks");
            daily.Set("_container", Build.Child<Transform>(daily, "List")).Set("_prefabPanel", Panel<DailyTasksPanel>()).Set("_textTimer", timer);
            window.Set("_btnClose", Build.Child<Button>(window, "Close"))
                .Set("_toggleAchievement", Tab("AchievementsTab", false)).Set("_toggleDailyTasks", Tab("DailyTasksTab", true))
                .Set("_achievementsScrolling", achievements).Set("_dailyTasksScrolling", daily)
                .Set("_textTitle", Build.Child<TextMeshProUGUI>(window, "Title")).Set("_textTimer", timer);
            AchievementWindow = ScriptableObject.CreateInstance<WindowPrototype>().Set("_prefab", (BaseWindow) window);

            var tasks = new List<TaskPrototype>();
            QuestLine.GetCollection().GrabOnlyTyped(ref tasks);
            Achievements = ScriptableObject.CreateInstance<AchievementsReferencesSO>()
                .Set("_achievementsPrototypes", new AchievementPrototype[]
                {
                    ByType(11101, "Первые шаги", "Выполни 3 задания", TypeAchievements.TaskPrototype, 3, Reward(Currency.Coins, 10)),
                    ByType(11102, "Летописец", "Пройди сюжетную линию", TypeAchievements.QuestLinePrototype, 1, Reward(Currency.Coins, 20), Reward(Currency.KnowledgeMagic, 5)),
                    ByType(11103, "Знаток эпохи", "Заверши эпоху", TypeAchievements.EpochPrototype, 1, Reward(Currency.Coins, 50), Reward(Currency.PlayerExperience, 10)),
                    ByType(11104, "Копилка", "Получи 100 единиц валюты", TypeAchievements.CurrencyPrototype, 100, Reward(Currency.KnowledgeMagic, 5)),
                    ByType(11105, "Новосёл", "Купи предмет мебели", TypeAchievements.FurniturePrototype, 1, Reward(Currency.Coins, 10)),
                    ByType(11106, "Словарик", "Открой 2 слова в энциклопедии", TypeAchievements.WordArticleSO, 2, Reward(Currency.PlayerExperience, 5)),
                    Achievement<AchievementByIdPrototype>(11107, "Монетки", "Получи 30 монет", 30, Reward(Currency.PlayerExperience, 5))
                        .Set("_prototypeID", Coins.Id),
                    Achievement<AchievementByListIdPrototype>(11108, "Хозяйственный", "Собери грибы, прогони жуков и найди спрятанные вещи", 0, Reward(Currency.Coins, 15))
                        .Set("_listPrototype", tasks.Where(t => t.AssetName is "CollectMushrooms" or "Pests" or "FindThings").Cast<GameAssetPrototype>().ToList()),
                })
                .Set("_dailyTasksPrototypes", new AchievementPrototype[]
                {
                    ByType(11201, "Задание дня", "Выполни задание", TypeAchievements.TaskPrototype, 1, Reward(Currency.Coins, 5)),
                    ByType(11202, "Мебель дня", "Купи предмет мебели", TypeAchievements.FurniturePrototype, 1, Reward(Currency.KnowledgeMagic, 3)),
                    Achievement<AchievementByIdWithAccessPrototype>(11203, "Игра дня", "Сыграй на ярмарке", 1, Reward(Currency.Coins, 5), Reward(Currency.PlayerExperience, 2))
                        .Set("_prototypeID", MiniGameTask.Id).Set("_prototypeForAccess", (GameAssetPrototype) Epoch),
                });
        }

        private static AchievementByTypePrototype ByType(int id, string title, string description, TypeAchievements type, int target, params CurrencyReward[] rewards) =>
            Achievement<AchievementByTypePrototype>(id, title, description, target, rewards).Set("_typePrototype", type);

        private static T Achievement<T>(int id, string title, string description, int target, params CurrencyReward[] rewards) where T : AchievementPrototype
        {
            var achievement = Proto<T>(id, title, title);
            achievement.Description = description;
            var reward = ScriptableObject.CreateInstance<RewardPrototype>().Set("_allRewards", rewards.ToList())
                .Set("_itemRewards", new List<RewardPrototype.ItemRewardData>());
            return achievement.Set("maxcount", target).Set("_priority", id).Set("_rewardPrototype", reward);
        }

        private static CurrencyReward Reward(Currency currency, int amount) => new CurrencyReward { _type = currency, _current = amount };

        /// <summary>A row of the list: icon, texts, progress, the reward amounts and the widgets of each state.</summary>
        private static T Panel<T>() where T : BaseAchievementPanel
        {
            var panel = Engine.NewPrefab(typeof(T).Name).AddComponent<T>();
            var title = Build.Child<TextMeshProUGUI>(panel, "Title");
            title.rectTransform.sizeDelta = new Vector2(1000, 50);
            panel.Set("_image", Build.Child<Image>(panel, "Icon")).Set("_headText", title)
                .Set("_descriptionText", Build.Child<TextMeshProUGUI>(panel, "Description"))
                .Set("_progressText", Build.Child<TextMeshProUGUI>(panel, "Progress"));
            foreach (var (currency, text) in new[] { ("Coins", "_coinsText"), ("Magic", "_magicText"), ("Experience", "_experienceText") })
            {
                var shown = Build.Child<Image>(panel, currency);
                panel.Set("_reward" + currency, shown.gameObject).Set(text, Build.Child<TextMeshProUGUI>(shown, "Amount"));
            }
            return panel.Set("_buttonInStateCompleted", Build.Child<Button>(panel, "GetReward"))
                .Set("_objInStateReady", Build.Child<Transform>(panel, "InProgress").gameObject)
                .Set("_objInStateRewarded", Build.Child<Transform>(panel, "Rewarded").gameObject)
                .Set("_frameIconInStateCompleted", Build.Child<Transform>(panel, "Frame").gameObject)
                .Set("_windowPrototype", AchievementRewardedWindow);
        }
    }

    public static partial class Scenes
    {
        /// <summary>
        /// The achievements and the daily tasks managers, their save ids as the editor hook sets them.
        /// </summary>
        static partial void BuildAchievementManagers()
        {
            Build.Root<AchievementManager>("AchievementManager")
                .Set("_id", Animator.StringToHash(nameof(AchievementManager))).Set("_references", Content.Achievements);
            Build.Root<DailyTasksManager>("DailyTasksManager")
                .Set("_id", Animator.StringToHash(nameof(DailyTasksManager))).Set("_references", Content.Achievements);
        }

        static partial void BuildAchievementMainScene(Canvas hud) =>
            HudButton(hud, "Achievements", new CallOpenWindowCommandMessage(Content.AchievementWindow));
    }
}
