/*
 * Daily tasks tab: it builds one panel per task from DailyTasksManager, sorted with CalcPriority,
 * and shows a countdown to the next reset. It rebuilds when Initialize sees a reset time different
 * from the one it built for, or when DailyTasksUpdateMessage arrives while it is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.Messages;
using TMPro;

namespace WELVIZA.Achievements.Windows
{
    public class DailyTasksScrolling : MonoBehaviour
    {
        [SerializeField]
        private Transform _container;

        [SerializeField]
        private DailyTasksPanel _prefabPanel;

        [SerializeField]
        protected TMP_Text _textTimer;

        /// <summary>
        /// Countdown format; its two slots receive hours and minutes, or minutes and seconds when
        /// under an hour.
        /// </summary>
        [SerializeField]
        private string _templateTime = "{0:00}:{1:00}";

        private IEnumerable<AchievementPrototype> _listDailyTasks = null;
        
        /// <summary>
        /// Reset time the current panels were built for; Initialize compares it with the manager's,
        /// and Update counts down to it.
        /// </summary>
        private DateTime _timeUpdate;
        private IDisposable _disposable;

        /// <summary>
        /// Subscribed only while enabled, so a reset while hidden does not rebuild here; the next
        /// Initialize call sees the new reset time and rebuilds.
        /// </summary>
        private void OnEnable()
        {
            _disposable = MessageUtility.Subscribe<DailyTasksUpdateMessage>(OnMessage);
        }

        private void OnDisable()
        {
            _disposable?.Dispose();
            _disposable = null;
        }

        private void OnMessage(DailyTasksUpdateMessage message)
        {
            UpdateDailyTasks();
        }

        private void Update()
        {
            var time = _timeUpdate - DateTime.Now;
            // TimeSpan.Hours is the hour component and ignores days. Example: 2 h 5 min 30 s left
            // shows 02:05, and 4 min 9 s left shows 04:09.
            if (time.Hours > 0)
            {
                _textTimer.text = string.Format(_templateTime, time.Hours, time.Minutes);
            }
            else
            {
                _textTimer.text = string.Format(_templateTime, time.Minutes, time.Seconds);
            }
        }

        public void Initialize()
        {
            // Already built for the current reset time; UpdateDailyTasks clears the list to force
            // a rebuild.
            if (_listDailyTasks != null && _timeUpdate == DailyTasksManager.Instance.GetUpdateTime)
            {
                return;
            }
            _listDailyTasks = DailyTasksManager.Instance.GetListAchievements();
            var saveDataDailyTasks = DailyTasksManager.Instance.GetSaveData();
            var newListDailyTasks = _listDailyTasks.OrderBy(prototype => prototype.CalcPriority(
                (saveDataDailyTasks.TryGetValue(prototype.Id, out var value)) ? value.Status : StatusAchievement.Ready
            ));

            // Destroy takes effect at the end of the frame, so the old panels are removed only
            // after the new ones are added this frame.
            foreach (var child in _container)
                Destroy(((Transform)child).gameObject);
            
            foreach (var achievementPrototype in newListDailyTasks)
            {
                saveDataDailyTasks.TryGetValue(achievementPrototype.Id, out var achievData);
                CreatePanelFromModel(achievementPrototype, achievData);
            }

            // Stored last, so the guard compares against the time these panels were built for.
            _timeUpdate = DailyTasksManager.Instance.GetUpdateTime;
        }

        private void CreatePanelFromModel(AchievementPrototype achievementPrototype, AchievementData achievData)
        {
            var panel = Instantiate(_prefabPanel.gameObject, _container).GetComponent<DailyTasksPanel>();

            var status = StatusAchievement.Ready;
            var count = 0;

            if (achievData != null)
            {
                status = achievData.Status;
                count = achievData.Count;
            }

            panel.Initialize(achievementPrototype, count, status);
        }
        private void UpdateDailyTasks()
        {
            // Clearing the list defeats the early return even when the stored reset time equals
            // the manager's.
            _listDailyTasks = null;
            Initialize();
        }
    }
}
