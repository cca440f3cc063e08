/*
 * Runs a memory mini-game: cards are built from encyclopedia articles, turned to their back side,
 * and matched by title against a countdown. Entering the game starts an unawaited article load,
 * and StartGame postpones itself until that load has set _articles. It then builds and fills the
 * grid, resets progress and starts the timer only once the tutorial is complete. Card clicks go
 * through ClickItem, which holds one pending card in _prevItem and either counts a match or turns
 * both cards back. An opening window hides the board and stops the timer, closing resumes them,
 * and timer expiry loses the game.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WELVIZA.Encyclopedia;
using WELVIZA.Encyclopedia.ArticleClient;
using WELVIZA.Messages;
using WELVIZA.Networking.Helpers;
using WELVIZA.Tutorial;
using WELVIZA.Windows;
using SolroLix.Extensions;
using static WELVIZA.Networking.Helpers.LeaderBoardRequestHelper;
using Random = UnityEngine.Random;

namespace WELVIZA.Memory
{
    public class MemoryManager : MasterMiniGameManager, IArticleClient
    {
        private const string PROGRESS_TEMPLATE = "{0}/{1}";
        private const string PROGRESS_NAME = "ProgressCount";
        private const string DIFFICULTY_NAME = "DifficultyName";
        private const string BLOCK_NAME = "Block";
        /// <summary>
        /// Articles whose title is longer than this are left out of the pool at load time.
        /// </summary>
        private const int MAX_NUMBER_OF_SYMBOLS = 10;
        /// <summary>
        /// Title of the article placed in the fixed tutorial slots; it is matched against article
        /// titles exactly.
        /// </summary>
        private const string TUTORIAL_ARTICLE = "Кикимора";
        /// <summary>
        /// Slot of the extra card whose click shows a tutorial step; it must stay below
        /// NumberOfPairs * 2 for every difficulty used with the tutorial.
        /// </summary>
        private const int ANOTHER_TUTORIAL_INDEX = 4;

        /// <summary>
        /// Seconds a newly placed or mismatched card waits before turning to its back side, and how
        /// long _blockObj stays shown.
        /// </summary>
        [SerializeField]
        private float _animationDelay;
        [SerializeField]
        private GameObject _rootObj;
        /// <summary>
        /// Shown while a flip delay is running so the board cannot be clicked.
        /// </summary>
        [SerializeField]
        private GameObject _blockObj;
        [SerializeField]
        private MemoryItem _prefabItem;
        [SerializeField]
        private TimerHandlerInUI _timer;
        [SerializeField]
        private TMP_Text _progressText;
        [SerializeField]
        private TMP_Text _difficultyText;

        // Display
        private List<MemoryItem> _items = new List<MemoryItem>();
        /// <summary>
        /// Slots of the tutorial pair; only the first and last entries are read, so here slots 1
        /// and 3.
        /// </summary>
        private List<int> _tutorialPairIndexes = new List<int> { 1, 3 };
        /// <summary>
        /// Subscriptions made in OnEnable and disposed in OnDisable, so a disabled manager ignores
        /// window and timer messages.
        /// </summary>
        private IDisposable[] _disposables;
        private MemoryDifficulty _difficulty;
        /// <summary>
        /// Filtered article pool; it is null until LoadArticlesAsync finishes and again after exit,
        /// and StartGame treats null as not ready.
        /// </summary>
        private IEnumerable<EncyclopediaArticleSO> _articles;

        /// <summary>
        /// Card clicked first and waiting for its partner, or null when none is pending.
        /// </summary>
        private MemoryItem _prevItem;
        /// <summary>
        /// Matched pairs so far; reaching NumberOfPairs wins the round.
        /// </summary>
        private int _pairsCount;

        private TutorialManager _tutorialManager;

        #region OnBehavior
        protected override void Start()
        {
            base.Start();

            _blockObj.SetActive(false);

            // Tutorial state is keyed by UniqId, a hash of this type's name.
            _tutorialManager = gameObject.GetComponent<TutorialManager>().Initialize(UniqId);
        }
        protected override void OnEnable()
        {
            base.OnEnable();

            _disposables = new IDisposable[]
            {
                MessageUtility.Subscribe<WindowOpenedMessage>(OnMessage),
                MessageUtility.Subscribe<WindowClosedMessage>(OnMessage),
                MessageUtility.Subscribe<TimerIsEndedMessage>(OnMessage),
            };
        }
        protected override void OnDisable()
        {
            base.OnDisable();

            _disposables?.Dispose();
            _disposables = null;
        }
        #endregion

        #region OnMessage
        private void OnMessage(WindowOpenedMessage message )
        {
            OnOpenedWindow(message.Window);
            // A difficulty window also triggers a tutorial step.
            DifficultyWindowShowTutorial(message.Window);
        }
        private void OnMessage(WindowClosedMessage message)
        {
            OnClosedWindow(message.Window);
        }
        private void OnMessage(TimerIsEndedMessage message )
        {
            Lose();
        }
        #endregion

        #region Game
        protected override void StartGame(int difficultyIndex)
        {
            // A level picked before the articles have loaded starts once they are in.
            if (_articles == null)
            {
                // The continuation calls StartGame again with the same index, which then passes
                // this check.
                UniTask.WaitUntil(() => _articles != null).GetAwaiter().OnCompleted(() => StartGame(difficultyIndex));
                return;
            }

            base.StartGame(difficultyIndex);

            // The cast throws if _baseDifficulty is not a MemoryDifficulty.
            _difficulty = (MemoryDifficulty)_baseDifficulty;

            // Clears match state left over from a previous round.
            _prevItem = null;
            _pairsCount = 0;

            SetProgressText();
            SetDifficultyText();

            // Cards are recreated first so that InitItems places articles into fresh,
            // uninitialized slots.
            CreateItems();
            InitItems();

            _timer.Init(_difficulty.Time);

            // During the tutorial the timer stays stopped until the second tutorial card is
            // clicked (ClickLastInPairsTutorialItem).
            if (_tutorialManager.IsCompletedTutorial())
            {
                _timer.StartTimer();
            }

            _tutorialManager.ShowTutorial(() =>
            {
                _tutorialManager.ShowTutorial(null);
            });
        }

        protected override void OnEnterGame()
        {
            base.OnEnterGame();

            // Loaded without awaiting; StartGame reads _articles, so it waits for this load to
            // finish.
            LoadArticlesAsync().Forget();
        }
        protected override void OnExitGame()
        {
            base.OnExitGame();

            // Clearing the pool makes a later StartGame wait for the next load.
            _articles = null;
            this.ReleaseArticles();
        }

        private async UniTask LoadArticlesAsync()
        {
            var articles = await this.LoadAllArticlesAsync();
            // Keeps articles with a non-empty title, a sprite and at most MAX_NUMBER_OF_SYMBOLS
            // characters in the raw title. Where is deferred, so this filter runs again each time
            // _articles is enumerated.
            _articles = articles.Where(a => a.Title != "" && a.Sprite != null && a.Title.Length <= MAX_NUMBER_OF_SYMBOLS);
        }

        /// <summary>
        /// Hides the board and stops the timer for any window, not only for this game's windows.
        /// </summary>
        private void OnOpenedWindow( BaseWindow window )
        {
            _rootObj.SetActive(false);

            PauseGame();
        }
        /// <summary>
        /// Resumes the timer only if the tutorial is complete, the same rule StartGame uses.
        /// </summary>
        private void OnClosedWindow(BaseWindow window)
        {
            _rootObj.SetActive(true);

            PlayGame();
        }

        private void DifficultyWindowShowTutorial(BaseWindow window)
        {
            if (window is not MasterMiniGameDifficultyWindow) return;

            _tutorialManager.ShowTutorial(() =>
            {
                _tutorialManager.ShowTutorial(null);
            });
        }
        #endregion

        #region Items
        /// <summary>
        /// Destroys the previous cards and creates two per pair, for example 12 cards for 6 pairs.
        /// </summary>
        private void CreateItems ()
        {
            CreateObjectsAndAddInList(_prefabItem, _difficulty.NumberOfPairs * 2, _items);
        }
        /// <summary>
        /// In the tutorial the fixed pair counts as one of NumberOfPairs. Each remaining pair takes
        /// a random unused article and fills two random uninitialized slots. For example, 6 pairs
        /// during the tutorial give 1 tutorial pair plus 5 random pairs, filling 12 slots.
        /// </summary>
        private void InitItems()
        {
            SetGridLayoutGroupSize();
           
            List<EncyclopediaArticleSO> randomArticles = new List<EncyclopediaArticleSO>();

            var numberOfPair = 2;
            var countOfAdjustment = 0;

            if (_tutorialManager.IsCompletedTutorial() == false)
            {
                countOfAdjustment = 1;
                InitTutorialItems(randomArticles);
            }

            for (int i = 0; i < _difficulty.NumberOfPairs - countOfAdjustment; i++)
            {
                // Skips articles already used, including the tutorial article, so the pool must
                // hold at least NumberOfPairs usable articles.
                var article = _articles.Where(a => randomArticles.Contains(a) == false).GetRandom();
                randomArticles.Add(article);

                for (int n = 0; n < numberOfPair; n++)
                {
                    InitItemByArticle(article);
                }    
            }

            if (_tutorialManager.IsCompletedTutorial() == false)
            {
                // Attached after random placement, so this slot may hold any pair.
                var item = _items[ANOTHER_TUTORIAL_INDEX];
                item.OnClicked += ClickAnotherTutorialItem;
            }
        }

        /// <summary>
        /// Sizes the grid container to fit the difficulty's cells plus the gaps between them. For
        /// example, cellSize.x 200, spacing.x 10 and 4 columns give 200*4 + 10*3 = 830.
        /// </summary>
        private void SetGridLayoutGroupSize()
        {
            // The prefab's parent carries the GridLayoutGroup, and the cards are instantiated
            // under that same parent.
            var itemsTransform = _prefabItem.transform.parent as Component;
            var itemsGridLayoutGroup = itemsTransform.GetComponent<GridLayoutGroup>();
            var itemsRectTransform = itemsTransform.GetComponent<RectTransform>();

            var sizeX = itemsGridLayoutGroup.cellSize.x * _difficulty.NumberOfColumnsItems + (itemsGridLayoutGroup.spacing.x * (_difficulty.NumberOfColumnsItems - 1));
            var sizeY = itemsGridLayoutGroup.cellSize.y * _difficulty.NumberOfRowsItems + (itemsGridLayoutGroup.spacing.y * (_difficulty.NumberOfRowsItems - 1));

            itemsRectTransform.sizeDelta = new Vector2(sizeX, sizeY);
        }

        /// <summary>
        /// Fills the fixed slots before the random fill, so those slots are already initialized and
        /// the random fill skips them. The article is found by exact title through FirstOrDefault.
        /// </summary>
        private void InitTutorialItems(ICollection<EncyclopediaArticleSO> articles)
        {
            var article = _articles.FirstOrDefault(a => a.Title == TUTORIAL_ARTICLE);
            articles.Add(article);

            InitItemByArticle(article, _items[_tutorialPairIndexes.First()]);
            InitItemByArticle(article, _items[_tutorialPairIndexes.Last()]);

            var firstTutorialItem = _items[_tutorialPairIndexes.First()];
            firstTutorialItem.OnClicked += ClickFirstInPairsTutorialItem;

            var lastTutorialItem = _items[_tutorialPairIndexes.Last()];
            lastTutorialItem.OnClicked += ClickLastInPairsTutorialItem;
        }

        /// <summary>
        /// Each tutorial handler unsubscribes itself, so its step is shown only on the first click
        /// of that card.
        /// </summary>
        private void ClickFirstInPairsTutorialItem(MemoryItem item)
        {
            item.OnClicked -= ClickFirstInPairsTutorialItem;

            _tutorialManager.ShowTutorial(() =>
            {
                _tutorialManager.ShowTutorial(null);
            });
        }
        /// <summary>
        /// Clicking the second tutorial card starts the timer once its tutorial step completes.
        /// </summary>
        private void ClickLastInPairsTutorialItem( MemoryItem item )
        {
            item.OnClicked -= ClickLastInPairsTutorialItem;

            _tutorialManager.ShowTutorial(() =>
            {
                _timer.StartTimer();
            });
        }

        private void ClickAnotherTutorialItem(MemoryItem item)
        {
            item.OnClicked -= ClickAnotherTutorialItem;

            _tutorialManager.ShowTutorial(() =>
            {
                _tutorialManager.ShowTutorial(null);
            });

            var firstTutorialPairItem = _items[_tutorialPairIndexes.First()];
            // This anonymous handler is never removed, so every later click on the first tutorial
            // card in this round shows a tutorial step.
            firstTutorialPairItem.OnClicked += (MemoryItem MemoryItem) => _tutorialManager.ShowTutorial(null);
        }
        /// <summary>
        /// Uses the given slot or a random uninitialized one; Unity's bool conversion treats a null
        /// or destroyed memoryItem as false. Every placed card subscribes ClickItem and turns to
        /// its back side after the delay.
        /// </summary>
        private void InitItemByArticle(EncyclopediaArticleSO article, MemoryItem memoryItem  = null)
        {
            MemoryItem item = memoryItem 
                ? memoryItem
                : _items.Where(i => i.IsInitialized == false).GetRandom();

            item.Initialize(article.Sprite, RemoveStressSymbol(article.Title));
            item.OnClicked += ClickItem;

            StartCoroutine(FlipOverItem(item));
        }
        /// <summary>
        /// Unsubscribing the clicked card stops it from acting as its own partner. For example,
        /// click A (title X) and it is stored; click B (title Y) and both are resubscribed and
        /// turned back; then clicks on A and C (title X) raise _pairsCount to 1.
        /// </summary>
        private void ClickItem(MemoryItem item)
        {
            item.OnClicked -= ClickItem;

            if (_prevItem.IsNullOrDefault())
            {
                _prevItem = item;

                return;
            }

            if (item.Title == _prevItem.Title)
            {
                _pairsCount++;
                SetProgressText();

                _prevItem = null;

                if (_pairsCount == _difficulty.NumberOfPairs)
                {
                    Win();
                }
            }
            else
            {
                _prevItem.OnClicked += ClickItem;
                item.OnClicked += ClickItem;

                StartCoroutine(FlipOverItem(item));
                StartCoroutine(FlipOverItem(_prevItem));

                _prevItem = null;
            }
        }

        /// <summary>
        /// Every flip shows the blocker for the full delay and hides it when it finishes.
        /// </summary>
        private IEnumerator FlipOverItem(MemoryItem item)
        {
            _blockObj.SetActive(true);
            yield return new WaitForSeconds(_animationDelay);
            item.ShowBackSide();
            _blockObj.SetActive(false);
        }

        private void SetProgressText()
        {
            // For example, 2 of 6 pairs shows "2/6".
            _progressText.text = String.Format(PROGRESS_TEMPLATE, _pairsCount, _difficulty.NumberOfPairs);
        }
        private void SetDifficultyText()
        {
            _difficultyText.text = _difficulty.Name;
        }
        private string RemoveStressSymbol( string text )
        {
            // Removes every occurrence of the literal character from the title before it is shown
            // on the card.
            return text.Replace("́", "");
        }

        /// <summary>
        /// Destroys the previous instances, then clones the prefab count times under its parent,
        /// naming each one the prefab name plus its index. The prefab is active while cloning so
        /// the clones start active, then it is deactivated to remain a hidden template.
        /// </summary>
        private void CreateObjectsAndAddInList<T>(T prefab, int count, List<T> list) where T : MonoBehaviour
        {
            prefab.gameObject.SetActive(true);

            foreach (var item in list)
            {
                Destroy(item.gameObject);
            }
            list.Clear();

            var parent = prefab.transform.parent;
            var gameObjPrefab = prefab.gameObject;

            for (int i = 0; i < count; i++)
            {
                var gameObj = Instantiate(gameObjPrefab, parent);
                gameObj.name = gameObjPrefab.name + i;

                var item = gameObj.GetComponent<T>();
                list.Add(item);
            }

            prefab.gameObject.SetActive(false);
        }
        #endregion
        #region Play / Pause
        private void PlayGame()
        {
            if (_tutorialManager.IsCompletedTutorial())
            {
                _timer.StartTimer();
            }
        }
        private void PauseGame()
        {
            _timer.StopTimer();
        }
        #endregion

        #region CalculateRewards

        protected override int CalculateCoins()
        {
            return CalculateReward();
        }
        protected override int CalculatePoints()
        {
            return CalculateReward();
        }
        /// <summary>
        /// Coins and points share this value: pairs times K1 plus timer seconds times K2,
        /// truncated. For example, 6 pairs, K1 10, 30 s and K2 2 give 120.
        /// </summary>
        private int CalculateReward()
        {
            return (int)(_difficulty.NumberOfPairs * _difficulty.K1 + _timer.GetTimeInSec() * _difficulty.K2);
        }

        #endregion

        protected override LeaderBoardGame GetLeaderBoardGame()
        {
            return LeaderBoardGame.Memory;
        }

        private int UniqId
        {
            get
            {
                // Hash of the full type name, so a subclass gets a different id.
                return Animator.StringToHash(GetType().ToString());
            }
        }

        #region Editor
        /// <summary>
        /// Fills each unset reference from the children, by component type or by a named child;
        /// references already set are kept.
        /// </summary>
        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();

            if( _prefabItem.IsNullOrDefault())
            {
                _prefabItem = gameObject.GetComponentInChildren<MemoryItem>();
            }

            if (_progressText.IsNullOrDefault())
            {
                _progressText = transform.FindChildRecursive(PROGRESS_NAME).GetComponent<TextMeshProUGUI>();
            }

            if (_difficultyText.IsNullOrDefault())
            {
                _difficultyText = transform.FindChildRecursive(DIFFICULTY_NAME).GetComponent<TextMeshProUGUI>();
            }

            if (_timer.IsNullOrDefault())
            {
                _timer = gameObject.GetComponentInChildren<TimerHandlerInUI>();
            }

            if(_blockObj.IsNullOrDefault())
            {
                _blockObj = transform.FindChildRecursive(BLOCK_NAME).gameObject;
            }
        }
        #endregion
    }
}
