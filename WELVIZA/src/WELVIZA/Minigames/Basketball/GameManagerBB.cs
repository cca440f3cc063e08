/*
 * Runs the basketball minigame on top of MasterMiniGameManager. StartGame creates a GameplayBB
 * child with the difficulty's move list, Win destroys it, and coins and points come from that
 * instance's Result. Message subscriptions pause play while the exit or settings window is open.
 * They also drive the tutorial: steps on the difficulty window, steps once the ball has loaded, a
 * trajectory hint once the first of those steps and the basket's first return to start have both
 * happened, and one step after the first hit.
 */
using UnityEngine;
using WELVIZA.Windows;
using WELVIZA.Assets;
using WELVIZA.Messages;
using WELVIZA.Networking.Helpers;
using System;
using WELVIZA.Tutorial;
using Unity.VisualScripting;
using SolroLix.Extensions;

namespace WELVIZA.Minigames.Basketball
{
    public class GameManagerBB : MasterMiniGameManager
    {
        private const string DATA_DIR_PATH = "Assets/ScriptableObjects/Minigames/Basketball";
        /// <summary>
        /// One start position per SpawnZoneBB child, applied only while the tutorial is incomplete.
        /// </summary>
        private readonly Vector3[] TUTORIAL_COORDINATES = new Vector3[]
        {
            new Vector3(-3.75f, 0, 0),
            new Vector3(.8f, -.3f, 0)
        };
        private const string TUTORIAL_TRAJECTORY_NAME = "Trajectory";
        [SerializeField] private GameplayBB _gameplay;

        private GameplayBB _gameplayInstance;
        
        private IDisposable _windowOpenedListener;
        private IDisposable _windowClosedListener;

        private BasketballDifficultySO _difficulty;
        private TutorialManager _tutorialManager;

        /// <summary>
        /// The trajectory is drawn by whichever comes second: this flag, marking the basket's first
        /// arrival at start, or the next one, marking the end of the first start-game tutorial
        /// step.
        /// </summary>
        private bool _isEndedMoveBasket = false;
        private bool _isShowTutorialStep5 = false;

        private IDisposable _loadedBallBB;
        private IDisposable _movedToStartPositionBasket;


        protected override void Start()
        {
            base.Start();
            // UniqId is the Animator hash of this type's full name.
            _tutorialManager = gameObject.GetComponent<TutorialManager>().Initialize(UniqId);
        }
        protected override void OnEnable()
        {
            // Clearing first avoids duplicate listeners when enable runs again. Unsubscribe nulls
            // each handle, so repeated calls do nothing.
            Unsubscribe();
            base.OnEnable();
            Subscribe();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Unsubscribe();
        }

        private void Subscribe()
        {
            _windowClosedListener = MessageUtility.Subscribe<WindowClosedMessage>(OnMessage);
            _windowOpenedListener = MessageUtility.Subscribe<WindowOpenedMessage>(OnMessage);
            _loadedBallBB = MessageUtility.Subscribe<LoadedBallBBMessage>(OnMessage);
            _movedToStartPositionBasket = MessageUtility.Subscribe<MovedToStartPositionBasketMessage>(OnMessage);
        }

        private void Unsubscribe()
        {
            _windowClosedListener?.Dispose();
            _windowClosedListener = null;
            _windowOpenedListener?.Dispose();
            _windowOpenedListener = null;
            _loadedBallBB?.Dispose();
            _loadedBallBB = null;
            _movedToStartPositionBasket?.Dispose();
            _movedToStartPositionBasket = null;
        }

        private void DifficultyWindowShowTutorial(BaseWindow window)
        {
            if (!(window is MasterMiniGameDifficultyWindow))
                return;

            // Three steps chained, each shown from the previous call's callback, with no follow-up
            // after the last.
            _tutorialManager.ShowTutorial(()=> 
            { 
                _tutorialManager.ShowTutorial(() =>
                {
                    _tutorialManager.ShowTutorial(null);
                });
            });
        }

        private void OnMessage(WindowOpenedMessage message)
        {
            SetPause(message.Window);
            DifficultyWindowShowTutorial(message.Window);
        }

        private void OnMessage(WindowClosedMessage message)
        {
            UnSetPause(message.Window);
        }

        private void OnMessage(LoadedBallBBMessage message)
        {
            ShowTutorialForStartGame();
        }

