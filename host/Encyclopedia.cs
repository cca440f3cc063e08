// The encyclopedia's and the collections' content and scenes: articles over two ages and two categories,
// registered with the Addressables stand-in under their age's label; the encyclopedia window and its manager; the
// collections window, the collection tutorial window (one collection's panel), the pop-up of a collected item and the
// collections' manager; and in scene 194 the HUD buttons that open the three windows, the badge that shows unread
// articles, and the pop-up.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using WELVIZA.Encyclopedia;
using WELVIZA.QuestSystem;
using WELVIZA.Messages;
using WELVIZA.Windows;

namespace Host
{
    public static partial class Content
    {
        public static WindowPrototype EncyclopediaWindow { get; private set; }

        /// <summary>The articles by title.</summary>
        public static Dictionary<string, WordArticleSO> Articles { get; } = new Dictionary<string, WordArticleSO>();

        /// <summary>The task of the content quest line that names a new word, the article Кольчуга.</summary>
        public static AwaitTaskPrototype WordTask { get; private set; }
        public static QuestPrototype WordQuest { get; private set; }

        public static SerializedDictionary<int, Age> QuestLineAges { get; private set; }

        /// <summary>The Addressables label of each age's articles; the other ages have none.</summary>
        public static SerializedDictionary<Age, string> ArticleLabels { get; private set; }

        static partial void RegisterEncyclopedia()
        {
            // Only the first and second ages have a label, so calling Article with any other age
            // throws from this dictionary's indexer. For example, Age.Second resolves to
            // "articles_second".
            ArticleLabels = new SerializedDictionary<Age, string> { [Age.First] = "articles_first", [Age.Second] = "articles_second" };
            // Clearing first means the dictionary holds only the articles this call registers.
            // Article below stores each one by its title.
            Articles.Clear();
            // The two Word articles carry a voice clip for the speaker button. The Location
            // articles pass null, so they have no sound.
            Article(12001, "Крепость", Age.First, Category.Location, "Город за стеной из брёвен.", null);
            Article(12002, "Кольчуга", Age.First, Category.Word, "Рубаха из железных колец.", AudioClip.Create("Кольчуга_voice", 3));
            Article(12003, "Усадьба", Age.Second, Category.Location, "Дом с садом и хозяйством.", null);
            Article(12004, "Перо", Age.Second, Category.Word, "Им писали чернилами.", AudioClip.Create("Перо_voice", 2));

            // The age of each quest line is its epoch's, as the editor's sync of the manager sets it; 414 is the quest
            // line the manager takes before any has started, here the first era.
            QuestLineAges = new SerializedDictionary<int, Age> { [QuestLine.Id] = Epoch.Age, [SecondQuestLine.Id] = Epoch.Age, [414] = Age.First };
            // The task unlocks Кольчуга by its Guid, so that article must already be registered
            // above. Article(12002, ...) gives it the guid "article-12002", and this reference
            // points at that guid.
            WordTask = Task<AwaitTaskPrototype>(12011, "LookAtMail", "Рассмотреть кольчугу", null).Set("_awaitTime", 2f)
                .Set("_articlesToUnlockReferences", new List<AssetReferenceT<WordArticleSO>> { new AssetReferenceT<WordArticleSO>(Articles["Кольчуга"].Guid) });
            // The quest holds WordTask as its only task and is added alongside the other quests.
            WordQuest = Quest(12010, "NewWord", "Новое слово", null, WordTask);
            AddQuest(WordQuest);
            // Collections are registered inside the encyclopedia's registration, after the word
            // quest.
            RegisterCollections();

            // The Canvas added here is where HudButton hangs the Close button. Pressing it sends a
            // close message naming this same prototype.
            var window = Engine.NewPrefab("EncyclopediaWindow").AddComponent<EncyclopediaUI>();
            // The prototype's _prefab is this EncyclopediaUI component, stored as its BaseWindow.
            EncyclopediaWindow = ScriptableObject.CreateInstance<WindowPrototype>().Set("_prefab", (BaseWindow) window);
            Host.Scenes.HudButton(window.gameObject.AddComponent<Canvas>(), "Close", new CallCloseWindowCommandMessage(EncyclopediaWindow));

            // Child i of the categories is Category i.
            var categories = Build.Child<ToggleGroup>(window, "Categories");
            // Each child is found by category.ToString(), so the children must be named Location,
            // Character, Item and Word. All four toggles share one group, so only one category is
            // on at a time.
            foreach (var (category, title) in new[] { (Category.Location, "Места"), (Category.Character, "Персонажи"), (Category.Item, "Предметы"), (Category.Word, "Слова") })
                ListButton(Build.Child<Transform>(categories, category.ToString()).gameObject, title).Toggle.group = categories;
            // The Articles child serves both as the container that article buttons go into and as
            // the toggle group that links them.
            var articles = Build.Child<ToggleGroup>(window, "Articles");
            // The article button prefab is built through ListButton with an empty title, which
            // each instance replaces. ageTitles has three entries, one more than the labelled
            // ages.
            window.Set("_parentCanvasGroup", window.gameObject.AddComponent<CanvasGroup>())
                .Set("articleButtonPrefab", ListButton(Engine.NewPrefab("ArticleButton"), ""))
                .Set("prevAge", Build.Child<Button>(window, "PrevAge"))
                .Set("nextAge", Build.Child<Button>(window, "NextAge"))
                .Set("titleAge", Build.Child<TextMeshProUGUI>(window, "Age"))
                .Set("ageTitles", new List<string> { "Увлечения", "Первая эпоха", "Вторая эпоха" })
                .Set("categoryContainer", categories.gameObject)
                .Set("articleContainer", articles.gameObject)
                .Set("articlesToggleGroup", articles)
                .Set("closeButton", window.transform.Find("Close").GetComponent<Button>())
                .Set("stopSpeechOnClose", true);

            // The article view gets its title, subtitle, description, picture, animation and
            // speaker objects from children of the same names.
            var view = Build.Child<EncyclopediaArticle>(window, "Article");
            // The speaker's label switches between its play name and its stop name.
            var speaker = Build.Child<EncyclopediaButtonPlaySpeaker>(view, "Speaker").Set("playName", "Слушать").Set("stopName", "Стоп");
            speaker.gameObject.AddComponent<Button>();
            Build.Child<TextMeshProUGUI>(speaker, "Label");
            view.Set("<Title>k__BackingField", Build.Child<TextMeshProUGUI>(view, "Title"))
                .Set("<Subtitle>k__BackingField", Build.Child<TextMeshProUGUI>(view, "Subtitle"))
                .Set("<Description>k__BackingField", Build.Child<TextMeshProUGUI>(view, "Description"))
                .Set("<Picture>k__BackingField", Build.Child<Image>(view, "Picture"))
                .Set("<AnimationSpine>k__BackingField", Build.Child<Spine.Unity.SkeletonGraphic>(view, "Animation", false))
                .Set("<SpeakerButton>k__BackingField", speaker.gameObject);
        }

