/*
 * One row of an achievement or daily-task list. Initialize fills the icon, texts, clamped
 * progress, state widgets and reward amounts from a prototype, wires the claim button and starts a
 * scrolling title animation. Claiming grants the reward, switches the row to its rewarded look and
 * asks for the reward window. When an AchievementRewardedWindow reports opening, the row fills it
 * with the same currency rewards. Subclasses extend the claim step to update status in their own
 * manager.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Currencies;
using WELVIZA.Messages;
using WELVIZA.QuestSystem;
using WELVIZA.Windows;
using TMPro;

namespace WELVIZA.Achievements.Windows
{
    public class BaseAchievementPanel : MonoBehaviour
    {
        [SerializeField]
        private Image _image;
        [SerializeField]
        private TMP_Text _headText;
        [SerializeField]
        private TMP_Text _descriptionText;
        [SerializeField]
        private TMP_Text _progressText;

        [SerializeField]
        private GameObject _rewardCoins;
        [SerializeField]
        private TMP_Text _coinsText;
        [SerializeField]
        private GameObject _rewardMagic;
        [SerializeField]
        private TMP_Text _magicText;
        [SerializeField]
        private GameObject _rewardExperience;
        [SerializeField]
        private TMP_Text _experienceText;

        [SerializeField]
        private Button _buttonInStateCompleted;
        [SerializeField]
        private GameObject _objInStateReady;
        [SerializeField]
        private GameObject _objInStateRewarded;
        [SerializeField]
        private GameObject _frameIconInStateCompleted;

        [SerializeField]
        private WindowPrototype _windowPrototype;

        /// <summary>
        /// Holds the window-opened subscription from a claim until the matching window arrives.
        /// </summary>
        private System.IDisposable _disposable;
        /// <summary>
        /// Set in Initialize; reward lookups and claiming read it, so Initialize must run first.
        /// </summary>
        private AchievementPrototype _achievementPrototype;

        public void Initialize(AchievementPrototype achievementPrototype, int progress, StatusAchievement status)
        {
            _achievementPrototype = achievementPrototype;

            _image.sprite = achievementPrototype.Sprite;
            _headText.text = achievementPrototype.Title;
            _descriptionText.text = achievementPrototype.Description;
            // Example: MaxCount 3 with progress 5 shows 3/3, and MaxCount 0 is shown as 1, giving
            // 0/1, so the denominator is never zero.
            var maxCount = achievementPrototype.MaxCount == 0 ? 1 : achievementPrototype.MaxCount;
            var count = progress > maxCount ? maxCount : progress;
            _progressText.text = count + "/" + maxCount;
            SetStatePanel(achievementPrototype, status);
            // The lambda passes the prototype given here, which is the same object stored in the
            // field that the base claim step reads.
            _buttonInStateCompleted.onClick.AddListener(() =>
            {
                OnClickGetReward(achievementPrototype);
            });
            
            InitRewards(achievementPrototype);
            AnimateTextName(5f);
        }

        private void SetStatePanel(AchievementPrototype achievementPrototype, StatusAchievement status)
        {
            // Every state widget is hidden first so only the current status shows; a status
            // outside these three leaves all of them hidden.
            _buttonInStateCompleted.gameObject.SetActive(false);
            _objInStateReady.SetActive(false);
            _objInStateRewarded.SetActive(false);
            _frameIconInStateCompleted.SetActive(false);

            switch (status)
            {
                case StatusAchievement.Ready:
                    _objInStateReady.SetActive(true);
                    break;
                case StatusAchievement.Completed:
                    _buttonInStateCompleted.gameObject.SetActive(true);
                    break;
                case StatusAchievement.Rewarded:
                    _objInStateRewarded.SetActive(true);
                    _frameIconInStateCompleted.SetActive(true);
                    break;
            }
        }

        private void AnimateTextName(float offset) {
            // The scroll distance is the title's preferred width plus the offset, so longer titles
            // travel further; each Initialize adds another component.
            gameObject.AddComponent<TextScrollingAnimation>().StartAnimation(
                _headText.gameObject, 
                offset + _headText.preferredWidth
            );
        }

        private void InitRewards(AchievementPrototype achievementPrototype)
        {
            _rewardCoins.SetActive(false);
            _rewardMagic.SetActive(false);
            _rewardExperience.SetActive(false);
            // Only CurrencyReward items are shown; other reward kinds from the prototype have no
            // widget here.
            foreach (var currencyReward in GetCurrencyRewards())
            {
                SetRewardValue(currencyReward);
            }
        }

        private void SetRewardValue(CurrencyReward reward)
        {
            switch (reward._type)
            {
                case Currency.Coins:
                    _rewardCoins.SetActive(true);
                    _coinsText.text = reward._current.ToString();
                    break;
                case Currency.KnowledgeMagic:
                    _rewardMagic.SetActive(true);
                    _magicText.text = reward._current.ToString();
                    break;
                case Currency.PlayerExperience:
                    _rewardExperience.SetActive(true);
                    _experienceText.text = reward._current.ToString();
                    break;
            }
        }

        private IEnumerable<CurrencyReward> GetCurrencyRewards()
        {
            return _achievementPrototype.GetReward().OfType<CurrencyReward>();
        }

        protected virtual void OnClickGetReward(AchievementPrototype achievementPrototype)
        {
            ((IRewardGranter)_achievementPrototype).GrantReward();

            _buttonInStateCompleted.gameObject.SetActive(false);
            _objInStateRewarded.SetActive(true);
            _frameIconInStateCompleted.SetActive(true);

            // Subscribing before the open command is published means a window that opens while
            // that message is handled is still caught.
            _disposable = MessageUtility.Subscribe<WindowOpenedMessage>(OnMessage);
            new CallOpenWindowCommandMessage(_windowPrototype).Publish();
        }

        private void OnMessage(WindowOpenedMessage message)
        {
            // Other windows that open in the meantime are ignored, and the subscription stays.
            if (!(message.Window is AchievementRewardedWindow window))
                return;

            // Unsubscribes on the first matching window, so later openings of that window are not
            // filled by this row.
            _disposable?.Dispose();
            _disposable = null;

            window.Initialize(GetCurrencyRewards());
        }
    }
}