        private void OnMessage(MovedToStartPositionBasketMessage message)
        {
            // If the tutorial callback already ran, this first arrival draws the trajectory.
            // Otherwise the flag set below lets the callback draw it. Later arrivals do nothing
            // because the flag stays true.
            if (_isShowTutorialStep5 && !_isEndedMoveBasket)
                ShowTrajectoryToTarget();
            _isEndedMoveBasket = true;
        }

        protected override void StartGame(int difficultyIndex)
        {
            base.StartGame(difficultyIndex);
            _difficulty = (BasketballDifficultySO)_baseDifficulty;
            _gameplayInstance = Instantiate(_gameplay, transform);
            // Item2 of the difficulty data is the move list the basket consumes.
            _gameplayInstance.Init(_difficulty.Data().Item2);
            _gameplayInstance.OnGameComplete += Win;
        }

        private void ShowTutorialForStartGame()
        {
            // Disposing here limits this method to the first LoadedBallBBMessage.
            _loadedBallBB?.Dispose();
            _loadedBallBB = null;

            if (!_tutorialManager.IsCompletedTutorial())
            {
                var index = 0;
                // Each zone takes the coordinate at its index in GetComponentsInChildren order, so
                // there can be no more zones than the array's two entries.
                foreach (var spawnZoneBB in transform.GetComponentsInChildren<SpawnZoneBB>())
                {
                    spawnZoneBB.SetStartPosition(TUTORIAL_COORDINATES[index]);
                    ++index;
                }
            }

            _tutorialManager.ShowTutorial(
            () =>
            {
                _tutorialManager.ShowTutorial(() => { });
                if (_isEndedMoveBasket && !_isShowTutorialStep5)
                    ShowTrajectoryToTarget();                
                _isShowTutorialStep5 = true;
            });

            _gameplayInstance.OnHitTarget += ShowTutorialAfterHitTarget;
        }

        private void ShowTrajectoryToTarget()
        {
            if (_tutorialManager.IsCompletedTutorialStep(5))
                return;

            var trajectory = transform.FindChildRecursive(TUTORIAL_TRAJECTORY_NAME);
            // Works on a copy and leaves the original trajectory object unchanged. Destroy removes
            // the game's renderer from the copy at the end of the frame, and the tutorial renderer
            // reuses the copy's LineRenderer.
            Transform trajectoryClone = Instantiate(trajectory, trajectory.parent);
            Destroy(trajectoryClone.GetComponent<TrajectoryRendererBB>());
            TutorialTrajectoryRendererBB tutorTrajectoryRend = trajectoryClone.AddComponent<TutorialTrajectoryRendererBB>()
                .Initialize(trajectoryClone.GetComponent<LineRenderer>());
            var target = transform.GetComponentInChildren<BasketBB>();
            tutorTrajectoryRend.ShowTrajectoryToTarget(BallBB.Instance.Position, target.Target);
        }

        private void ShowTutorialAfterHitTarget()
        {
            // Removing the handler first means only the first hit shows this step.
            _gameplayInstance.OnHitTarget -= ShowTutorialAfterHitTarget; 
            _tutorialManager.ShowTutorial(() => { });
        }

        protected override void Win()
        {
            _gameplayInstance.OnGameComplete -= Win;
            base.Win();
            // Destroying the instance here means each game gets a fresh GameplayBB from StartGame.
            Destroy(_gameplayInstance.gameObject);
        }

        private void SetPause(BaseWindow window)
        {
            // Only the exit and settings windows pause play. Time scale 0 also stops
            // deltaTime-driven motion such as the basket's MoveTo.
            if (window is MasterMiniGameExitWindow || window is SettingsUI)
                PauseGame();
        }

        private void UnSetPause(BaseWindow window)
        {
            if (window is MasterMiniGameExitWindow || window is SettingsUI)
                PlayGame();
        }

        protected override LeaderBoardRequestHelper.LeaderBoardGame GetLeaderBoardGame()
        {
            return LeaderBoardRequestHelper.LeaderBoardGame.Basketball;
        }

        private void PlayGame()
        {
            Time.timeScale = 1;
        }

        private void PauseGame()
        {
            Time.timeScale = 0;
        }

        private int UniqId { get => Animator.StringToHash(GetType().ToString()); }

        protected override int CalculateCoins()
        {
            // Result's Item1 is the gold total and Item2 the rating.
            return _gameplayInstance.Result().Item1;
        }

        protected override int CalculatePoints()
        {
            return _gameplayInstance.Result().Item2;
        }

        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();
        }
    }
}
