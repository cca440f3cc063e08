/*
 * Runs a quiz mini-game in which each round shows an encyclopedia article as a picture or as its
 * description and builds four candidate titles, one of them the article's. Entering the game loads
 * the article assets, and choosing a difficulty starts a run of QuestionCount rounds. A correct
 * pick raises the reward level one step, while a wrong pick or the end of the 15 second timer
 * lowers it by the difficulty's NumberOfLevelsDown. After the last round Win is called, and coins
 * and points are read from the reward at the level reached. A TutorialManager forces known
 * questions and holds the timer back until its tutorial is complete, and any opened window pauses
 * the timer.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using UnityEngine.UI;
using SolroLix.Extensions;
using WELVIZA.Architecture.Addressables;
using WELVIZA.Encyclopedia;
using WELVIZA.Messages;
using WELVIZA.Tutorial;

namespace WELVIZA.Quiz
{
    public class QuizManager : MasterMiniGameManager
    {
        private const int COUNT_ANSWERS = 4;
        private const string QUESTION_PANEL_NAME = "QuestionPanel";
        private const string QUESTION_IMAGE_NAME = "QuestionImage";
        private const int ROUND_TIME = 15;
        private const int TUTORIAL_QUESTION_NUMBER1 = 1;
        private const int TUTORIAL_QUESTION_NUMBER2 = 0;

        [SerializeField] private QuizReferencesCollectionSO _referencesCollectionSO;
        [SerializeField] private GameObject _rootObj;
        [SerializeField] private GameObject _questionPanel;
        [SerializeField] private QuizAnswerPanel[] _answerPanels;
        [SerializeField] private QuizRewardPanel _prefabRewardPanel;
        [SerializeField] private QuizIndicator _prefabIndicator;
        [SerializeField] private QuizTimer _timer;
        [SerializeField] private Image _questionImage;
        [SerializeField] private TMP_Text _questionText;

        /// <summary>
        /// Answer titles for the current round, already passed through RemoveStressSymbol;
        /// SetAnswerValues empties the list as it hands titles to panels.
        /// </summary>
        private List<string> _answers = new List<string>();
        private List<QuizIndicator> _indicators = new List<QuizIndicator>();
        private List<QuizRewardPanel> _rewardPanels = new List<QuizRewardPanel>();
        private IDisposable[] _disposables;
        private IEnumerable<EncyclopediaArticleSO> _articles;
        /// <summary>
        /// The round's correct article; EndRound clears it so the next round picks a new one.
        /// </summary>
        private EncyclopediaArticleSO _questionArticle;
        /// <summary>
        /// _roundCount indexes the indicators by round. _levelCount indexes the reward panels and
        /// Rewards and is kept in 0..QuestionCount-1.
        /// </summary>
        private int _roundCount;
        private int _levelCount;
        private QuizDifficultySO _difficulty;
        private TutorialManager _tutorialManager;

        protected override void Start()
        {
            base.Start();
            // The tutorial progress id is UniqId, a hash of the type name.
            _tutorialManager = gameObject.GetComponent<TutorialManager>().Initialize(UniqId);
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // All three subscriptions live only while the component is enabled; OnDisable disposes
            // them.
            _disposables = new IDisposable[]
            {
                MessageUtility.Subscribe<WindowOpenedMessage>(OnMessage),
                MessageUtility.Subscribe<WindowClosedMessage>(OnMessage),
                MessageUtility.Subscribe<TimerIsEndedMessage>(OnMessage)
            };
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            _disposables?.Dispose();
            _disposables = null;
        }

        protected override void StartGame(int difficultyIndex)
        {
            // A level picked before the articles have loaded starts once they are in.
            if (_articles == null)
            {
                UniTask.WaitUntil(() => _articles != null).GetAwaiter().OnCompleted(() => StartGame(difficultyIndex));
                return;
            }

            base.StartGame(difficultyIndex);

            // The cast requires the chosen difficulty to be a QuizDifficultySO. _difficulty must
            // be set before the indicators and reward panels are built, because their counts come
            // from QuestionCount.
            _difficulty = (QuizDifficultySO)_baseDifficulty;
            _roundCount = 0;
            _levelCount = 0;

            CreateIndicators();
            CreateRewardPanels();
            // Three tutorial steps are chained, each later one passed as the callback of the step
            // before it.
            _tutorialManager.ShowTutorial(() => { _tutorialManager.ShowTutorial(() => { _tutorialManager.ShowTutorial(null); }); });
            StartRound();
        }

        protected override void OnEnterGame()
        {
            base.OnEnterGame();
            // Fire-and-forget: StartGame reads _articles, so a game waits for the load to finish.
            LoadArticlesAsync().Forget();
        }

        protected override void OnExitGame()
        {
            base.OnExitGame();

            // The references are released only when articles were loaded. Clearing _articles makes
            // LoadArticlesAsync load them again on the next entry.
            if (_articles != null)
            {
                _articles = null;
                _referencesCollectionSO.AvailableArticlesReferences.Release();
            }
        }

        private async UniTask LoadArticlesAsync()
        {
            // A call made while articles are still loaded returns at once, without loading twice.
            if (_articles != null)
            {
                return;
            }

            _articles = await _referencesCollectionSO.AvailableArticlesReferences.LoadAsync<EncyclopediaArticleSO>();
        }

        private void StartRound()
        {
            SetQuestion();
            SetAnswerValues();

            // The timer is reset to ROUND_TIME every round but starts here only once the tutorial
            // is complete. Otherwise the callback in ShowTutorialForAnswerCorrectly starts it.
            _timer.Init(ROUND_TIME);

            if (_tutorialManager.IsCompletedTutorial())
            {
                _timer.StartTimer();
            }

            TryShowTutorialForAnswerCorrectly();
        }

        private void SetQuestion()
        {
            SelectQuestionAndAnswers();

            _questionImage.gameObject.SetActive(false);
            _questionText.gameObject.SetActive(false);

            // Random.Range with int bounds excludes the maximum, so the type is 0 (picture) or 1
            // (description).
            int questionType = UnityEngine.Random.Range(0, 2);

            // Before tutorial step 4 the question is always text; after that step, until the
            // tutorial is complete, it is always a picture.
            if (!_tutorialManager.IsCompletedTutorialStep(4))
            {
                questionType = TUTORIAL_QUESTION_NUMBER1;
            }
            else if (!_tutorialManager.IsCompletedTutorial())
            {
                questionType = TUTORIAL_QUESTION_NUMBER2;
            }

            if (questionType == 0)
            {
                _questionImage.gameObject.SetActive(true);
                _questionImage.sprite = _questionArticle.Sprite;
            }
            else
            {
                _questionText.gameObject.SetActive(true);
                _questionText.text = _questionArticle.Description;
            }
        }

        private void SelectQuestionAndAnswers()
        {
            // Gathers four titles: an optional tutorial question, then picks of the same age and
            // category until there are three, then one more of the same category at any age.
            // Without a tutorial question the loop runs 3 times and its first pick becomes the
            // question; with one it runs 3 - 1 = 2 times.
            _answers.Clear();

            SelectQuestionTutorial();

            // The random age and category are used only when no question article is set yet. The
            // loop's first pick then becomes the question, so the distractors are drawn from its
            // age and category.
            Age randomAge = (Age)UnityEngine.Random.Range(0, Enum.GetValues(typeof(Age)).Length);
            Category randomCategory = (Category)UnityEngine.Random.Range(0, Enum.GetValues(typeof(Category)).Length);

            Age age = _questionArticle.IsNullOrDefault() ? randomAge : _questionArticle.Age;
            Category category = _questionArticle.IsNullOrDefault() ? randomCategory : _questionArticle.Category;

            // Where is deferred, so this filter sees titles added during the loop, and each pick
            // skips titles already in _answers.
            var articlesByAgeAndCategory = _articles.Where(a => a.Category == category && a.Age == age && !ContainsInAnswers(a));

            var questionStrings = _answers.Count;
            var countAnswers = COUNT_ANSWERS - 1;

            for (int i = 0; i < countAnswers - questionStrings; i++)
            {
                var article = articlesByAgeAndCategory.Where(a => !ContainsInAnswers(a)).GetRandom();

                // When no unused article of that age and category is left, any unused article is
                // taken instead.
                if (article == null)
                {
                    article = _articles.Where(a => !ContainsInAnswers(a)).GetRandom();
                }

                if (_questionArticle == null)
                {
                    _questionArticle = article;
                }

                _answers.Add(RemoveStressSymbol(article.Title));
            }

            // The last answer only has to share the category, with the same fallback to any unused
            // article.
            var randomArticle = _articles.Where(a => a.Category == category && !ContainsInAnswers(a)).GetRandom();

            if (randomArticle == null)
            {
                randomArticle = _articles.Where(a => !ContainsInAnswers(a)).GetRandom();
            }

            _answers.Add(RemoveStressSymbol(randomArticle.Title));
        }

        private void SelectQuestionTutorial()
        {
            if (!_tutorialManager.IsCompletedTutorialStep(4))
            {
                // The tutorial uses fixed articles by list position: index 1 before step 4 and
                // index 0 after it. The question's title goes first, at index 0 of _answers.
                _questionArticle = _articles.ToList()[TUTORIAL_QUESTION_NUMBER1];
            }
            else if (!_tutorialManager.IsCompletedTutorial())
            {
                _questionArticle = _articles.ToList()[TUTORIAL_QUESTION_NUMBER2];
            }
            else
            {
                return;
            }

            _answers.Add(RemoveStressSymbol(_questionArticle.Title));
        }

        private bool ContainsInAnswers(EncyclopediaArticleSO article)
        {
            return _answers.Contains(RemoveStressSymbol(article.Title));
        }

        private string RemoveStressSymbol(string text)
        {
            // Titles are compared only after this character is removed, so the question title and
            // the answer strings match in the same form.
            return text.Replace("́", "");
        }

        private void CreateIndicators()
        {
            this.CreateObjectsAndAddInList(_prefabIndicator, QuestionCount(), _indicators);
        }

        private void CreateRewardPanels()
        {
            this.CreateObjectsAndAddInList(_prefabRewardPanel, QuestionCount(), _rewardPanels);

            for (int i = 0; i < _rewardPanels.Count; i++)
            {
                // Rewards has exactly QuestionCount entries, one ladder step each.
                _rewardPanels[i].Initialize(_difficulty.Rewards[i].Coins);
            }
        }

        /// <summary>
        /// The prefab is a template object in the scene. It is switched on so that clones start
        /// active, earlier clones in the list are destroyed, count new clones are made under its
        /// parent, and the template is switched off again.
        /// </summary>
        private void CreateObjectsAndAddInList<T>(T prefab, int count, List<T> list) where T : MonoBehaviour
        {
            prefab.gameObject.SetActive(true);

            foreach (var currentItem in list)
            {
                Destroy(currentItem.gameObject);
            }

            list.Clear();

            Transform parent = prefab.transform.parent;
            GameObject itemPrefab = prefab.gameObject;

            for (int i = 0; i < count; i++)
            {
                list.Add(Instantiate(itemPrefab, parent).GetComponent<T>());
            }

            prefab.gameObject.SetActive(false);
        }

        private void SetAnswerValues()
        {
            string questionString = RemoveStressSymbol(_questionArticle.Title);

            foreach (var answerPanel in _answerPanels)
            {
                // Each panel takes a random remaining title and removes it, so no title is shown
                // twice. During the tutorial, the panel served while all four titles remain gets
                // index 0, the tutorial question.
                int index = UnityEngine.Random.Range(0, _answers.Count);

                if (!_tutorialManager.IsCompletedTutorial())
                {
                    if(_answers.Count == COUNT_ANSWERS)
                    {
                        index = 0;
                    }
                }

                string answerString = _answers[index];
                _answers.Remove(answerString);

                // The correct panel is the one whose title equals the question's stripped title,
                // and each panel gets the handler that matches its answer.
                if (answerString == questionString)
                {
                    answerPanel.Initialize(answerString, true);
                    answerPanel.OnClickedButton += AnswerCorrectly;
                }
                else
                {
                    answerPanel.Initialize(answerString, false);
                    answerPanel.OnClickedButton += AnswerInCorrectly;
                }
            }
        }

        private void AnswerCorrectly(QuizAnswerPanel answerPanel)
        {
            // The handler removes itself from the clicked panel.
            answerPanel.OnClickedButton -= AnswerCorrectly;

            _indicators[_roundCount].ShowCorrectLight();
            _rewardPanels[_levelCount].HideLight();
            // The level is capped at the top step. For example, with 5 questions the level stays
            // in the range 0..4, so Rewards and _rewardPanels are indexed up to 4.
            _levelCount += 1;

            if (_levelCount >= QuestionCount())
            {
                _levelCount = QuestionCount() - 1;
            }

            // A correct answer given before tutorial step 4 calls CompleteTutorial.
            if (!_tutorialManager.IsCompletedTutorialStep(4))
            {
                _tutorialManager.CompleteTutorial();
            }

            EndRound();
        }

        private void TryShowTutorialForAnswerCorrectly()
        {
            // Runs only in the stretch after tutorial step 4 and before tutorial completion, where
            // StartRound left the timer stopped.
            if (_tutorialManager.IsCompletedTutorial())
            {
                return;
            }

            if (!_tutorialManager.IsCompletedTutorialStep(4))
            {
                return;
            }

            ShowTutorialForAnswerCorrectly();
        }

        private void ShowTutorialForAnswerCorrectly()
        {
            // Three tutorial steps run in a row; after the last one the timer starts only if the
            // tutorial is complete by then.
            _tutorialManager.ShowTutorial(() =>
            {
                _tutorialManager.ShowTutorial(() =>
                {
                    _tutorialManager.ShowTutorial(() =>
                    {

                        if (_tutorialManager.IsCompletedTutorial())
                        {
                            _timer.StartTimer();
                        }
                    });
                });
            });
        }

        private void AnswerInCorrectly(QuizAnswerPanel answerPanel)
        {
            answerPanel.OnClickedButton -= AnswerInCorrectly;

            LoseRound();
        }

        private void LoseRound()
        {
            // Lights the round's indicator and the current reward panel for a miss, then lowers
            // the level. For example, with NumberOfLevelsDown 2 a level of 3 becomes 1, while a
            // level of 1 becomes -1 and is floored to 0.
            _indicators[_roundCount].ShowIncorrectLight();
            _rewardPanels[_levelCount].ShowLightForInCorrectlyAnswer();
            _levelCount -= _difficulty.NumberOfLevelsDown;

            if (_levelCount < 0)
            {
                _levelCount = 0;
            }

            EndRound();
        }

        private void EndRound()
        {
            _timer.FinishTimer();
            // The reward panel at the new level is lit; once the rounds played equal
            // QuestionCount, Win is called instead of a new round.
            _rewardPanels[_levelCount].ShowLightForCorrectlyAnswer();
            _roundCount += 1;
            // Clearing the question lets the next SelectQuestionAndAnswers choose a fresh one.
            _questionArticle = null;

            if (_roundCount == QuestionCount())
            {
                Win();
            }
            else
            {
                StartRound();
            }
        }

        private void OnMessage(WindowOpenedMessage message)
        {
            // Any opened window hides the quiz and stops the timer; the difficulty window also
            // shows two tutorial steps.
            _rootObj.SetActive(false);
            PauseGame();

            if (message.Window is MasterMiniGameDifficultyWindow)
            {
                _tutorialManager.ShowTutorial(() => { _tutorialManager.ShowTutorial(null); });
            }
        }

        private void OnMessage(WindowClosedMessage message)
        {
            // Closing a window shows the quiz again, and the timer restarts only when the tutorial
            // is complete.
            _rootObj.SetActive(true);
            PlayGame();
        }

        private void OnMessage(TimerIsEndedMessage message)
        {
            // Running out of time counts as a wrong answer.
            LoseRound();
        }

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

        private int QuestionCount()
        {
            return _difficulty.QuestionCount;
        }

        protected override int CalculateCoins()
        {
            // Coins and points come from the reward at the current level, so after the last round
            // they reflect the level reached.
            return _difficulty.Rewards[_levelCount].Coins;
        }

        protected override int CalculatePoints()
        {
            return _difficulty.Rewards[_levelCount].Points;
        }

        protected override Networking.Helpers.LeaderBoardRequestHelper.LeaderBoardGame GetLeaderBoardGame()
        {
            return Networking.Helpers.LeaderBoardRequestHelper.LeaderBoardGame.Quiz;
        }

        /// <summary>
        /// Animator.StringToHash returns the same int for the same type name, so this id does not
        /// change between runs.
        /// </summary>
        private int UniqId => Animator.StringToHash(GetType().ToString());

        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();

            // Missing references are filled from the hierarchy. The question text is searched for
            // under the question panel, so that panel is resolved first.
            if (_answerPanels.IsNullOrDefault())
            {
                _answerPanels = gameObject.GetComponentsInChildren<QuizAnswerPanel>();
            }

            if (_questionPanel.IsNullOrDefault())
            {
                _questionPanel = transform.FindChildRecursive(QUESTION_PANEL_NAME).gameObject;
            }

            if (_questionImage.IsNullOrDefault())
            {
                _questionImage = transform.FindChildRecursive(QUESTION_IMAGE_NAME).GetComponent<Image>();
            }

            if (_questionText.IsNullOrDefault())
            {
                _questionText = _questionPanel.GetComponentInChildren<TextMeshProUGUI>();
            }

            if (_prefabRewardPanel.IsNullOrDefault())
            {
                _prefabRewardPanel = gameObject.GetComponentInChildren<QuizRewardPanel>();
            }

            if (_prefabIndicator.IsNullOrDefault())
            {
                _prefabIndicator = gameObject.GetComponentInChildren<QuizIndicator>();
            }
        }
    }
}
