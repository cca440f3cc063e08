using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SolroLix.Extensions;

namespace WELVIZA.Windows.Gifts
{
    /// <summary>
    /// One owned collection item in the gift window: its picture and amount; a click selects it.
    /// </summary>
    public class ItemDisplay : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private TMP_Text _amount;
        [SerializeField] private Button _button;

        public void Initialize(CollectionItemPrototype item, Action<CollectionItemPrototype> onSelect, int amount)
        {
            _icon.sprite = item.Sprite;
            _amount.text = amount.ToString();
            _button.AddOnButtonClickSafe(() => onSelect?.Invoke(item));
        }
    }
}
