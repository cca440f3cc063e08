/*
 * A word-search mini-game. Entering the game loads encyclopedia articles, and picking a difficulty
 * draws target words from their titles. Each word is written left to right into its own row of a
 * character grid, and the empty cells get filler letters. Cells and picture panels are then
 * spawned. Pointer messages build a selection along one row, which is judged against the remaining
 * words. Timer-end and window messages lose or pause the game. StartGame needs the articles loaded
 * and must run GenerateRightWords, GenerateField and Spawner in that order, because each reads
 * what the previous one built. A first-time player gets a fixed tutorial word in row 0 and a
 * stopped timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;
using SolroLix.Helpers;
using Spine.Unity;
using UnityEngine.UI;
using WELVIZA.Epochs;
using WELVIZA.Encyclopedia;
using WELVIZA.Encyclopedia.ArticleClient;
using WELVIZA.Messages;
using WELVIZA.Networking.Helpers;
using WELVIZA.Tutorial;
using WELVIZA.Windows;
using Random = UnityEngine.Random;

public class FindWordsManager : MasterMiniGameManager, IArticleClient
{
	/// <summary>
	/// Padding added to the grid's size to size the main plate in Spawner: horizontal here,
	/// vertical in OFFSET_Y.
	/// </summary>
	private const int OFFSET_X = 63;
	private const int OFFSET_Y = 112;

	private const string ANIMATION_CORRECT_WORD = "emote_yes";
	private const string ANIMATION_INCORRECT_WORD = "emote_no";
	private const string ANIMATION_IDLE = "idle";
	/// <summary>
	/// Compared against titles that were lowercased and had the diacritic removed, so it must be
	/// written in that same form.
	/// </summary>
	private const string TUTORIAL_WORD = "береста";

	[SerializeField]
	private FindWordsItem _itemPrefab;

	[SerializeField]
	private UIPanelItems _itemPanelPrefab;

	[SerializeField]
	private UIPanelState _uiPanelState;

	[SerializeField]
	private GameObject _rootObj;

	[SerializeField]
	private GameObject _mainPlate;

	[SerializeField]
	private SOProbabilityWord _probabilityWord;

	[SerializeField]
	private Transform _transformParentPanelItems;

	[SerializeField]
	private Transform _transformGridControl;

	[SerializeField]
	private SkeletonGraphic _catSkeletonGraphic;

	private List<UIPanelItems> _listPanelItem = new List<UIPanelItems>();
	/// <summary>
	/// Cells of the current drag in the order they were entered; they are sorted by column only
	/// when the selection is judged.
	/// </summary>
	private List<FindWordsItem> _word = new List<FindWordsItem>();

	/// <summary>
	/// Index-aligned with _listArticles: slot i holds the converted title of article i, and
	/// SpawnItemsPanel pairs them by that index.
	/// </summary>
	private List<string> _listRightWords = new List<string>();
	private List<EncyclopediaArticleSO> _listArticles = new List<EncyclopediaArticleSO>();
	private int _countWords;
	private SODifficulty _difficulty;

	/// <summary>
	/// Indexed [row, column]; the default char 0 marks a cell not yet filled, which GenerateField
	/// later replaces with filler.
	/// </summary>
	private char[,] _gameField;

	// Необходим для фиксации события срабатывания Up в методе OnEndWordSelection().
	// Если true, значит было сработано событие Up (нажата ЛКМ).
	private bool _isStartSelect;
	private TutorialManager _tutorialManager;

	/// <summary>
	/// Pool for every grid cell not covered by a target word.
	/// </summary>
	private List<char> _trashSymbols = new List<char>()
	{
		'ё',
		'ж',
		'ъ',
		'х',
		'ф',
		'й',
		'э',
		'ч',
		'щ',
		'б',
		'ц',
		'з',
		'ю',
		'г',
		'ш',
		'ь'
	};

	/// <summary>
	/// Null means the articles are not loaded yet; StartGame waits on this, and OnExitGame resets
	/// it so the next entry waits for a fresh load.
	/// </summary>
	private EncyclopediaArticleSO[] _loadedArticles;
	private IDisposable[] _disposables;

	/// <summary>
	/// Hash of the runtime type name, so every instance of this class shares one tutorial key.
	/// </summary>
	private int UniqId => Animator.StringToHash(GetType().ToString());

	protected override void Start()
	{
		base.Start();

		_tutorialManager = gameObject
			.GetComponent<TutorialManager>()
			.Initialize(UniqId);
		// The cat stays hidden during the tutorial; the callback passed in SelectedCorrectWord
		// shows it again.
		if (!_tutorialManager.IsCompletedTutorial()) {
			_catSkeletonGraphic.gameObject
				.SetActive(false);
		}
	}

	protected override void StartGame(int difficultyIndex)
	{
		// A level picked before the articles have loaded starts once they are in.
		if (_loadedArticles == null) {
			// Polls until LoadArticlesAsync fills _loadedArticles, then re-enters StartGame with
			// the same difficulty index.
			UniTask.WaitUntil(() => _loadedArticles != null).GetAwaiter().OnCompleted(() => StartGame(difficultyIndex));
			return;
		}

		base.StartGame(difficultyIndex);

		_difficulty = (SODifficulty)_baseDifficulty;
		_countWords = 0;
		_uiPanelState.Init(_difficulty);
		if (!_tutorialManager.IsCompletedTutorial()) {
			// The timer stays stopped while the tutorial runs; the timer is only started from the
			// tutorial callback or from PlayGame once the tutorial is done.
			_uiPanelState.Timer.StopTimer();
		}

		// The order matters: the field needs the word list, and the spawner needs both the field
		// and the word list.
		GenerateRightWords();
		GenerateField();
		Spawner();
	}

	protected override void OnEnterGame()
	{
		base.OnEnterGame();
		LoadArticlesAsync().Forget();
	}

	protected override void OnExitGame()
	{
		base.OnExitGame();
		_loadedArticles = null;
		this.ReleaseArticles();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// OnDisable disposes these four subscriptions, so no handler runs while the object is
		// disabled.
		_disposables = new IDisposable[]
		{
			MessageUtility
				.Subscribe<FindWordsInteractObjectMessage>(OnMessage),
			MessageUtility
				.Subscribe<TimerIsEndedMessage>(OnMessage),
			MessageUtility
				.Subscribe<WindowOpenedMessage>(OnMessage),
			MessageUtility
				.Subscribe<WindowClosedMessage>(OnMessage),
		};
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		_disposables?.Dispose();
		_disposables = null;
	}

	private void OnMessage(FindWordsInteractObjectMessage message)
	{
		OnInteractObject(message.WordsItem, message.WordInteract);
	}

	private void OnMessage(TimerIsEndedMessage message)
	{
		Lose();
	}

	private void OnMessage(WindowOpenedMessage message)
	{
		OnOpenedWindow(message.Window);
		DifficultyWindowShowTutorial(message.Window);
	}

	private void OnMessage(WindowClosedMessage message)
	{
		OnClosedWindow(message.Window);
		DifficultyWindowShowNextTutorial(message.Window);
	}

	private void DifficultyWindowShowTutorial(BaseWindow window)
	{
		// Only the difficulty window drives tutorial steps here; opening it chains two
		// ShowTutorial calls, and closing it chains three.
		if (window is not MasterMiniGameDifficultyWindow)
			return;
		
		_tutorialManager.ShowTutorial(() => {
			_tutorialManager
				.ShowTutorial(null);
		});
	}

	private void DifficultyWindowShowNextTutorial(BaseWindow window)
	{
		if (window is not MasterMiniGameDifficultyWindow)
			return;
		
		_tutorialManager.ShowTutorial(() => {
			_tutorialManager.ShowTutorial(() => {
				_tutorialManager
					.ShowTutorial(null);
			});
		});
	}

	private async UniTask LoadArticlesAsync()
	{
		var articles = await this.LoadAllArticlesAsync();
		// Keeps only single-token, non-empty titles with a picture, because a word must fit in one
		// grid row and its panel shows the sprite.
		_loadedArticles = articles
			.Where(article => !article.Title.Contains(" ") && article.Title != "" && article.Sprite != null)
			.ToArray();
	}

	private void GenerateRightWords()
	{
		var epochControllers = SingletonMonoBehaviour<EpochManager>.Instance.GetAllControllers();

		// The first controller is the fallback when no non-inactive epoch follows a completed one.
		var lastOpenAge = epochControllers.First();
		var wasClosedAge = false;
		//находит наиболее продвинутый открытый период
		foreach (var epoch in epochControllers) {
			// Records that a completed epoch has been passed, so the next epoch with any status
			// above Inactive becomes the most advanced open one.
			if (epoch.Status == WELVIZA.QuestSystem.Status.Completed)
				wasClosedAge = true;
			else if (wasClosedAge && epoch.Status > WELVIZA.QuestSystem.Status.Inactive) {
				lastOpenAge = epoch;
				break;
			}
		}

		// Словарь величин, количество экзмепляров статей каждой эпохи.
		var wordCountByAge = new Dictionary<Age, int>();
		// Covers the completed epochs plus the chosen open one.
		var epochQueueToComplete = epochControllers
			.Where(epoch => epoch.Status == WELVIZA.QuestSystem.Status.Completed || epoch.Id == lastOpenAge.Id);

		var probabilityByAge = new Dictionary<Age, int>();
		//вычисляет количество слов в зависимости от доступных слов и вероятностей вероятность появляемости слова
		foreach (var epoch in epochQueueToComplete)
		{
			// Several epochs may map to the same age; a later one then overwrites that age's
			// probability.
			var probability = _probabilityWord.GetProbability(lastOpenAge.Id, epoch.Id, out var age);
			probabilityByAge[age] = probability;
			wordCountByAge[age] = 0;
		}
		// Only Age.First ends up with a nonzero count, equal to the difficulty's word count; the
		// loop above sets every other age to zero, and the probabilities in probabilityByAge are
		// not read later.
		wordCountByAge[Age.First] = _difficulty.CountWords;
		
		// Caps the title length by MaxLengthWord; GenerateField also needs each word to be no
		// longer than CountColumns.
		var sortedArticles = _loadedArticles.Where(article => article.Title.Length <= _difficulty.MaxLengthWord)
			.ToArray();

		_listRightWords.Clear();
		_listArticles.Clear();

		foreach (var ageWordCount in wordCountByAge)
		{
			var countWord = ageWordCount.Value;
			var age = ageWordCount.Key;
			var wordsByAge = sortedArticles.Where(article => article.Age == age);
			for (int i = 0; i < countWord; i++)
			{
				// Candidates are rebuilt before each draw without the words already chosen, so no
				// word repeats. For example, five candidates leave three after two picks.
				var wordsOfSameAgeByEpochs = wordsByAge.Where(article => !_listRightWords.Contains(ConvertingTextIntoWord(article.Title)))
					.ToList();
				var randomIndex = UnityEngine.Random.Range(0, wordsOfSameAgeByEpochs.Count);
				_listArticles.Add(wordsOfSameAgeByEpochs[randomIndex]);
				_listRightWords.Add(ConvertingTextIntoWord(wordsOfSameAgeByEpochs[randomIndex].Title));
			}
		}

		// A first-time player always gets the tutorial word in slot 0: a drawn one is swapped
		// there, else it overwrites slot 0; GenerateField relies on this slot to skip row 0.
		var tutorialIndex = _listRightWords.IndexOf(TUTORIAL_WORD);
		if (!_tutorialManager.IsCompletedTutorial() &&
		    tutorialIndex != 0) {
			// When the tutorial word was not drawn, its article is looked up among the
			// length-filtered articles.
			var tutorialArticle = tutorialIndex > 0 ? _listArticles[tutorialIndex] : sortedArticles
				.FirstOrDefault(article => ConvertingTextIntoWord(article.Title) == TUTORIAL_WORD);
			if (tutorialIndex > 0) {
				// Swapping moves the word previously in slot 0 into the tutorial word's old slot,
				// so the number of words stays the same.
				_listArticles[tutorialIndex] = _listArticles[0];
				_listRightWords[tutorialIndex] = _listRightWords[0];
			}
			_listArticles[0] = tutorialArticle;
			_listRightWords[0] = TUTORIAL_WORD;
		}
	}

	/// <summary> Конвертация текста в слово без диакритических знаков. </summary>
	private string ConvertingTextIntoWord(string text)
	{
		// Lowercasing and removing the diacritic make titles compare equal to the plain letters
		// placed in the grid and gathered by selection.
		string word = text.ToLower();
		word = word.Replace("́", "");
		return word;
	}

	private void GenerateField()
	{
		//обнуление массива, вывод игрового поля в зависимости ют данных сложности
		_gameField = new char[_difficulty.CountLines, _difficulty.CountColumns];
		// Holds the free row indices; each placed word consumes one row, so the number of words
		// must not exceed CountLines.
		List<int> list = new();

		for (int i = 0; i < _difficulty.CountLines; i++) {
			list.Add(i);
		}

		int indexStart = 0;

		if (!_tutorialManager.IsCompletedTutorial())
		{
			// Row 0 is reserved: AddTutorialWord writes slot 0's word there, so the placement loop
			// starts at slot 1.
			indexStart = 1;
			AddTutorialWord();
			list.Remove(0);
		}

		for (int i = indexStart; i < _listRightWords.Count; i++) {
			int index = Random.Range(0, list.Count);
			int index_i = list[index];
			//ограничить количество слов в зависимости от количества столбцов(длины)
			int index_j = Random.Range(0,
				_difficulty.CountColumns - _listRightWords[i].Length + 1);
			for (int j = 0; j < _listRightWords[i].Length; j++) {
				_gameField[index_i, j + index_j] = _listRightWords[i][j];
			}

			list.Remove(index_i);
		}

		for (int i = 0; i < _difficulty.CountLines; i++) {
			for (int j = 0; j < _difficulty.CountColumns; j++) {
				if (_gameField[i, j] == 0) {
					int index = Random.Range(0, _trashSymbols.Count);
					_gameField[i, j] = _trashSymbols[index];
				}
			}
		}
	}

	private void AddTutorialWord()
	{
		var tutorialBirchBarkStartIndex = 1;
		for (int j = 0; j < TUTORIAL_WORD.Length; j++)
		{
			// Writes from column 1, so a 7-letter word covers columns 1–7 and needs at least 8
			// columns.
			_gameField[0, j + tutorialBirchBarkStartIndex] = TUTORIAL_WORD[j];
		}
	}

	private void Spawner()
	{
		Rect rect = _transformGridControl.GetComponent<RectTransform>().rect;

		// Cells are square, sized by the tighter axis. For a 800×600 rect with 10 columns and 8
		// lines, min(80, 75) = 75 gives a 750×600 grid and an 813×712 plate.
		float cellSize = Math.Min(rect.width / _difficulty.CountColumns,
			rect.height / _difficulty.CountLines);
		_transformGridControl.GetComponent<GridLayoutGroup>().cellSize = new Vector2(cellSize, cellSize);
		_transformGridControl.GetComponent<RectTransform>().sizeDelta =
			new Vector2(cellSize * _difficulty.CountColumns, cellSize * _difficulty.CountLines);

		_mainPlate.GetComponent<RectTransform>().sizeDelta = new Vector2(
			cellSize * _difficulty.CountColumns + OFFSET_X,
			cellSize * _difficulty.CountLines + OFFSET_Y
		);

		// Unity defers Destroy to the end of the frame, so the index loop in DestroyFragments
		// still sees every old child while removing them.
		DestroyFragments();
		for (int i = 0; i < _difficulty.CountLines; i++) {
			for (int j = 0; j < _difficulty.CountColumns; j++) {
				SpawnFragment(i, j);
			}
		}

		DestroyItemsPanel();
		SpawnItemsPanel();
	}

	private void SpawnFragment(int index_i, int index_j)
	{
		FindWordsItem item = Instantiate(_itemPrefab.gameObject, _transformGridControl)
			.GetComponent<FindWordsItem>();
		item.gameObject.name = $"{index_i}_{index_j}";
		// Row-major sibling order lets the GridLayoutGroup lay out cell (i, j) at its grid
		// position.
		item.transform.SetSiblingIndex(index_i * _difficulty.CountColumns + index_j);
		//привязка created object to randomgenerated char
		item.Initialize(_gameField[index_i, index_j]);
	}

	private void DestroyFragments()
	{
		for (int i = 0; i < _transformGridControl.childCount; i++) {
			Destroy(_transformGridControl.GetChild(i).gameObject);
		}
	}

	private void SpawnItemsPanel()
	{
		for (int i = 0; i < _difficulty.CountWords; i++) {
			UIPanelItems itemPanel = Instantiate(_itemPanelPrefab.gameObject, _transformParentPanelItems)
				.GetComponent<UIPanelItems>();
			itemPanel.gameObject.name = $"itemPanel_{i}";
			// Panel i shows article i's picture with word i; IsShowWords controls whether the text
			// is shown.
			itemPanel.Init(_listArticles[i].Sprite,
				_listRightWords[i],
				_difficulty
					.IsShowWords);
			_listPanelItem.Add(itemPanel);
		}
	}

	private void DestroyItemsPanel()
	{
		for (int i = 0; i < _transformParentPanelItems.childCount; i++) {
			Destroy(_transformParentPanelItems.GetChild(i).gameObject);
		}

		_listPanelItem.Clear();
	}

	private void OnStartWordSelection(FindWordsItem findWordsItem)
	{
		// Confirms that the press started on a cell, which OnEndWordSelection and OnWordSelection
		// require.
		_isStartSelect = true;
		_word.Clear();
		_word.Add(findWordsItem);
		findWordsItem.ShowLight();
	}

	private void OnInteractObject(FindWordsItem findWordsItem, FindsWordInteract findsWordInteract)
	{
		switch (findsWordInteract) {
			case FindsWordInteract.Up:
				OnEndWordSelection(findWordsItem);
				break;
			case FindsWordInteract.Down:
				OnStartWordSelection(findWordsItem);
				break;
			case FindsWordInteract.Enter:
				OnWordSelection(findWordsItem);
				break;
			default:
				break;
		}
	}

	/// <summary> Конец выделения слов. </summary>
	private void OnEndWordSelection(FindWordsItem findWordsItem)
	{
		// Запрет на вызов метода при лишних нажатиях (не на кнопке, просто на панели).
		// Обоснование: при _isStartSelect = false нет подтверждения, что была нажата кнопка, а не просто
		// клик левой кнопкой мыши по игровому полю.
		if (!_isStartSelect) return;

		// Letters are joined in column order, so dragging right to left still yields the word read
		// left to right.
		var selectedWord = _word
			.OrderBy(wordItem => wordItem.IndexColumns)
			.Aggregate("", (current, wordItem) => current + wordItem.GetTextSymbol.ToString());

		// Found words are removed from _listRightWords, so selecting one again counts as
		// incorrect.
		if (_listRightWords.Contains(selectedWord))
			SelectedCorrectWord(selectedWord);
		else
			SelectedInCorrectWord();

		_isStartSelect = false;

		foreach (var item in _word) {
			item.HideLight();
		}

		_word.Clear();
	}

	private void OnWordSelection(FindWordsItem findWordsItem)
	{
		if (!_isStartSelect) return;

		// Leaving the starting row ends the drag and judges what was gathered so far.
		if (_word.First().IndexLines != findWordsItem.IndexLines) {
			OnEndWordSelection(findWordsItem);
			return;
		}

		if (_word.Contains(findWordsItem)) {
			//предудущая буква из списка
			if (_word.Count >= 2 && _word[_word.Count - 2] == findWordsItem) {
				_word.Last().HideLight();
				_word.Remove(_word.Last());
				return;
			}
		}

		_word.Add(findWordsItem);
		findWordsItem.ShowLight();
	}

	private void SelectedCorrectWord(string selectedWord)
	{
		// Removing the word prevents it from being counted twice toward _countWords.
		_listRightWords.Remove(selectedWord);
		_countWords++;

		_uiPanelState.OnIncCountWord();

		foreach (var word in _word)
		{
			word.CrossSymbol();
		}

		_listPanelItem.FirstOrDefault(item => item.GetTextWord == selectedWord).OnSelectWinWord();

		// The game is won once the found count reaches the difficulty's word count; otherwise the
		// cat plays the yes emote and then queues a looping idle.
		if (_countWords == _difficulty.CountWords)
		{
			_uiPanelState.Timer.StopTimer();
			Win();
		}
		else
		{
			_catSkeletonGraphic?.AnimationState.SetAnimation(0, ANIMATION_CORRECT_WORD, false);
			_catSkeletonGraphic?.AnimationState.AddAnimation(0, ANIMATION_IDLE, true, 0);
		}
		
		// The callback restarts the timer and shows the cat, ending the tutorial pause set in
		// StartGame.
		_tutorialManager.ShowTutorial(() => {
			_uiPanelState.Timer.StartTimer();
			_catSkeletonGraphic.gameObject.SetActive(true);
		});
	}

	private void SelectedInCorrectWord()
	{
		_catSkeletonGraphic?.AnimationState.SetAnimation(0, ANIMATION_INCORRECT_WORD, false);
		_catSkeletonGraphic?.AnimationState.AddAnimation(0, ANIMATION_IDLE, true, 0);
	}

	private void Win()
	{
		base.Win();
		_uiPanelState.Timer.FinishTimer();
	}

	private void PauseGame()
	{
		_rootObj.SetActive(false);
		// PlayGame restarts the timer only after the tutorial is complete, so opening and closing
		// a window cannot start it early.
		_uiPanelState.Timer.StopTimer();
	}

	private void PlayGame()
	{
		_rootObj.SetActive(true);
		if (_tutorialManager.IsCompletedTutorial()) {
			_uiPanelState.Timer.StartTimer();
		}
	}

	private void OnOpenedWindow(BaseWindow window)
	{
		PauseGame();
	}

	private void OnClosedWindow(BaseWindow window)
	{
		PlayGame();
	}

	protected override LeaderBoardRequestHelper.LeaderBoardGame GetLeaderBoardGame()
	{
		return LeaderBoardRequestHelper.LeaderBoardGame.FindWords;
	}

	protected override int CalculateCoins()
	{
		return _difficulty.CountCoins;
	}

	protected override int CalculatePoints()
	{
		// Computes CountWords·K1 + seconds·K2, rounded half away from zero. For example, 5 words
		// with K1 = 100, plus 41 s with K2 = 0.5, gives 520.5, which rounds to 521.
		return Convert.ToInt32(Math.Round(
			_difficulty.CountWords * _difficulty.K1 + _uiPanelState.Timer.GetTimeInSec() * _difficulty.K2,
			MidpointRounding.AwayFromZero));
	}
}
