/*
 * Tracks which encyclopedia articles the player has unlocked and read, persists that through a
 * save-data controller, and loads article assets from Addressables for the encyclopedia window and
 * for registered article clients. Unlock listeners call UnlockElement, which records the GUID,
 * saves and raises OnNewArticleUnlocked. Opening the encyclopedia window picks the age that
 * matches the current game epoch, loads that age's articles and fills the list for the Location
 * category. UI code drives later selection through the static age, category and article actions,
 * and results come back through the static events. Loaded articles and their load handles are
 * shared state, released when the window closes or when the last registered client lets go.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Cysharp.Threading.Tasks;
using UnityEngine;
using SolroLix.Helpers;
using SolroLix.Extensions;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using SolroLix.Preservation;
using UnityEngine.Events;
using WELVIZA.Messages;
using WELVIZA.Preservation;
using WELVIZA.Windows;
using WELVIZA.Encyclopedia.ArticleUnlocker;
using WELVIZA.Architecture;
using WELVIZA.Architecture.Addressables;
using WELVIZA.Encyclopedia.ArticleClient;
using WELVIZA.Epochs;
using WELVIZA.QuestSystem;

namespace WELVIZA.Encyclopedia
{
    public class EncyclopediaManager : SingletonMonoBehaviour<EncyclopediaManager>, EncyclopediaCollection.IArticleUnlockController
    {
        public static UnityAction<Category> OnCategorySelected;
        public static UnityAction<EncyclopediaArticleSO> OnArticleSelected;
        public static UnityAction<int> OnAgeTabChanged;

        public static event UnityAction<int> OnAgeSelected;
        public static event UnityAction<EncyclopediaArticleSO> OnArticleIsRead;
        public static event UnityAction<IEnumerable<(EncyclopediaArticleSO article, bool isRead)>> OnFillArticleList;
        public static event UnityAction<EncyclopediaArticleSO> OnFillArticleData;
        public static event UnityAction<EncyclopediaArticleSO> OnNewArticleUnlocked;

        /// <summary>
        /// Each listener is initialized with this manager as its unlock controller in OnEnable and
        /// released in OnDisable.
        /// </summary>
        [SerializeReference] private IArticleUnlockListener[] _unlockListeners;

        /// <summary>
        /// Articles that every new save starts with as unlocked and unread; see CreateDefaultData.
        /// </summary>
        [SerializeField] private AssetReferenceT<EncyclopediaArticleSO>[] _constantArticles;

        [SerializeField] private SerializedDictionary<Age, string> _ageToAddressableLabel = new();
        /// <summary>
        /// Filled by SyncEpochsID, and read by GetCurrentGameEpoch using the current epoch id as
        /// the key.
        /// </summary>
        [SerializeField] private SerializedDictionary<int, Age> _questLineIdToAge = new();

        private Age _ageSelected;
        private Category _categorySelected;
        private EncyclopediaArticleSO _articleSelected;

        /// <summary>
        /// Age enum values as ints; only their minimum and maximum are used to wrap the age tab
        /// around.
        /// </summary>
        private readonly Lazy<int[]> _ageEnumValues = new(Enum.GetValues(typeof(Age)).Cast<int>().ToArray());

        /// <summary>
        /// One handle per successful label load, kept so ReleaseCurrentArticles can release them;
        /// _currentLoadedArticles holds the articles from all of them together.
        /// </summary>
        private List<AsyncOperationHandle> _currentLoadHandles = new(capacity: 20);
        private List<EncyclopediaArticleSO> _currentLoadedArticles = new(capacity: 20);

        private int _currentEpochId;

        private SaveDataController<EncyclopediaArticlesData> _dataController;
        private IDisposable[] _disposables;
        /// <summary>
        /// Clients registered through LoadAllArticlesAsync; while any remain, every age's articles
        /// stay loaded and per-age loading and window-close releases are skipped.
        /// </summary>
        private HashSet<IArticleClient> _articleClients = new(capacity: 2);

        /// <summary>
        /// Creates the save controller on first access, with CreateDefaultData as the factory for a
        /// missing save. Callers that later call _dataController.SaveData depend on having read
        /// this property first.
        /// </summary>
        private EncyclopediaArticlesData Data
        {
            get
            {
                if (_dataController.IsNullOrDefault())
                {
                    _dataController = new SaveDataController<EncyclopediaArticlesData>(EncyclopediaArticlesData.UniqId, CreateDefaultData);
                }

                return _dataController.GetData();
            }
        }

        public void SyncConstantArticles()
        {
            // Editor helper: collects every article asset marked constant and stores a reference
            // by its GUID, then saves this component.
            var constantArticles = AssetsEditorUtility.FindAndLoadAssets<EncyclopediaArticleSO>()
                .Where(article => article.IsConstant)
                .Select(article => new AssetReferenceT<EncyclopediaArticleSO>(article.Guid));

            _constantArticles = constantArticles.ToArray();
            AssetsEditorUtility.DirtyAndSave(this);
        }

        public void SyncEpochsID()
        {
            var allEpochs = AssetsEditorUtility.FindAndLoadAssets<EpochPrototype>().ToArray();
            var allQuestLine = AssetsEditorUtility.FindAndLoadAssets<QuestLinePrototype>();

            _questLineIdToAge.Clear();
            foreach (var questLine in allQuestLine)
            {
                // The age of a quest line is that of the first epoch that lists its GUID; quest
                // lines no epoch lists are mapped to age 0.
                var epoch = allEpochs
                    .FirstOrDefault(epoch => epoch.GetQuestLines().Any(wrapper => wrapper.AssetGUID == questLine.Guid));

                var age = epoch != null ? epoch.Age : 0;
                _questLineIdToAge[questLine.Id] = age;
            }

            AssetsEditorUtility.DirtyAndSave(this);
        }

        private void OnEnable()
        {
            // Set at run time when the scene holds none, so unlocking works in a built game too.
            if (_unlockListeners == null || _unlockListeners.Length == 0)
            {
                _unlockListeners = new IArticleUnlockListener[] { new WordArticleUnlockListener() };
            }

            foreach (var unlockListener in _unlockListeners)
            {
                unlockListener.Initialize(this);
            }

            // These are plain static actions, not events, so UI code can invoke them directly;
            // OnDisable removes the same handlers.
            OnAgeTabChanged += OnChangeAgeTab;
            OnCategorySelected += OnSelectCategory;
            OnArticleSelected += OnSelectArticle;

            // Subscription tokens are kept so OnDisable can dispose them all together.
            _disposables = new[]
            {
                MessageUtility.Subscribe<WindowOpenedMessage>(OnMessage),
                MessageUtility.Subscribe<WindowClosedMessage>(OnMessage),
                MessageUtility.Subscribe<EpochChangedMessage>(OnMessage),
            };
        }

        private void OnDisable()
        {
            foreach (var unlockListener in _unlockListeners)
            {
                unlockListener.Release();
            }

            OnAgeTabChanged -= OnChangeAgeTab;
            OnCategorySelected -= OnSelectCategory;
            OnArticleSelected -= OnSelectArticle;

            _disposables?.Dispose();
            _disposables = null;
        }

        private void OnMessage(WindowOpenedMessage message)
        {
            OnShowUI(message.Window);
        }

        private void OnMessage(WindowClosedMessage message)
        {
            OnCloseUI(message.Window);
        }

        private void OnMessage(EpochChangedMessage message)
        {
            OnChangeGameEpoch(message.ID);
        }

        public int GetUnreadArticlesCount()
        {
            // Counts records across every age and category, including unread constant articles
            // seeded by CreateDefaultData.
            return Data.Dates.Count(data => !data.IsRead);
        }

        public bool IsHaveUnreadInCategory(Category category)
        {
            // Checks only the articles currently loaded for the selected age, so it reflects what
            // the window is showing.
            return GetCurrentArticles(category).Any(tuple => !tuple.isRead);
        }

        /// <summary>
        /// Skips references without a GUID and GUIDs that are already recorded, so each article is
        /// added once. A new record starts unread and is saved before the asset is loaded to
        /// announce it.
        /// </summary>
        public void UnlockElement<T>(AssetReferenceT<T> reference) where T : EncyclopediaArticleSO
        {
            if (!reference.IsHaveGuid())
            {
                return;
            }

            if (Data.Dates.FirstOrDefault(dataContainer => dataContainer.Guid == reference.AssetGUID) is not null)
            {
                return;
            }

            var data = new EncyclopediaArticleData() { Guid = reference.AssetGUID };
            Data.Dates.Add(data);

            _dataController.SaveData();

            OnUnlockNewArticleAsync(reference).Forget();
        }

        public bool IsUnlocked<T>(AssetReferenceT<T> reference) where T : EncyclopediaArticleSO
        {
            var data = Data.Dates.FirstOrDefault(data => data.Guid == reference.AssetGUID);
            return data is not null;
        }

        public bool IsUnlocked(EncyclopediaArticleSO article)
        {
            var data = Data.Dates.FirstOrDefault(data => data.Guid == article.Guid);
            return data is not null;
        }

        /// <summary>
        /// Only the first client starts a load: every label is loaded in parallel into the shared
        /// list. Later clients are just registered and get that same list back.
        /// </summary>
        public async UniTask<IEnumerable<EncyclopediaArticleSO>> LoadAllArticlesAsync(IArticleClient client)
        {
            if (_articleClients.Count > 0)
            {
                _articleClients.Add(client);
                return _currentLoadedArticles;
            }

            _articleClients.Add(client);

            var labels = _ageToAddressableLabel.Values;
            var tasks = new UniTask[labels.Count];

            var index = 0;
            foreach (var label in labels)
            {
                tasks[index] = LoadArticlesAsync(label);
                ++index;
            }

            await UniTask.WhenAll(tasks);
            return _currentLoadedArticles;
        }

        /// <summary>
        /// Unknown clients are ignored. Articles are released only when the last registered client
        /// is removed.
        /// </summary>
        public void ReleaseArticleClient(IArticleClient client)
        {
            var removed = _articleClients.Remove(client);
            if (!removed)
            {
                return;
            }

            if (_articleClients.Count == 0)
            {
                ReleaseCurrentArticles();
            }
        }

        /// <summary>
        /// Loads the asset for the unlocked article so listeners receive the object, and keeps it
        /// loaded through one frame yield before the scope releases it.
        /// </summary>
        private async UniTask OnUnlockNewArticleAsync<T>(AssetReferenceT<T> reference) where T : EncyclopediaArticleSO
        {
            using (var scope = await AssetReferenceAsyncScope<T>.CreateAsync(reference))
            {
                OnNewArticleUnlocked?.Invoke(scope.LoadedObject);
                await UniTask.Yield();
            }
        }

        /// <summary>
        /// A GUID with no record counts as read, so an article that is not unlocked never shows as
        /// unread.
        /// </summary>
        private bool IsRead(EncyclopediaArticleSO article)
        {
            var data = Data.Dates.FirstOrDefault(data => data.Guid == article.Guid);
            return data?.IsRead ?? true;
        }

        /// <summary>
        /// Example: with two constant article references, a fresh save holds two records, both
        /// unlocked and unread.
        /// </summary>
        private EncyclopediaArticlesData CreateDefaultData()
        {
            var data = new EncyclopediaArticlesData();
            foreach (var article in _constantArticles)
            {
                data.Dates.Add(new EncyclopediaArticleData()
                {
                    Guid = article.AssetGUID,
                    IsRead = false,
                });
            }

            return data;
        }

        #region Handle Game Epoch Change
        /// <summary>
        /// Stores the id only; the new age is applied the next time the encyclopedia window opens.
        /// </summary>
        private void OnChangeGameEpoch(int epochId)
        {
            _currentEpochId = epochId;
        }
        #endregion

        #region Handle Addressable

        private async UniTask LoadAgeArticlesAsync(Age age)
        {
            // While a client holds every age's articles, they stay loaded and already include
            // this age's.
            if (_articleClients.Count > 0)
            {
                return;
            }

            // Drops the previous age's articles before loading, so the shared list holds one age
            // at a time.
            ReleaseCurrentArticles();

            if (!_ageToAddressableLabel.TryGetValue(age, out var label))
            {
                return;
            }

            await LoadArticlesAsync(label);
        }

        /// <summary>
        /// Adds to the shared lists rather than replacing them, so parallel loads of several labels
        /// combine. A failed load is only logged, leaving both lists unchanged and letting WhenAll
        /// finish.
        /// </summary>
        private async UniTask LoadArticlesAsync(string label)
        {
            try
            {
                var loadResult = await AddressableManager.Instance.LoadAllAssetsAsync<EncyclopediaArticleSO>(label);

                var handle = loadResult.Item1;
                var articles = loadResult.Item2;

                _currentLoadedArticles.AddRange(articles);
                _currentLoadHandles.Add(handle);
            }
            catch
            {
                Debug.Log("Not found articles in addressable with label: " + label);
            }
        }

        private void ReleaseCurrentArticles()
        {
            // With nothing loaded, handles are left untouched.
            if (_currentLoadedArticles.Count == 0)
            {
                return;
            }

            _currentLoadedArticles.Clear();
            foreach (var handle in _currentLoadHandles)
            {
                handle.Release();
            }

            _currentLoadHandles.Clear();
        }
        #endregion

        #region Engine

        private void OnShowUI(BaseWindow window)
        {
            if (window is not EncyclopediaUI)
            {
                return;
            }

            // Fire-and-forget: selecting the age loads its articles and then fills the list.
            SelectAgeAsync(GetCurrentGameEpoch()).Forget();
        }

        private void OnCloseUI(BaseWindow window)
        {
            // A registered client still holds the articles; the last one to leave releases them.
            if (window is not EncyclopediaUI || _articleClients.Count > 0)
            {
                return;
            }

            ReleaseCurrentArticles();
        }

        private void FillUI()
        {
            OnFillArticleList?.Invoke(GetCurrentArticles(_categorySelected));
        }

        /// <summary>
        /// The query is deferred, so it reads the selected age, unlock state and read flags when it
        /// is enumerated, not when it is built.
        /// </summary>
        private IEnumerable<(EncyclopediaArticleSO article, bool isRead)> GetCurrentArticles(Category category)
        {
            if (_currentLoadedArticles == null)
            {
                return Enumerable.Empty<(EncyclopediaArticleSO article, bool isRead)>();
            }

            return _currentLoadedArticles
                .Where(loadedArticle => IsUnlocked(loadedArticle) && loadedArticle.Age == _ageSelected && loadedArticle.Category == category)
                .Select(article => (article, IsRead(article)));
        }
        #endregion

        #region Handle Selection

        /// <summary>
        /// Articles finish loading before OnAgeSelected fires. Every age change resets the category
        /// to Location and refills the list.
        /// </summary>
        private async UniTask SelectAgeAsync(int ageTab)
        {
            _ageSelected = (Age)ageTab;

            await LoadAgeArticlesAsync(_ageSelected);

            OnAgeSelected?.Invoke((int)_ageSelected);
            OnSelectCategory(Category.Location);
        }

        /// <summary>
        /// nextAge is an offset added to the current age and wrapped at both ends. For example,
        /// with Age values 0 to 2, age 2 plus 1 gives 3, which is above the maximum and becomes 0;
        /// age 0 minus 1 becomes 2.
        /// </summary>
        private void OnChangeAgeTab(int nextAge)
        {
            var age = (int)_ageSelected + nextAge;
            var ageValues = _ageEnumValues.Value;

            if (age > ageValues.Max())
            {
                age = ageValues.Min();
            }
            else if (age < ageValues.Min())
            {
                age = ageValues.Max();
            }

            SelectAgeAsync(age).Forget();
        }

        private void OnSelectCategory(Category category)
        {
            _categorySelected = category;
            FillUI();
        }

        /// <summary>
        /// Marks an article read and saves only on its first selection, raising OnArticleIsRead
        /// once. OnFillArticleData is raised every time, including for null.
        /// </summary>
        private void OnSelectArticle(EncyclopediaArticleSO article)
        {
            _articleSelected = article;
            if (_articleSelected != null)
            {
                var data = Data.Dates.FirstOrDefault(i => i.Guid == article.Guid);
                if (data != null && !data.IsRead)
                {
                    data.IsRead = true;
                    _dataController.SaveData();
                    OnArticleIsRead?.Invoke(article);
                }
            }

            OnFillArticleData?.Invoke(article);
        }
        #endregion

        /// <summary>
        /// Id 0 means no EpochChangedMessage has arrived yet, so the master epoch id is used
        /// instead. A missing mapping is logged and falls back to age 0.
        /// </summary>
        private int GetCurrentGameEpoch()
        {
            var currentEpoch = _currentEpochId;
            if (currentEpoch == 0)
            {
                currentEpoch = QuestManager.MASTER_EPOCH_ID;
            }

            if (!_questLineIdToAge.TryGetValue(currentEpoch, out var age))
            {
                Debug.LogError($"Not found Age for epoch with ID: {currentEpoch}");
                return 0;
            }

            return (int)age;
        }
    }
}
