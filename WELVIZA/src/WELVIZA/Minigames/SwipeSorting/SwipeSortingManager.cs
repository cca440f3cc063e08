/*
 * Runs a timed swipe-sorting round. It builds a pool of sprites from the prototype and shows one
 * item at a time on SwipePanel. A left swipe claims the item is a right item, and a right swipe
 * claims it is trash. A correct item flies to its target and then the next item spawns or the
 * round is won; a wrong item returns to the centre and is selected again. When the timer ends,
 * Lose opens the lose panel, whose replay message rebuilds the pool and restarts without the intro
 * speech.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using WELVIZA.Helper;
using WELVIZA.Messages;
using SolroLix.Extensions;
using Random = UnityEngine.Random;

namespace WELVIZA.Minigames.SwipeSorting
{
    public class SwipeSortingManager : MiniGameManager
    {
        [SerializeField] 
        private SwipeSortingTimer _timer;
        [SerializeField] 
        private SwipePanel _swipePanel;
        [SerializeField] 
        private SwipeSortingLosePanel _losePanel;
        [SerializeField] 
        private RectTransform _rightTarget;
        [SerializeField] 
        private RectTransform _trashTarget;
        [SerializeField]
        private TextMeshProUGUI _itemsAmountText;

        private SwipeSortingPrototype _swipeSortingPrototype;
        
        private SwipeSortingItem _itemPrefab;
        
        private SwipeSortingItem _lastSwipedItem;
        
        private List<Sprite> _trashItems;
        private List<Sprite> _rightItems;
        private List<Sprite> _availableItems = new List<Sprite>();

        private HelperSpeechSO _rightSwipeSpeech;
        private int _totalNumberOfRightItems;
        private int _totalNumberOfTrashItems;
        private System.IDisposable _disposable;

        protected override void OnEnable()
        {
            base.OnEnable();
            // Removed again in OnDisable, so handlers never stack across enables.
            _timer.OnTimerEnd += Lose;
            _swipePanel.OnSwiped += CheckIfItemWasSwipedCorrectly;
            _disposable = MessageUtility.Subscribe<ReplayMiniGameMessage>(OnMessage);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            _timer.OnTimerEnd -= Lose;
            _swipePanel.OnSwiped -= CheckIfItemWasSwipedCorrectly;
            _disposable?.Dispose();
            _disposable = null;
        }

        /// <summary>
        /// A prototype of another type is logged and returns early. Otherwise this reads the
        /// settings, builds the pool, starts the round and plays the intro speech.
        /// </summary>
        protected override void Init(MiniGamePrototype swipeSortingPrototype)
        {
            base.Init(swipeSortingPrototype);

            if (swipeSortingPrototype is not SwipeSortingPrototype swipeProto)
            {
                Debug.LogError(
                    $"SwipeSorting received {swipeSortingPrototype.name}, but it's not SwipeSortingProtorype. Check this");
                return;
            }

            _swipeSortingPrototype = swipeProto;

            _trashItems = _swipeSortingPrototype.TrashItems;
            _rightItems = _swipeSortingPrototype.RightItems;
            _itemPrefab = _swipeSortingPrototype.ItemPrefab;
            _rightSwipeSpeech = _swipeSortingPrototype.RightSwipeSpeech;
            _totalNumberOfRightItems = _swipeSortingPrototype.TotalNumberOfRightItems;
            _totalNumberOfTrashItems = _swipeSortingPrototype.TotalNumberOfTrashItems;

            InitGame();
            StartGame();
            PlaySpeech(INTRO_SPEECH_INDEX);
        }

        /// <summary>
        /// The pool is refilled from empty each time, on replay too. Trash is added before right
        /// items, but SpawnItem draws at random, so order has no effect.
        /// </summary>
        private void InitGame()
        {
            _timer.InitTimer(_swipeSortingPrototype.GameTime);
            _availableItems.Clear();

            FillAvailableItems(_trashItems, _totalNumberOfTrashItems);
            FillAvailableItems(_rightItems, _totalNumberOfRightItems);
            ItemsAmountTextUpdate();
        }

        private void StartGame()
        {
            _timer.StartTimer();
            SpawnItem();
            _swipePanel.OnStartGame();
        }

        /// <summary>
        /// Draws without replacement: the chosen sprite leaves the pool as its item appears.
        /// </summary>
        private void SpawnItem()
        {
            int itemSpriteIndex = Random.Range(0, _availableItems.Count);

            SwipeSortingItem item = Instantiate(_itemPrefab, _swipePanel.transform);

            item.Image.sprite = _availableItems[itemSpriteIndex];

            _swipePanel.SetCurrentItem(item);

            _availableItems.RemoveAt(itemSpriteIndex);
        }

        /// <summary>
        /// A left swipe is checked against the right list and right target; any other swipe against
        /// the trash list and trash target.
        /// </summary>
        public void CheckIfItemWasSwipedCorrectly(SwipeSortingItem itemToCheck, bool leftSwipe)
        {
            if (itemToCheck.IsNullOrDefault())
            {
                return;
            }

            _lastSwipedItem = itemToCheck;

            if (leftSwipe)
            {
                CheckItemInList(itemToCheck, _rightItems, _rightTarget);
                return;
            }

            CheckItemInList(itemToCheck, _trashItems, _trashTarget);
        }

        /// <summary>
        /// The panel's current item is cleared first, so drags and buttons ignore the item while it
        /// flies. Correctness is membership of the item's sprite in the chosen list.
        /// </summary>
        private void CheckItemInList(SwipeSortingItem itemToCheck, List<Sprite> items, RectTransform target)
        {
            _swipePanel.SetCurrentItem(null);

            if (items.Contains(itemToCheck.Image.sprite))
            {
                itemToCheck.PlayEffect(true);

                itemToCheck.MoveTo(target.anchoredPosition, () =>
                {
                    if (NoItemsAvailable())
                    {
                        Win();
                    }
                    else
                    {
                        SpawnItem();
                    }
                    
                    Destroy(itemToCheck.gameObject);
                });

                // The text shows items left after this one. Example: a pool of 10 drops to 9 when
                // the first item spawns, and the first correct swipe shows 9.
                ItemsAmountTextUpdate();
                
                _swipePanel.RightSwipeSoundEvent?.Invoke();
                
                return;
            }

            itemToCheck.PlayEffect(false);

            // A wrong item returns to the centre and becomes the current item again on arrival.
            itemToCheck.MoveTo(Vector2.zero, () => { _swipePanel.SetCurrentItem(itemToCheck); });

            WrongSpeech();
            
            _swipePanel.WrongSwipeSoundEvent?.Invoke();
        }

        private void Win()
        {
            _timer.StopTimer();
            _swipePanel.OnEndGame();
            OpenVictoryPanel();
            PlaySpeech(OUTRO_SPEECH_INDEX);
        }

        /// <summary>
        /// Destroys the last swiped item, even one still in flight; OnEndGame then destroys the
        /// current item before the lose panel opens.
        /// </summary>
        private void Lose()
        {
            if (_lastSwipedItem != null)
            {
                Destroy(_lastSwipedItem.gameObject);
            }

            _swipePanel.OnEndGame();
            _losePanel.OpenPanel();
        }

        private void OnMessage(ReplayMiniGameMessage message)
        {
            InitGame();
            StartGame();
        }

        /// <summary>
        /// Adds each sprite once, then random repeats up to the total. Example: 3 sprites and a
        /// total of 5 give 3 plus 2 random repeats. A total of 2 makes the leftover negative, so
        /// the loop is skipped and all 3 are still added.
        /// </summary>
        private void FillAvailableItems(List<Sprite> sprites, int totalNumberOfItems)
        {
            for (int i = 0; i < sprites.Count; i++)
            {
                _availableItems.Add(sprites[i]);
            }

            int leftItemCount = totalNumberOfItems - sprites.Count;

            for (int i = 0; i < leftItemCount; i++)
            {
                _availableItems.Add(sprites[Random.Range(0, sprites.Count)]);
            }
        }

        private void ItemsAmountTextUpdate()
        {
            // The counter is hidden once it reaches zero.
            _itemsAmountText.text = _availableItems.Count.ToString();

            if (NoItemsAvailable())
            {
                _itemsAmountText.gameObject.SetActive(false);
            }
        }

        private bool NoItemsAvailable()
        {
            return _availableItems.Count == 0;
        }
    }
}
