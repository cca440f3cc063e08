/*
 * Runs a shooting-gallery round. The prototype passed to Init supplies the score goal, timer
 * length, spawn fractions and default hit sounds, and InitGame resets the score, timer and spawn
 * points. A PlayMiniGameMessage fills the zones and starts the timer. A click message changes the
 * clamped score and plays a hit sound, and a timer-end message opens the defeat panel. Reaching
 * the score goal on a RemovableTarget stops the timer and raises OnGameCompleted; otherwise that
 * target is destroyed and replaced by one of the same kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.Extensions;
using WELVIZA.Messages;
using WELVIZA.Sounds;
using SolroLix.Extensions;

namespace WELVIZA.Minigames
{
    public class ShootingGalleryManager : MiniGameManagerExtended
    {
        [Header("ShootingGalleryManager settings")]
        [SerializeField] private MinigameScore _minigameScore;

        [SerializeField] private TimerHandlerInUI _timerHandlerInUI;
        [SerializeField] private DefeatPanel _defeatPanel;
    
        [Space]
        [SerializeField] private List<ShootingGallerySpawnZone> _spawnZones = new List<ShootingGallerySpawnZone>();

        [Space]
        [SerializeField] private CutsceneSoundLibrary _library;

        /// <summary>
        /// Holds the four subscriptions made in OnEnable, which OnDisable disposes together after
        /// the base listeners.
        /// </summary>
        private IDisposable[] _disposables;
        private int _scoreToWin;
        private int _numberOfSecondsForTimer;
        private int _score;
        /// <summary>
        /// These are fractions, not percents: SpawnInRandomPosition multiplies counts by them
        /// directly.
        /// </summary>
        private float _percentageOfCorrectTargets;
        private float _percentageOfFullnessOfSpawnPoints;
        private string _defaultWrongHitAudioKey;
        private string _defaultRightHitAudioKey;

        private ShootingGallerySpawnPoint _bufferForRightTarget;
        private ShootingGallerySpawnPoint _bufferForWrongTarget;

        protected override void OnEnable()
        {
            base.OnEnable();
            _disposables = new[]
            {
                MessageUtility.Subscribe<ClickOnTargetMessage>(messageHandler: OnMessage),
                MessageUtility.Subscribe<PlayMiniGameMessage>(messageHandler: OnMessage),
                MessageUtility.Subscribe<ReplayMiniGameMessage>(messageHandler: OnMessage),
                MessageUtility.Subscribe<TimerIsEndedMessage>(messageHandler: OnMessage)
            };
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            _disposables?.Dispose();
            _disposables = null;
        }

        private void OnMessage(ClickOnTargetMessage message)
        {
            ProcessClickOnTarget(message.Target);
        }

        private void OnMessage(PlayMiniGameMessage message)
        {
            StartGame();
        }

        private void OnMessage(ReplayMiniGameMessage message)
        {
            ReplayGame();
        }

        private void OnMessage(TimerIsEndedMessage message)
        {
            StartDefeatMenu();
        }

        protected override void Init(MiniGamePrototype shootingGalleryPrototype)
        {
            // The base setup runs before the type check, so a prototype of another type still gets
            // speeches and the hint countdown but no gallery setup.
            base.Init(shootingGalleryPrototype);

            if (shootingGalleryPrototype is not ShootingGalleryPrototype prototype)
            {
               Debug.LogError($"ShootingGalleryManager received {shootingGalleryPrototype.name}, but it's not ShootingGalleryPrototype. Check this");
               return; 
            } 

            _scoreToWin = prototype.scoreToWin;
            _numberOfSecondsForTimer = prototype.numberOfSecondsForTimer;
            _percentageOfCorrectTargets = prototype.percentageOfCorrectTargets;
            _percentageOfFullnessOfSpawnPoints = prototype.percentageOfFullnessOfSpawnPoints;
            _defaultRightHitAudioKey = prototype.defaultRightHitAudioKey;
            _defaultWrongHitAudioKey = prototype.defaultWrongHitAudioKey;
        
            // OnGameStarted is raised before InitGame resets the board; play only begins with a
            // later PlayMiniGameMessage.
            OnGameStarted?.Invoke();
            InitGame();
        }

        private void InitGame()
        {
            _minigameScore.SetScore(0);
            _score = 0;
            _minigameScore.SetMaxScore(_scoreToWin);
            // The timer is only prepared here; StartGame starts it.
            _timerHandlerInUI.Init(_numberOfSecondsForTimer);

            foreach (var spawnZone in _spawnZones)
            {
                // Clearing every spawn point lets a replay refill the zones from an empty board.
                spawnZone.CleanAllSpawnPoints();
            }
        }

        private void StartGame()
        {
            SpawnInRandomPosition();
            _timerHandlerInUI.StartTimer();
        }

        private void ReplayGame()
        {
            InitGame();
            StartGame();
        }

        private void StartDefeatMenu()
        {
            _defeatPanel.OpenPanel();
        }

        private ShootingGallerySpawnPoint GetRandomSpawnPoint(bool isRightSpawnPoint)
        {
            var spawnZones = GetSpawnZonesWithFreeSpawnPoints(isRightSpawnPoint);
            if (!spawnZones.Any())
            {
                Debug.LogWarning("ALERT! Free spawn points not found. Spawn is not possible");
                return null;
            }
            return spawnZones.GetRandom().GetRandomSpawnPoint(new []{_bufferForRightTarget, _bufferForWrongTarget});
        }

        private void ProcessClickOnTarget(Target target)
        {
            // Rewards can be negative, and the score is clamped to the range 0 to scoreToWin.
            // Example: score 2 with reward -5 gives 0; with a goal of 10, score 9 with reward 3
            // gives 10.
            _score = Mathf.Clamp(_score + target.GetReward(), 0, _scoreToWin);
            _minigameScore.SetScore(_score);

            var audioKey = target.GetHitAudioKey();
            if (string.IsNullOrEmpty(audioKey))
            {
                // When the target has no key of its own, the sign of its reward picks the default:
                // a positive reward uses the right-hit key, and zero or negative uses the
                // wrong-hit key.
                audioKey = target.GetReward() > 0 ? _defaultRightHitAudioKey : _defaultWrongHitAudioKey;
            }

            ISoundManager.Instance.PlayOneShot(_library?.GetAudioClip(audioKey),SoundType.Effects);

            // Only RemovableTarget clicks can end the game or trigger a respawn; other targets
            // only change the score and play a sound.
            if (target is not RemovableTarget)
            {
                return;
            }

            if (_score >= _scoreToWin)
            {
                _timerHandlerInUI.StopTimer();
                OnGameCompleted?.Invoke();
            }
            else
            {
                Destroy(target.gameObject);
                // The replacement is of the same kind as the clicked target, so the mix of right
                // and wrong targets stays the same.
                SpawnInRandomPosition(target.GetReward() > 0);
            }
        }

        private void SpawnInRandomPosition()
        {
            var numberOfEmptySpawnPoints = _spawnZones.Sum(spawnZone => spawnZone.GetFreeSpawnPoints().Count());
            // Two free points are held back from the fill, so two or fewer free points means
            // nothing spawns.
            numberOfEmptySpawnPoints = numberOfEmptySpawnPoints - 2 > 0 ? numberOfEmptySpawnPoints- 2 : 0;
            if (numberOfEmptySpawnPoints == 0)
            {
                Debug.LogWarning("Manager not found free spawn points");
                return;
            }

            // Example: 12 free points leave 10 after holding back two; a fullness of 0.5 gives 5,
            // and a correct fraction of 0.6 gives 3 right and 2 wrong targets.
            numberOfEmptySpawnPoints = Mathf.RoundToInt(numberOfEmptySpawnPoints * _percentageOfFullnessOfSpawnPoints);
        
            int numberOfCorrectTargets = Mathf.RoundToInt(numberOfEmptySpawnPoints * _percentageOfCorrectTargets);
            int numberOfInCorrectTargets = Mathf.RoundToInt(numberOfEmptySpawnPoints * (1 - _percentageOfCorrectTargets));

            for (int i = 0; i < numberOfCorrectTargets; i++)
            {
                SpawnInRandomPosition(true);
            }

            for (int i = 0; i < numberOfInCorrectTargets; i++)
            {
                SpawnInRandomPosition(false);
            }
        }

        private void SpawnInRandomPosition(bool isRightTarget)
        {
            // A zone only qualifies if it has a free point and at least one prefab with the wanted
            // reward sign, so GetRandomPrefab has a candidate.
            var spawnZones = GetSpawnZonesWithFreeSpawnPoints(isRightTarget);
            if (!spawnZones.Any())
            {
                Debug.LogWarning("ALERT! Free spawn points not found. Spawn is not possible");
                return;
            }

            var spawnZone = spawnZones.GetRandom();
            // The two buffer fields are passed as exclusions for the point pick.
            var randomSpawnPoint = spawnZone.GetRandomSpawnPoint(new []{_bufferForRightTarget, _bufferForWrongTarget});
            var randomPrefab = spawnZone.GetRandomPrefab(isRightTarget);
            randomSpawnPoint.SpawnTarget(randomPrefab);
        }
    
        private List<ShootingGallerySpawnZone> GetSpawnZonesWithFreeSpawnPoints(bool isRightTarget)
        {
            if (isRightTarget)
            {
                return _spawnZones.FindAll(zone => zone.IsFreeSpawnPoints() && zone.IsHaveRightTargets());
            }

            return _spawnZones.FindAll(zone => zone.IsFreeSpawnPoints() && zone.IsHaveWrongTargets());
        }
        
        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();
            // When no library is assigned, one found on this object or a parent is preferred over
            // one found on a child.
            if (_library.IsNullOrDefault())
            {
                CutsceneSoundLibrary parentLibrary = GetComponentInParent<CutsceneSoundLibrary>();
                CutsceneSoundLibrary childLibrary =  GetComponentInChildren<CutsceneSoundLibrary>();
                _library = parentLibrary != null ? parentLibrary : childLibrary;
            }
        }
    }
}
