/*
 * Lets the player pick an owned collection item and an amount, then gifts it to a chosen
 * classmate. Start builds the filter entries, with a hobby-collection entry first and then every
 * epoch ordered by Priority. It then fills a scroll list with one ItemDisplay per owned item of
 * the selected entry's Age. Picking an item sets the amount to 1 and caps it at the owned
 * quantity, and the epoch buttons cycle the filter with wraparound. SendPresent deducts the amount
 * locally, sends the gift for the target set through SetTargetPlayer, and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Encyclopedia;
using WELVIZA.Epochs;
using WELVIZA.Messages;
using WELVIZA.Networking.Helpers;
using WELVIZA.Windows.StudentSeating;
using SolroLix.Extensions;
using SolroLix.Helpers;
using Age = WELVIZA.Encyclopedia.Age;

namespace WELVIZA.Windows.Gifts
{
    public class SelectGiftWindow : BlockWindow
    {
        /// <summary>
        /// Lower bound for the amount; ClampAmount applies it before the upper bound, so the upper
        /// bound wins when they conflict.
        /// </summary>
        private const int MIN_VALUE_AMOUNT = 1;

        [SerializeField] private TMP_Text _amountText;
        [SerializeField] private Image _itemIcon;

        [SerializeField] private Button _amountIncreaseButton;
        [SerializeField] private Button _amountDecreaseButton;
        [SerializeField] private Button _presentButton;
        [SerializeField] private CharacterDisplay _myAvatar;
        [SerializeField] private CharacterDisplay _targetPlayerAvatar;

        [SerializeField] private TMP_Text _epochText;
        [SerializeField] private Button _epochNextButton;
        [SerializeField] private Button _epochPreviewButton;
        [SerializeField] private ItemDisplay _itemPrefab;
        [SerializeField] private GameObject _noAvailableItems;
        [SerializeField] private ScrollRect _scrollRect;

        /// <summary>
        /// Label format filled with the current amount and then the maximum, e.g. amount 2 of 5
        /// owned shows "2/5".
        /// </summary>
        [SerializeField] private string _template = "{0}/{1}";

        private readonly PresentRequestHelper _presentsHelper = new PresentRequestHelper();
        private readonly List<ItemDisplay> _items = new List<ItemDisplay>();
        private int _amount;
        private ClassMate _targetPlayer;
        private CollectionItemPrototype _item;
        private Sprite _defaultSprite;
        /// <summary>
        /// Owned quantity of the selected item, used as the upper bound for _amount; it stays 0
        /// until an item is picked.
        /// </summary>
        private int _maxValueAmount;

        /// <summary>
        /// Index into _epochs; WrapEpochIndex keeps it in range, and 0 selects the hobby entry.
        /// </summary>
        private int _selectedEpoch;

        /// <summary>
        /// One filter entry: Title is shown in _epochText and Age selects which collections
        /// CreateItems lists.
        /// </summary>
        private struct EpochData
        {
            public int Id;
            public string Title;
            public Age Age;
        }



        private List<EpochData> _epochs;

        private void Start()
        {
            // The template stays hidden; visible rows are clones made in CreateItems under the
            // same parent.
            _itemPrefab.gameObject.SetActive(false);
            _amountIncreaseButton.AddOnButtonClickSafe(IncreaseAmount);
            _amountDecreaseButton.AddOnButtonClickSafe(DecreaseAmount);
            _presentButton.AddOnButtonClickSafe(SendPresent);

            // With no item selected the present button starts disabled, so SendPresent cannot run
            // before OnSelectItem.
            _presentButton.interactable = !_item.IsNullOrDefault();
            UpdateAmount();
            // Kept so OnSelectItem can restore the original icon when it receives no item.
            _defaultSprite = _itemIcon.sprite;

            // The hobby entry is added first, so the default index 0 opens on hobby collections.
            _epochs = new List<EpochData>()
            {
                new EpochData
                {
                    Title = "Хобби",
                    Id = SingletonMonoBehaviour<CollectionManager>.Instance.GetHobbyCollectionsID(),
                    Age = Age.Master
                }
            };

            // Epochs follow in ascending Priority, so NextEpoch walks them in that order after the
            // hobby entry.
            _epochs.AddRange(IEpochManager.Instance.GetAllControllers().Select(c => c.GetPrototype()).OrderBy(e => e.Priority).Select(e => new EpochData
            {
                Title = e.Title,
                Id = e.Id,
                Age = e.Age
            }));

            _epochNextButton.AddOnButtonClickSafe(NextEpoch);
            _epochPreviewButton.AddOnButtonClickSafe(PreviousEpoch);
            // Shows the first entry's title and builds its item list.
            UpdateEpochFilter();
        }

        /// <summary>
        /// Rebuilds the rows for the selected entry: every item in every collection of its Age gets
        /// a row only if the player holds more than zero.
        /// </summary>
        private void CreateItems()
        {
            ClearItems();

            foreach (var collectionPrototype in SingletonMonoBehaviour<CollectionManager>.Instance.GetCollectionsByAge(GetSelectedEpoch().Age))
            {
                foreach (var collectionItemPrototype in collectionPrototype.Items)
                {
                    // The same quantity decides whether the row exists and is shown on the row.
                    int amount = DataProvider.Instance.ReturnQuantity(collectionItemPrototype.Id);
                    if (amount <= 0)
                        continue;

                    // Each row is cloned from the template under the template's parent and
                    // activated, since the template itself is inactive.
                    var item = Instantiate(_itemPrefab.gameObject, _itemPrefab.transform.parent).AddComponentOnce<ItemDisplay>();
                    item.gameObject.SetActive(true);
                    item.Initialize(collectionItemPrototype, OnSelectItem, amount);
                    _items.Add(item);
                }
            }

            // The empty-state placeholder shows only when no owned item matched the selected Age.
            _noAvailableItems.SetActive(_items.Count == 0);

            // Forces a layout rebuild first so that setting the position to 1 scrolls to the top
            // of the new content, not the old one.
            Canvas.ForceUpdateCanvases();
            _scrollRect.verticalNormalizedPosition = 1;
        }

        private EpochData GetSelectedEpoch()
        {
            return _epochs[_selectedEpoch];
        }

        /// <summary>
        /// Empties the list at once; Destroy only removes the objects at frame end, so the list
        /// must not be relied on to reflect them.
        /// </summary>
        private void ClearItems()
        {
            while (_items.Count > 0)
            {
                var item = _items[0];
                _items.Remove(item);
                Destroy(item.gameObject);
            }
        }

        private void UpdateEpochFilter()
        {
            _epochText.text = GetSelectedEpoch().Title;

            CreateItems();
        }

        public void SetTargetPlayer(ClassMate classMate)
        {
            _targetPlayer = classMate;
            _targetPlayerAvatar.SetPlayer(_targetPlayer);
        }

        public void SetSelfPlayer(ClassMate classMate)
        {
            _myAvatar.SetPlayer(classMate);
        }

        /// <summary>
        /// The local inventory is reduced before the request is sent, then the window closes.
        /// </summary>
        private void SendPresent()
        {
            DataProvider.Instance.SubtractCollectableItem(_item.Id, _amount);
            _presentsHelper.SendGift(_targetPlayer.player_id, _item.Id, _amount, null, null, null);
            Close();
        }

        private void PreviousEpoch()
        {
            _selectedEpoch = WrapEpochIndex(_selectedEpoch - 1);
            UpdateEpochFilter();
        }

        private void NextEpoch()
        {
            _selectedEpoch = WrapEpochIndex(_selectedEpoch + 1);
            UpdateEpochFilter();
        }

        /// <summary>
        /// Moves an index back into the range 0 to Count-1 by adding or subtracting Count. For
        /// example, with 5 entries -1 becomes 4 and 5 becomes 0. _epochs always holds the hobby
        /// entry, so Count is at least 1 and the loops end.
        /// </summary>
        private int WrapEpochIndex(int selectedEpoch)
        {
            while (selectedEpoch >= _epochs.Count)
                selectedEpoch -= _epochs.Count;

            while (selectedEpoch < 0)
                selectedEpoch += _epochs.Count;

            return selectedEpoch;
        }

        private void DecreaseAmount()
        {
            // Clamped, so pressing at 1 stays at 1; with no item picked the result is 0.
            _amount = ClampAmount(_amount - 1);
            UpdateAmount();
        }

        private void IncreaseAmount()
        {
            // Clamped to _maxValueAmount, so pressing at the owned quantity leaves it unchanged.
            _amount = ClampAmount(_amount + 1);
            UpdateAmount();
        }

        /// <summary>
        /// The max bounds last, so with _maxValueAmount 0 the buttons yield 0 before any item is
        /// picked.
        /// </summary>
        private int ClampAmount(int amount)
        {
            return Mathf.Min(Mathf.Max(amount, MIN_VALUE_AMOUNT), _maxValueAmount);
        }

        /// <summary>
        /// Called by a row when the player picks it. It resets the amount to 1 and the cap to the
        /// owned quantity, or both to 0 for a null item, then refreshes the label and icon.
        /// Example: an item owned 3 times shows "1/3", two increases give "3/3", and another press
        /// stays at "3/3".
        /// </summary>
        private void OnSelectItem(CollectionItemPrototype item)
        {
            _item = item;
            _presentButton.interactable = !_item.IsNullOrDefault();

            _amount = _item.IsNullOrDefault() ? 0 : 1;
            _maxValueAmount = _item.IsNullOrDefault() ? 0 : DataProvider.Instance.ReturnQuantity(item.Id);
            UpdateAmount();

            _itemIcon.sprite = _item.IsNullOrDefault() ? _defaultSprite : _item.Sprite;
        }

        private void UpdateAmount()
        {
            // Called on start and after every amount or selection change, so the label always
            // shows the current pair.
            _amountText.text = string.Format(_template, _amount, _maxValueAmount);
        }
    }
}
