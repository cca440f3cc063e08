/*
 * Fills one card with an epoch title and a quest line's title, description and icon. A locked
 * quest line disables the main button and shows the inactive overlay. The clicks are passed to the
 * callbacks the caller supplies.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Architecture;
using WELVIZA.Architecture.Addressables;
using WELVIZA.QuestSystem;

namespace WELVIZA.Epochs
{
    public class EpochWidget : BaseMonoBehaviour
    {
        [SerializeField] private TMP_Text _questLineTitleText;
        [SerializeField] private TMP_Text _descriptionText;
        [SerializeField] private TMP_Text _epochTitleText;
        [SerializeField] private Image _iconImage;
        [SerializeField] private Button _button;
        [SerializeField] private GameObject _inactiveButton;
        [SerializeField] private Button _closeButton;

        public void Initialize(EpochPrototype epochPrototype, QuestLineAssetReference prototype, Action<QuestLineAssetReference> buttonClick, Action<EpochWidget> closeClick)
        {
            _questLineTitleText.text = prototype.Title;
            _epochTitleText.text = epochPrototype.Title;
            _descriptionText.text = prototype.Description;
            _iconImage.sprite = prototype.Sprite;
            // The button state and the overlay both come from IsLocked, so they always stay
            // opposite.
            _button.interactable = !prototype.IsLocked;
            _inactiveButton.SetActive(prototype.IsLocked);

            // The lambdas capture the quest line reference and this widget, so the callbacks learn
            // which card was clicked.
            _button.onClick.AddListener(()=> buttonClick?.Invoke(prototype));
            _closeButton.onClick.AddListener(()=> closeClick?.Invoke(this));
        }
    }
}
