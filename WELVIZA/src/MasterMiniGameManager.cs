/*
 * Base controller for the master mini games: it listens for window-opened and scene-loaded
 * messages, wires each known window to its callbacks, and drives the flow from difficulty
 * selection through play to a win or a loss. Subclasses supply the leaderboard game, the points
 * and the coins. A win grants the coin reward and saves the points with the chosen difficulty
 * index, and that saved index decides which difficulties the selection window unlocks.
 */
using System;
using TMPro;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using WELVIZA.Architecture;
using WELVIZA.Currencies;
using WELVIZA.Messages;
using WELVIZA.Minigames.Basketball;
using WELVIZA.Networking;
using WELVIZA.Networking.Helpers;
using WELVIZA.QuestSystem;
using WELVIZA.Sounds;
using WELVIZA.Windows;
using SolroLix;
using SolroLix.Helpers;

public abstract class MasterMiniGameManager : BaseMonoBehaviour, IRewardGranter
{
    [SerializeField] private MasterGameMiniGamePrototype _miniGamePrototype;
    
    [SerializeField] private WindowPrototype _windowSelectDifficulty;
    [SerializeField] private WindowPrototype _windowLose;
    [SerializeField] private WindowPrototype _windowWin;
    [SerializeField] private GameSceneSO _exitRoomSO;

    protected BaseDifficultySO _baseDifficulty;
    
    private IDisposable[] _disposables;

    private MasterMiniGameDataController _dataController;

    private int _difficultyIndex = -1;

    /// <summary>
    /// Hash of the concrete type's name, so each subclass gets its own id for its saved data.
    /// </summary>
    private int UniqId => Animator.StringToHash(this.GetType().ToString());
    
    protected abstract LeaderBoardRequestHelper.LeaderBoardGame GetLeaderBoardGame();
    
    protected virtual void Start()
    {
        // The controller is created in Start, so the access check and Win depend on Start having
        // already run.
        _dataController = new MasterMiniGameDataController();

        _dataController.Initialize(UniqId, GetLeaderBoardGame().ToString());
    }

    protected virtual void OnEnable()
    {
        // The subscriptions are kept so that OnDisable can dispose them; each enable creates a new
        // set.
        _disposables = new IDisposable[]
        {
            MessageUtility.Subscribe<WindowOpenedMessage>(OnMessage),
            MessageUtility.Subscribe<LoadedSceneMessage>(OnMessage),
        };
    }
    
    protected virtual void OnDisable()
    {
        _disposables?.Dispose();
        _disposables = null;
    }
    
    private void OnMessage(WindowOpenedMessage message)
    {
        OnOpenedWindow(message.Window);
    }

    private void OnMessage(LoadedSceneMessage message)
    {
        OnSceneLoaded();
    }

    private void OnOpenedWindow(BaseWindow window)
    {
        // Windows of any other type are ignored.
        switch (window)
        {
            case MasterMiniGameExitWindow exitWindow:
                exitWindow.Initialize(ExitGame, null);
                break;
            case MasterMiniGameLoseWindow loseWindow:
                // A loss offers a replay with the same difficulty or a return to difficulty
                // selection through OnSceneLoaded.
                loseWindow.Initialize(StartOver, OnSceneLoaded);
                break;
            case MasterMiniGameWinWindow winWindow:
                InitializeWinWindow(winWindow);
                break;
            case MasterMiniGameDifficultyWindow difficultyWindow:
                InitializeDifficultyWindow(difficultyWindow);
                break;
        }   
    }
    
    private void InitializeDifficultyWindow(MasterMiniGameDifficultyWindow difficultyWindow)
    {
        difficultyWindow.Initialize(StartGame, CheckAccessToDifficultyLevel);

        var leaderBoard = difficultyWindow.GetComponent<MasterMiniGameLeaderBoard>();
        var miniGameType = GetLeaderBoardGame().ToString();

        // The leaderboard is filled only when the request's callback returns data.
        new LeaderBoardRequestHelper().GetLeaderBoard(miniGameType, data =>
        {
            leaderBoard.Initialize(data.leaders);
        }, null, null);
    }

    private void InitializeWinWindow(MasterMiniGameWinWindow winWindow)
    {
        // The win window's continue action reopens difficulty selection.
        winWindow.Initialize(OpenWindowSelectDifficulty, CalculateCoins(), CalculatePoints());
    }

    protected virtual void StartGame(int difficultyIndex)
    {
        // StartOver passes -1 to replay with the last chosen difficulty, which stays in
        // _baseDifficulty and _difficultyIndex.
        if (difficultyIndex > -1)
        {
            _baseDifficulty = _miniGamePrototype.ListDifficulty[difficultyIndex];
            _difficultyIndex = difficultyIndex;
        }
    }

    protected virtual void OnEnterGame()
    {

    }

    protected virtual void OnExitGame()
    {
    }

    protected virtual void Lose()
    {
        new EndMasterGameMiniGameMessage(_miniGamePrototype).Publish();
        new CallOpenWindowCommandMessage(_windowLose).Publish();
    }

    protected virtual void Win()
    {
        new EndMasterGameMiniGameMessage(_miniGamePrototype).Publish();
        new CallOpenWindowCommandMessage(_windowWin).Publish();
        (this as IRewardGranter).GrantReward();

        // Saving the current index is what lets CheckAccessToDifficultyLevel unlock the next level
        // later.
        _dataController.Save(CalculatePoints(), _difficultyIndex);
    }

    private void StartOver()
    {
        StartGame(-1);
    }
    
    private void ExitGame()
    {
        // The subclass hook runs before the room scene starts loading.
        OnExitGame();
        
        SceneManager.Instance.LoadScene(_exitRoomSO, null);
    }
    
    private void OnSceneLoaded()
    {
        OnEnterGame();
        
        OpenWindowSelectDifficulty();
    }

    private void OpenWindowSelectDifficulty()
    {
        new CallOpenWindowCommandMessage(_windowSelectDifficulty).Publish();
    }

    private bool CheckAccessToDifficultyLevel(int index)
    {
        // A level opens when the saved index is at least one below it: a saved index of 1 allows
        // indices 0, 1 and 2 but not 3.
        return _dataController.DifficultyIndex >= index - 1;
    }

    protected abstract int CalculatePoints();
    /// <summary>
    /// The reward is a single coin entry sized by CalculateCoins, which Win grants through
    /// IRewardGranter.
    /// </summary>
    public IEnumerable<IReward> GetReward()
    {
        return new List<IReward>
        {
            new CurrencyReward()
            {
                _current = CalculateCoins(),
                _type = Currency.Coins,
            },
        };
    }
    
    protected abstract int CalculateCoins();
}
