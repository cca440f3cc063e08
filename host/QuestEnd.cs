// The quest line's end: a quest "Костюм" in the second content quest line (Content.SecondQuestLine, before its fair)
// that goes to the location Clearing (a LocationSceneSO, id 900, with two hidden quests), where a guided task points at the chest's buttons in
// turn (the costume in the chest opens the knight's clothes of the wardrobe, Content.Wardrobe, and puts them in its
// stash) and ends with a nested task, then the player is dressed in them behind a curtain and goes back to the
// village; the final window (FinalWindowByQuestLine), opened by the line's last task (its own
// quest "Итоги", after the walk home), sums the line's rewards and the hidden quests found and grants the line's main reward (50 coins)
// when closed. Ids 9000-9099 and 90000-90999 are taken here.
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.QuestSystem.MultitaskTasks;
using WELVIZA.Windows;

namespace Host
{
    public static partial class Content
    {
        public static LocationSceneSO Clearing { get; private set; }

        /// <summary>The hidden quests of the Clearing: "Клад" (7 coins, 3 knowledge) and "Гнездо" (4 coins, 1 knowledge).</summary>
        public static List<HiddenQuestPrototype> HiddenQuests { get; } = new List<HiddenQuestPrototype>();

        public static MultitaskTaskPrototype GuidedTask { get; private set; }
        public static WindowPrototype FinalWindow { get; private set; }

        /// <summary>The knight's clothes for both genders, which the costume in the chest opens.</summary>
        public static CustomizationMiniGameAssetSO KnightCostume { get; private set; }

        static partial void RegisterQuestEnd()
        {
            Clearing = Scene<LocationSceneSO>(900, "Clearing");
            Scenes.Add(Clearing);
            HiddenQuests.Clear();
            HiddenQuests.Add(Proto<HiddenQuestPrototype>(9010, "Treasure", "Клад")
                .Set("allTasks", new List<TaskPrototype> { Task<AwaitTaskPrototype>(90101, "Dig", "Выкопать клад", Reward(7, 3)) }));
            HiddenQuests.Add(Proto<HiddenQuestPrototype>(9020, "Nest", "Гнездо")
                .Set("allTasks", new List<TaskPrototype> { Task<AwaitTaskPrototype>(90201, "Feed", "Покормить птенцов", Reward(4, 1)) }));
            Clearing.ListOfHiddenQuestPrototypes.AddRange(HiddenQuests);

            var arrow = Engine.NewPrefab("TutorialArrow");
            arrow.AddComponent<SpriteRenderer>();
            var screen = Task<AwaitButtonClickTaskPrototype>(90013, "LookBehindScreen", "Заглянуть за ширму", null)
                .Set("_targetGameObjectName", "DressingScreen");
            // The steps run from the last to the first: the chest, the costume in it, then the nested task.
            GuidedTask = Task<MultitaskTaskPrototype>(90012, "GuidedChest", "Достать костюм из сундука", Reward(3, 1))
                .Set("tutorialArrow", arrow).Set("_stepDates", new List<MultitaskStepData>
                {
                    new MultitaskStepData { SubTask = screen },
                    new MultitaskStepData { ButtonName = "Costume", TutorialArrowPositionOffset = new Vector3(0, 1, 0) },
                    new MultitaskStepData { ButtonName = "OpenChest", TutorialArrowPositionOffset = new Vector3(0, 1, 0) },
                });
            KnightCostume = Proto<CustomizationMiniGameAssetSO>(9030, "KnightCostume", "Костюм рыцаря");
            KnightCostume.customizationBoyAssetSo = WardrobeAsset("boy/cloth_knight");
            KnightCostume.customizationGirlAssetSo = WardrobeAsset("girl/cloth_knight");
            // A walk that follows a walk at once is activated again when the first location loads (and loaded twice):
            // the quest starts and ends with a short wait in the village.
            AddQuest(Quest(9001, "Costume", "Костюм", null,
                Task<AwaitTaskPrototype>(90010, "GetReady", "Собраться в путь", null).Set("_awaitTime", 1f),
                Task<TaskNewLocationPrototype>(90011, "GoToClearing", "Пойти на опушку", null).Set("_location", Clearing),
                GuidedTask,
                Task<DressingVisualizationTaskPrototype>(90014, "Dress", "Переодеться", Reward(2, 0)).Set("_dressingVisualizationPrefab", Dressing()),
                Task<TaskNewLocationPrototype>(90015, "BackToVillage", "Вернуться в деревню", null).Set("_location", Village),
                Task<AwaitTaskPrototype>(90016, "Rest", "Отдохнуть в деревне", null).Set("_awaitTime", 1f)));

            FinalWindow = ScriptableObject.CreateInstance<WindowPrototype>().Set("_prefab", (BaseWindow) FinalWindowPrefab());
            SecondQuestLine.MainReward.GameAssetPrototype = Coins;
            SecondQuestLine.MainReward.Count = 50;
            SecondQuestLine.MainReward.Icon = Coins.Sprite;
            SecondQuestLine.Set("rewardsList", new List<RewardIcon>
            {
                new RewardIcon { Icon = RewardFurniture.Sprite, ShowUnlockInStoreIcon = true },
                new RewardIcon { Icon = Coins.Sprite },
            });
        }

