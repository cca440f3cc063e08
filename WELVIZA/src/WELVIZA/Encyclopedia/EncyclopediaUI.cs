/*
 * An encyclopedia window with age navigation, category toggles and a pooled list of article
 * toggles, driven by EncyclopediaManager's static events. Initialize wires the age buttons to
 * OnAgeTabChanged and each child of the category container to OnCategorySelected. While enabled,
 * the window listens to OnAgeSelected, OnFillArticleList and OnArticleIsRead. Filling the list
 * refreshes every category's unread marker, reuses or creates article buttons, selects the first
 * one and makes the window visible. Category enum values also serve as indices into the category
 * buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WELVIZA.Messages;
using WELVIZA.Sounds;
using WELVIZA.Windows;
using SolroLix.Helpers;

namespace WELVIZA.Encyclopedia
{
    public class EncyclopediaUI : BaseWindow
    {
        /// <summary>
        /// Set to alpha 0 in OnEnable and to 1 once articles are filled, so the window appears only
        /// after it has content.
        /// </summary>
        [SerializeField] private CanvasGroup _parentCanvasGroup;
        
        [Header("Prefab: Article")]
        [SerializeField] EncyclopediaButton articleButtonPrefab;
        [Header("Button: Age")]
        [SerializeField] private Button prevAge;
        [SerializeField] private Button nextAge;
        [SerializeField] private TMP_Text titleAge;
        [SerializeField] private List<string> ageTitles;
        private List<EncyclopediaButton> categoryButtons = new List<EncyclopediaButton>();
        /// <summary>
        /// A pool that grows to the largest list seen and never shrinks. Extra buttons are
        /// deactivated instead of destroyed.
        /// </summary>
        private List<EncyclopediaButton> articleButtons = new List<EncyclopediaButton>();
        [Header("Button: Containers")] 
        [SerializeField] private GameObject categoryContainer;
        [SerializeField] private GameObject articleContainer;
        [SerializeField] private ToggleGroup articlesToggleGroup;
        [Header("Button: Data")]
        [SerializeField] private Button closeButton;
        [SerializeField] private bool stopSpeechOnClose;

        /// <summary>
        /// Shown when ageTitles has no entry for the age.
        /// </summary>
        private const string AGE_DEFAULT_NAME = "ЭПОХА";

        protected override void OnEnable()
        {
            base.OnEnable();
            
            EncyclopediaManager.OnAgeSelected += AgeSelected;
            EncyclopediaManager.OnFillArticleList += OnFillArticles;
            EncyclopediaManager.OnArticleIsRead += OnArticleIsRead;

            _parentCanvasGroup.alpha = 0;
        }

        protected override void OnDisable()
        {
            EncyclopediaManager.OnAgeSelected -= AgeSelected;
            EncyclopediaManager.OnFillArticleList -= OnFillArticles;
            EncyclopediaManager.OnArticleIsRead -= OnArticleIsRead;
            
            base.OnDisable();
        }

        public override void Close()
        {
            if (stopSpeechOnClose)
            {
                new EndDialogMessage().Publish();
            }
        
            base.Close();
        }

        private void AgeSelected(int index)
        {
            // Needs Initialize to have filled categoryButtons. Turning the toggle off and then on
            // forces onValueChanged(true), so OnCategorySelected fires for Category 0 after every
            // age change.
            var firstCategory = categoryButtons[0].Toggle;

            if (firstCategory.isOn)
            {
                firstCategory.isOn = false;
            }
                
            firstCategory.isOn = true;

            AgeTitleUpdate((Age) index);
        }

        private void OnArticleIsRead(EncyclopediaArticleSO article)
        {
            SetCategoryNotify(article.Category, SingletonMonoBehaviour<EncyclopediaManager>.Instance.IsHaveUnreadInCategory(article.Category));
        }

        /// <summary>
        /// Indexes buttons by enum value, so the container's child order must follow the Category
        /// order.
        /// </summary>
        private void SetCategoryNotify(Category category, bool flag)
        {
            categoryButtons[(int)category].SetNotifyState(flag);
            print(category + "   " + flag);
        }

        public override void Initialize()
        {
            base.Initialize();
            
            InitAgeButtons();
            
            InitCategoryButtons();
        }

        public void InitAgeButtons()
        {
            prevAge.onClick.AddListener(
                () =>
                {
                    // The age buttons only report a step of -1 or +1. The manager answers through
                    // OnAgeSelected.
                    EncyclopediaManager.OnAgeTabChanged?.Invoke(-1);
                }
            );
            nextAge.onClick.AddListener(
                () =>
                {
                    EncyclopediaManager.OnAgeTabChanged?.Invoke(1);
                }
            );
        }

        private void AgeTitleUpdate(Age age)
        {
            // Example: with three titles, ages 0–2 show their title, and age 3 or higher falls
            // back to the default name.
            if ((int)age >= ageTitles.Count)
            {
                titleAge.text = AGE_DEFAULT_NAME;
                return;
            }
            
            titleAge.text = ageTitles[(int)age];
        }

        private void InitCategoryButtons()
        {
            for (var i = 0; i < categoryContainer.transform.childCount; i++)
            {
                var button = categoryContainer.transform.GetChild(i).gameObject.GetComponent<EncyclopediaButton>();
                // Copies i so each listener captures its own index rather than the final loop
                // value.
                int index = i;
                
                button.Toggle = button.GetComponentInChildren<Toggle>();
                button.Toggle.onValueChanged.AddListener(delegate(bool value)
                {
                    if (value)
                    {
                        EncyclopediaManager.OnCategorySelected.Invoke((Category) index);
                    }
                });
                
                categoryButtons.Add(button);
            }
        }
        
        private void OnFillArticles(IEnumerable<(EncyclopediaArticleSO, bool)> articles)
        {
            RefreshCategoriesNotifiers();
            
            InitArticlesButtons(articles);

            _parentCanvasGroup.alpha = 1;
        }

        /// <summary>
        /// Reuses pooled buttons and creates only the shortfall, and both branches leave exactly as
        /// many buttons active as there are articles. With 5 buttons and 3 articles, difference
        /// becomes 2, and 5-2 leaves buttons 0–2 active. With 2 buttons and 4 articles, two are
        /// created, difference resets to 0 and all 4 stay active.
        /// </summary>
        private void InitArticlesButtons(IEnumerable<(EncyclopediaArticleSO, bool)> articles)
        {
            var articleCountInList = articles.Count();
            var difference = articleCountInList - articleButtons.Count;

            if (difference > 0)
            {
                for (var i = 0; i < difference; i++)
                {
                    var newArticleButton = Instantiate(articleButtonPrefab.gameObject, articleContainer.transform).GetComponent<EncyclopediaButton>();
                    articleButtons.Add(newArticleButton);
                    newArticleButton.Toggle = newArticleButton.GetComponent<Toggle>();
                    newArticleButton.Toggle.group = articlesToggleGroup;
                }

                difference = 0;
            }
            else
            {
                difference = Mathf.Abs(difference);
            }
            
            difference = articleButtons.Count - difference;
            
            for (var i = 0; i < articleButtons.Count; i++)
            {
                articleButtons[i].gameObject.SetActive(i < difference);
            }

            // With no articles, every button is hidden and OnArticleSelected is raised with null.
            if (articleCountInList == 0 || articleButtons.Count == 0)
            {
                EncyclopediaManager.OnArticleSelected?.Invoke(null);
                return;
            }

            int index = 0;
            
            foreach (var (article, isRead) in articles)
            {
                articleButtons[index].Init(article, isRead);

                var toggle = articleButtons[index].Toggle;
                // Reused toggles keep listeners from earlier fills, and removing them stops a
                // button from also selecting its previous article.
                toggle.onValueChanged.RemoveAllListeners();
                toggle.onValueChanged.AddListener(delegate(bool value)
                {
                    if (value)
                    {
                        EncyclopediaManager.OnArticleSelected.Invoke(article);
                    }
                });
                index++;
            }
            
            // Flips the first toggle. If it was off, it turns on and its listener selects the
            // first article.
            articleButtons[0].Toggle.isOn = !articleButtons[0].Toggle.isOn;
        }

        private void RefreshCategoriesNotifiers()
        {
            for (int i = 0; i < categoryButtons.Count; i++)
            {
                var category = (Category) i;
                SetCategoryNotify(category, SingletonMonoBehaviour<EncyclopediaManager>.Instance.IsHaveUnreadInCategory(category));
            }
        }
    }
}
