/*
 * Popup that shows the currency amounts of a just-claimed reward, with one row each for coins,
 * magic and experience. BaseAchievementPanel fills it once the window reports opening, and its
 * button closes it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Currencies;
using WELVIZA.Windows;
using TMPro;

namespace WELVIZA.Achievements.Windows
{
    public class AchievementRewardedWindow : BlockWindow
    {
        [SerializeField]
        private Button _button;

        [SerializeField]
        private TMP_Text _textExperience;
        [SerializeField]
        private TMP_Text _textCoins;
        [SerializeField]
        private TMP_Text _textMagic;

        [SerializeField]
        private GameObject _objExperience;
        [SerializeField]
        private GameObject _objCoins;
        [SerializeField]
        private GameObject _objMagic;

        public void Initialize(IEnumerable<CurrencyReward> rewards)
        {
            _button.onClick.AddListener(Close);
            // All rows start hidden so that only currencies present in the rewards show; other
            // currency kinds have no row and are ignored.
            _objCoins.SetActive(false);
            _objMagic.SetActive(false);
            _objExperience.SetActive(false);
            foreach (var reward in rewards)
            {
                // If a currency appears in more than one reward, the last amount written is the
                // one displayed.
                SetRewardValue(reward);
            }
        }
        private void SetRewardValue(CurrencyReward reward)
        {
            switch (reward._type)
            {
                case Currency.Coins:
                    _objCoins.SetActive(true);
                    _textCoins.text = reward._current.ToString();
                    break;
                case Currency.KnowledgeMagic:
                    _objMagic.SetActive(true);
                    _textMagic.text = reward._current.ToString();
                    break;
                case Currency.PlayerExperience:
                    _objExperience.SetActive(true);
                    _textExperience.text = reward._current.ToString();
                    break;
            }
        }
    }
}