        public static WindowPrototype CollectionsWindow { get; private set; }
        public static WindowPrototype TutorialCollectionWindow { get; private set; }

        /// <summary>A collection's panel: its items with their counts and, in the window, its reward.</summary>
        public static GameObject CollectionPanel { get; private set; }

        /// <summary>The pop-up's frame, whose animation lights the new item, counts it and closes the pop-up.</summary>
        public static GameObject CollectionNotice { get; private set; }

        /// <summary>
        /// The prefabs are built in dependency order. Items and rewards come before the panel that
        /// copies them, and the panel comes before the notice, window and tutorial window that all
        /// show it.
        /// </summary>
        private static void RegisterCollections()
        {
            // A full set is exchanged for coins or knowledge, which go to the player's currencies.
            Mushrooms.Set("_reward", ItemReward(12021, "15 монет", Coins, 15));
            // With ItemReward, the Shells reward becomes proto 12022 holding a single item reward
            // of 5 Knowledge and no currency rewards.
            Shells.Set("_reward", ItemReward(12022, "5 знаний", Knowledge, 5));

            // Each item shows an image, a title and a count, and can be hidden by its cover. The
            // count text has its own Animator.
            var item = Engine.NewPrefab("CollectionItem").AddComponent<CollectionItemUI>();
            var count = Build.Child<TextMeshProUGUI>(item, "Count", false);
            count.gameObject.AddComponent<Animator>();
            item.Set("itemImage", Build.Child<Image>(item, "Image")).Set("itemTitle", Build.Child<TextMeshProUGUI>(item, "Title"))
                .Set("itemCountText", count).Set("itemCountObject", count.gameObject)
                .Set("cover", Build.Child<Transform>(item, "Cover", false).gameObject);

            // The reward shows its title, image and progress counter, a claim button with covers
            // over the button and the image, and a "Ready" plate.
            var reward = Engine.NewPrefab("CollectionReward").AddComponent<CollectionRewardUI>();
            reward.Set("rewardTitle", Build.Child<TextMeshProUGUI>(reward, "Title")).Set("rewardImage", Build.Child<Image>(reward, "Image"))
                .Set("collectCounter", Build.Child<TextMeshProUGUI>(reward, "Counter")).Set("getRewardButton", Build.Child<Button>(reward, "Claim"))
                .Set("buttonCover", Build.Child<Transform>(reward, "ButtonCover").gameObject)
                .Set("imageCover", Build.Child<Transform>(reward, "ImageCover").gameObject)
                .Set("notifierPlate", Build.Child<Transform>(reward, "Ready", false).gameObject);

            // The panel creates item and reward instances from these two prefabs inside its Items
            // and Reward containers. It uses the Sparkle prefab for the yellow item highlight.
            var panel = Engine.NewPrefab("CollectionPanel").AddComponent<CollectionPanelUI>();
            panel.Set("title", Build.Child<TextMeshProUGUI>(panel, "Title"))
                .Set("itemsContainer", Build.Child<RectTransform>(panel, "Items"))
                .Set("rewardContainer", Build.Child<RectTransform>(panel, "Reward"))
                .Set("collectionItemUIPrefab", item.gameObject).Set("collectionRewardUIPrefab", reward.gameObject)
                .Set("ItemSparkleYellow", Engine.NewPrefab("Sparkle"));
            CollectionPanel = panel.gameObject;

            var notice = Engine.NewPrefab("CollectionNotice").AddComponent<CollectionNotificationEventer>();
            // The events fire in time order. The VFX turns on at 0.3 s, the count updates at 0.6
            // s, the VFX is deleted at 2 s and the pane updates at 2.5 s.
            var clip = new AnimationClip { events = new[] { Event(0.3f, "TurnOnVFX"), Event(0.6f, "FireUpdateCount"), Event(2, "DeleteVfx"), Event(2.5f, "UpdatePane") } };
            notice.gameObject.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { clip } };
            CollectionNotice = notice.gameObject;

