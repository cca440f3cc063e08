/*
 * Window with two tabs, achievements and daily tasks, switched by toggles. Only one scrolling view
 * is active at a time, and the title text follows the tab. It opens on the daily tasks tab.
 */
using WELVIZA.Windows;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace WELVIZA.Achievements.Windows
{
    public class AchievementWindow : BaseWindow
    {
        [SerializeField]
        private Button _btnClose;
        [SerializeField]
        private Toggle _toggleAchievement;
        [SerializeField]
        private Toggle _toggleDailyTasks;
        [SerializeField]
        private AchievementsScrolling _achievementsScrolling;
        [SerializeField]
        private DailyTasksScrolling _dailyTasksScrolling;
        [SerializeField]
        private TMP_Text _textTitle;
        [SerializeField]
        private TMP_Text _textTimer;

        private const string HEAD_TEXT_ACHIEVEMENTS = "Достижения";
        private const string HEAD_TEXT_DAILYTASKS = "Задания";

        public override void Initialize()
        {
            base.Initialize();
            _btnClose.onClick.AddListener(Close);
            _toggleAchievement.onValueChanged.AddListener(OpenAchievements);
            _toggleDailyTasks.onValueChanged.AddListener(OpenDailyTasks);
            // Called directly because adding listeners raises no toggle event, and the toggles'
            // own states are not changed here.
            OpenDailyTasks(true);
        }

        private void OpenScrolling(bool isAchievementsScrolling) {
            _achievementsScrolling.gameObject.SetActive(isAchievementsScrolling);
            _dailyTasksScrolling.gameObject.SetActive(!isAchievementsScrolling);
            // The countdown's parent object is shown only on the daily tab.
            _textTimer.transform.parent.gameObject.SetActive(!isAchievementsScrolling);

            if (isAchievementsScrolling)
            {
                _achievementsScrolling.Initialize();
                _textTitle.text = HEAD_TEXT_ACHIEVEMENTS;
            }
            else
            {
                _dailyTasksScrolling.Initialize();
                _textTitle.text = HEAD_TEXT_DAILYTASKS;
            }
        }

        private void OpenAchievements(bool isOn)
        {
            // Only the true event switches the view, so when one toggle turns off and the other
            // on, just the one turned on acts.
            if (isOn)
                OpenScrolling(true);
        }

        private void OpenDailyTasks(bool isOn)
        {
            if (isOn)
                OpenScrolling(false);
        }
    }
}
