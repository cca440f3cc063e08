/*
 * Shows the player's progress toward an epoch together with a class room's name and enemy, and
 * starts the epoch when its button is pressed. Initialize must run before the button is used: it
 * stores the start action, sets up both progress bars and fills the texts from the room data and
 * the epoch prototype.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.MasterGame;
using WELVIZA.QuestSystem;
using WELVIZA.Windows;

namespace WELVIZA.Epochs
{
    public class EpochProgressWindow : BaseWindow
    {
        /// <summary>
        /// Each format fills {0}, this one with the epoch title and the next with the room's enemy
        /// name. A value set in the inspector replaces these defaults.
        /// </summary>
        [SerializeField] private string _personalTaskFormat = "Пройти эпоху \"{0}\"";
        [SerializeField] private string _roomEnemyFormat = "Чтобы прогнать \"{0}\" классу нужно:";

        [SerializeField] private UiElements.ProgressBar _personalProgress;
        [SerializeField] private UiElements.ProgressBar _groupProgress;
        [SerializeField] private Button _button;

        [SerializeField] private TMP_Text _roomNameText;
        [SerializeField] private TMP_Text _personalTaskText;
        [SerializeField] private TMP_Text _roomEnemyText;

        private Action _startEpochAction;

        private void ProgressCycle(UiElements.ProgressBar progressBar)
        {
            int cycleBar = 25;
            float currentValue = progressBar.Value + cycleBar;

            while (currentValue > progressBar.EndValue + cycleBar)
            {
                currentValue -= progressBar.EndValue + cycleBar;
            }

            progressBar.SetValue(currentValue);
        }

        public void Initialize(SchoolRoomData roomData, EpochPrototype config, Action startEpochAction)
        {
            _startEpochAction = startEpochAction;

            var questData = config.GetProgress();

            // The personal bar spans 0 to the epoch's progress maximum and shows its current
            // count.
            _personalProgress.Init(0, questData.Max);
            _personalProgress.SetValue(questData.Current);
            _groupProgress.Init(0f, 200f);

            _button.onClick.AddListener(OnSelected);

            _roomNameText.richText = true;
            _roomNameText.text = roomData.RoomName;

            _personalTaskText.richText = true;
            _personalTaskText.text = string.Format(_personalTaskFormat, config.Title);

            _roomEnemyText.richText = true;
            _roomEnemyText.text = string.Format(_roomEnemyFormat, roomData.EnemyName);
        }

        private void OnSelected()
        {
            // The window closes first, then the stored start action runs.
            Close();
            _startEpochAction?.Invoke();
        }
    }
}