            // The collections window is built the same way as the encyclopedia window: a Canvas, a
            // Close button and a prototype wrapping the component.
            var window = Engine.NewPrefab("CollectionsWindow").AddComponent<CollectionWindow>();
            CollectionsWindow = ScriptableObject.CreateInstance<WindowPrototype>().Set("_prefab", (BaseWindow) window);
            Host.Scenes.HudButton(window.gameObject.AddComponent<Canvas>(), "Close", new CallCloseWindowCommandMessage(CollectionsWindow));
            // Toggle 0 shows the hobby collections, toggle i the collections of the i-th epoch.
            var eras = Build.Child<ToggleGroup>(window, "Eras");
            // The list order is the toggle index: Hobby is toggle 0 and Epoch1 is toggle 1.
            // Reordering the names changes which collections each toggle shows.
            var toggles = new List<Toggle>();
            foreach (var era in new[] { "Hobby", "Epoch1" })
            {
                // Every toggle joins the Eras group, so only one era is shown at a time. Each gets
                // a Background child.
                var toggle = Build.Child<Toggle>(eras, era);
                toggle.group = eras;
                Build.Child<Transform>(toggle, "Background");
                toggles.Add(toggle);
            }
            window.Set("collectionPanelPrefab", CollectionPanel).Set("container", Build.Child<RectTransform>(window, "Collections"))
                .Set("_toggles", toggles);

            // The tutorial window shows only the Mushrooms collection, in a single panel under its
            // Collection child.
            var tutorial = Engine.NewPrefab("TutorialCollectionWindow").AddComponent<TutorialCollectionWindow>();
            TutorialCollectionWindow = ScriptableObject.CreateInstance<WindowPrototype>().Set("_prefab", (BaseWindow) tutorial);
            Host.Scenes.HudButton(tutorial.gameObject.AddComponent<Canvas>(), "Close", new CallCloseWindowCommandMessage(TutorialCollectionWindow));
            tutorial.Set("collectionPanelPrefab", CollectionPanel).Set("container", Build.Child<RectTransform>(tutorial, "Collection"))
                .Set("_collectionPrototype", Mushrooms);
        }

