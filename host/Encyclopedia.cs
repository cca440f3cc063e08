// The encyclopedia's content and scenes: articles over two ages and two categories, registered with the
// Addressables stand-in under their age's label; the encyclopedia window; its manager; and in scene 194 the
// HUD button that opens the window, with the badge that shows unread articles.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using WELVIZA.Encyclopedia;
using WELVIZA.Messages;
using WELVIZA.Windows;

namespace Host
{
    public static partial class Content
    {
        public static WindowPrototype EncyclopediaWindow { get; private set; }

        /// <summary>The articles by title.</summary>
        public static Dictionary<string, WordArticleSO> Articles { get; } = new Dictionary<string, WordArticleSO>();

        /// <summary>The Addressables label of each age's articles; the other ages have none.</summary>
        public static SerializedDictionary<Age, string> ArticleLabels { get; private set; }

        static partial void RegisterEncyclopedia()
        {
            ArticleLabels = new SerializedDictionary<Age, string> { [Age.First] = "articles_first", [Age.Second] = "articles_second" };
            Articles.Clear();
            Article(1, "Крепость", Age.First, Category.Location, "Город за стеной из брёвен.", null);
            Article(2, "Кольчуга", Age.First, Category.Word, "Рубаха из железных колец.", AudioClip.Create("Кольчуга_voice", 3));
            Article(3, "Усадьба", Age.Second, Category.Location, "Дом с садом и хозяйством.", null);
            Article(4, "Перо", Age.Second, Category.Word, "Им писали чернилами.", AudioClip.Create("Перо_voice", 2));

            var window = Engine.NewPrefab("EncyclopediaWindow").AddComponent<EncyclopediaUI>();
            EncyclopediaWindow = ScriptableObject.CreateInstance<WindowPrototype>().Set("_prefab", (BaseWindow) window);
            Host.Scenes.HudButton(window.gameObject.AddComponent<Canvas>(), "Close", new CallCloseWindowCommandMessage(EncyclopediaWindow));

            // Child i of the categories is Category i.
            var categories = Build.Child<ToggleGroup>(window, "Categories");
            foreach (var (category, title) in new[] { (Category.Location, "Места"), (Category.Character, "Персонажи"), (Category.Item, "Предметы"), (Category.Word, "Слова") })
                ListButton(Build.Child<Transform>(categories, category.ToString()).gameObject, title).Toggle.group = categories;
            var articles = Build.Child<ToggleGroup>(window, "Articles");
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

            var view = Build.Child<EncyclopediaArticle>(window, "Article");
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

        private static void Article(int id, string title, Age age, Category category, string description, AudioClip voice)
        {
            var article = ScriptableObject.CreateInstance<WordArticleSO>();
            article.Initialize(id, title, title, description, Picture(title));
            article.name = title;
            article.Set("_guid", "article-" + id).Set("_age", age).Set("_category", category).Set("_soundClip", voice);
            Articles[title] = article;
            Addressables.RegisterAsset(article, article.Guid, title, ArticleLabels[age]);
        }

        private static Sprite Picture(string name)
        {
            var sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), Vector2.one / 2);
            sprite.name = name;
            return sprite;
        }

        /// <summary>A button of the encyclopedia's lists: a toggle, its title and the mark of unread articles.</summary>
        private static EncyclopediaButton ListButton(GameObject go, string title)
        {
            var button = go.AddComponent<EncyclopediaButton>();
            button.Toggle = go.AddComponent<Toggle>();
            var text = Build.Child<TextMeshProUGUI>(button, "Title");
            text.text = title;
            return button.Set("title", text).Set("notify", Build.Child<Transform>(button, "Unread", false).gameObject);
        }
    }

    public static partial class Scenes
    {
        static partial void BuildEncyclopediaManagers()
        {
            Build.Root<EncyclopediaManager>("EncyclopediaManager").Set("_ageToAddressableLabel", Content.ArticleLabels);
        }

        static partial void BuildEncyclopediaMainScene(Canvas hud)
        {
            var button = HudButton(hud, "Encyclopedia", new CallOpenWindowCommandMessage(Content.EncyclopediaWindow));
            button.gameObject.AddComponent<EncyclopediaButtonNotify>()
                .Set("notifyVisualDisplay", Build.Child<Transform>(button, "Unread", false).gameObject);
        }
    }
}