        /// <summary>
        /// The line's last quest, "Итоги", with the final window's task: added once every area's Register hook has put
        /// its quests before the line's last quest (from the scenes' hook, which runs after them), so it stays the last.
        /// </summary>
        public static void AddResultsQuest()
        {
            SecondQuestLine.GetCollection().Last().GetCollection().Add(Quest(9002, "Results", "Итоги", null,
                Task<ShowFinalWindowTaskPrototype>(90019, "ShowResults", "Итоги", null).Set("_finalWindow", FinalWindow)));
            CountTasks(SecondQuestLine);
        }

        /// <summary>The dressing scene: a curtain (its animation "action", 4 s) over the player, who is dressed in the stashed clothes.</summary>
        private static DressingVisualization Dressing()
        {
            var dressing = Engine.NewPrefab("Dressing").AddComponent<DressingVisualization>();
            var curtain = Build.Child<SkeletonAnimation>(dressing, "Curtain");
            curtain.skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            curtain.skeletonDataAsset.GetSkeletonData(true).Animations.Add(new Spine.Animation("action", 4));
            curtain.AnimationName = "action";
            return dressing.Set("_curtainSkeletonAnimation", curtain).Set("_customizationSo", Wardrobe);
        }

        /// <summary>
        /// The final window: the line's reward icon, the coins, knowledge and hidden quests counted, a slot per reward
        /// and a close button; its animator plays "open" (1 s, whose end lets the rewards be clicked) and "close" (1 s).
        /// </summary>
        private static FinalWindowByQuestLine FinalWindowPrefab()
        {
            var window = Engine.NewPrefab("FinalWindow").AddComponent<FinalWindowByQuestLine>();
            var animator = window.gameObject.AddComponent<Animator>();
            animator.runtimeAnimatorController = new RuntimeAnimatorController
            {
                animationClips = new[]
                {
                    new AnimationClip { name = "open", length = 1, events = new[] { new AnimationEvent { time = 1, functionName = "SendEndAnimationMessage" } } },
                    new AnimationClip { name = "close", length = 1 },
                },
            };
            window.gameObject.AddComponent<FinalWindowByQuestLineEvent>();
            var rewards = Build.Child<CanvasGroup>(window, "Rewards");
            var reward = Build.Child<FinalWindowByQuestLineUnlockReward>(rewards, "Reward");
            reward.Set("_image", Build.Child<Image>(reward, "Icon")).Set("_unlockIcon", Build.Child<Transform>(reward, "Unlock").gameObject);
            return window.Set("_buttonClose", Build.Child<Button>(window, "Close"))
                .Set("_textOfSummaryCoins", Build.Child<TextMeshProUGUI>(Build.Child<Transform>(window, "Coins"), "countCoin"))
                .Set("_textOfSummaryMagic", Build.Child<TextMeshProUGUI>(Build.Child<Transform>(window, "Magic"), "countMagic"))
                .Set("_progressText", Build.Child<TextMeshProUGUI>(Build.Child<Transform>(window, "HiddenTasks"), "countCountHiddenTask"))
                .Set("_animator", animator).Set("_rewardImage", Build.Child<Image>(window, "IconChapter"))
                .Set("_unlockRewardRewardPrefab", reward).Set("_rewardCanvasGroup", rewards);
        }
    }

    public static partial class Scenes
    {
        static partial void AddQuestEndScenes()
        {
            _builders[Content.Clearing.AssetName] = () => BuildLocation(Content.Clearing, BuildClearing);
            Content.AddResultsQuest();
        }

        /// <summary>The Clearing: a chest (a button that opens it, the costume and a close button inside) and a dressing screen.</summary>
        private static void BuildClearing()
        {
            var chest = Build.Root<Canvas>("Chest");
            var inside = Build.Child<Transform>(chest, "ChestInside", false).gameObject;
            Build.Child<Button>(chest, "OpenChest").onClick.AddListener(() => inside.SetActive(true));
            Build.Child<Button>(inside.transform, "CloseChest").onClick.AddListener(() => inside.SetActive(false));
            Build.Child<Button>(inside.transform, "Costume").onClick.AddListener(() => Content.KnightCostume.OpenAssets(false));
            var screen = Build.Root<SpriteRenderer>("DressingScreen");
            screen.transform.position = new Vector3(4, -1, -1);
            screen.gameObject.AddComponent<Button>();
        }
    }
}