        /// <summary>
        /// The reward has no currency rewards, only a single item reward. For example,
        /// ItemReward(12021, "15 монет", Coins, 15) gives proto 12021 named "Reward12021" with 15
        /// Coins.
        /// </summary>
        private static RewardPrototype ItemReward(int id, string title, GameAssetPrototype asset, int amount) =>
            Proto<RewardPrototype>(id, "Reward" + id, title).Set("_allRewards", new List<CurrencyReward>())
                .Set("_itemRewards", new List<RewardPrototype.ItemRewardData> { new RewardPrototype.ItemRewardData { _asset = asset, Amount = amount } });

        private static AnimationEvent Event(float time, string function) => new AnimationEvent { time = time, functionName = function };

        /// <summary>
        /// Each article is stored by its title in Articles and registered with Addressables under
        /// the guid "article-" + id, its title, and its age's label. For example, 12003 Усадьба
        /// becomes "article-12003" under "articles_second".
        /// </summary>
        private static void Article(int id, string title, Age age, Category category, string description, AudioClip voice)
        {
            var article = ScriptableObject.CreateInstance<WordArticleSO>();
            article.Initialize(id, title, title, description, Picture(title));
            article.name = title;
            article.Set("_guid", "article-" + id).Set("_age", age).Set("_category", category).Set("_soundClip", voice);
            // A second article with the same title would replace the first one here.
            Articles[title] = article;
            Addressables.RegisterAsset(article, article.Guid, title, ArticleLabels[age]);
        }

        /// <summary>A button of the encyclopedia's lists: a toggle, its title and the mark of unread articles.</summary>
        private static EncyclopediaButton ListButton(GameObject go, string title)
        {
            var button = go.AddComponent<EncyclopediaButton>();
            button.Toggle = go.AddComponent<Toggle>();
            var text = Build.Child<TextMeshProUGUI>(button, "Title");
            text.text = title;
            // The Unread child is the mark that the button shows for unread articles.
            return button.Set("title", text).Set("notify", Build.Child<Transform>(button, "Unread", false).gameObject);
        }
    }

    public static partial class Scenes
    {
        /// <summary>
        /// This relies on Content having been registered first, since it reads ArticleLabels,
        /// QuestLineAges and the two collections.
        /// </summary>
        static partial void BuildEncyclopediaManagers()
        {
            // The manager maps each age to its article label and each quest line to its age, using
            // the dictionaries built in RegisterEncyclopedia.
            Build.Root<EncyclopediaManager>("EncyclopediaManager").Set("_ageToAddressableLabel", Content.ArticleLabels)
                .Set("_questLineIdToAge", Content.QuestLineAges);
            // The collection manager knows the Mushrooms and Shells collections, in that order.
            Build.Root<CollectionManager>("CollectionManager")
                .Set("_referencesSO", ScriptableObject.CreateInstance<CollectionReferencesSO>().Set("_collections", new[] { Content.Mushrooms, Content.Shells }));
        }

        static partial void BuildEncyclopediaMainScene(Canvas hud)
        {
            // The Unread child on the HUD's encyclopedia button is the badge that
            // EncyclopediaButtonNotify shows for unread articles.
            var button = HudButton(hud, "Encyclopedia", new CallOpenWindowCommandMessage(Content.EncyclopediaWindow));
            button.gameObject.AddComponent<EncyclopediaButtonNotify>()
                .Set("notifyVisualDisplay", Build.Child<Transform>(button, "Unread", false).gameObject);
            HudButton(hud, "Collections", new CallOpenWindowCommandMessage(Content.CollectionsWindow));
            HudButton(hud, "TutorialCollection", new CallOpenWindowCommandMessage(Content.TutorialCollectionWindow));
            // The pop-up is a child of the HUD. It uses the notice frame as its container and the
            // shared collection panel prefab.
            Build.Child<CollectionNotifictation>(hud, "CollectionPopUp")
                .Set("container", Content.CollectionNotice).Set("collectionPanelPrefab", Content.CollectionPanel);
        }
    }
}
