/*
 * Coordinates the egg catching minigame around a StartMiniGameMessage. The prototype configures
 * the spawner, pot, progression and audio, an intro dialog plays, and once the dialog is gone
 * spawning starts. When Progression reports the target count, spawning and the pot stop, the
 * progression UI hides, a completion dialog plays and an EndMiniGameMessage is published. Dialogs
 * go through the shared _dialogPrefab field, and a coroutine polls it each frame before running
 * the follow-up action. The three flags make GameStart, CallCompletePhrase and Complete run at
 * most once each.
 */
using SolroLix.Extensions;
using System.Collections;
using UnityEngine;
using System;
using WELVIZA.Minigames.Clicker;
using WELVIZA.Messages;
using WELVIZA.Architecture;
using WELVIZA.Helper;

namespace WELVIZA.Minigames.EggCatching
{
    [RequireComponent(typeof(AudioManager))]
    public class EggCatchingMiniGame : BaseMonoBehaviour
    {
        [SerializeField] private EggCatchingMiniGamePrototype _prototypeData;
        [SerializeField] private Spawner _spawner;
        [SerializeField] private Progression _progression;
        [SerializeField] private Control _controlPawn;
        [SerializeField] private AudioManager _audioManager;

        private IDisposable _hideHelperListener;
        private IDisposable _startMiniGameListener;
        [NonSerialized] private bool _isGameStarted = false;
        [NonSerialized] private bool _isGameCompleted = false;
        [NonSerialized] private bool _isGameEnded = false;
        /// <summary>
        /// Invoked on every HideHelperMessage; CallCompletePhrase adds Complete to it.
        /// </summary>
        private Action _hideHelperAction;

        private GameObject _dialogPrefab;
        [SerializeField] private GameObject _dialogForHelperSpeech;

        public EggCatchingMiniGamePrototype PrototypeData => _prototypeData;
        public Spawner Spawner => _spawner;


        protected virtual void OnEnable()
        {
            _startMiniGameListener = MessageUtility.Subscribe<StartMiniGameMessage>(OnMessage);
            _hideHelperListener = MessageUtility.Subscribe<HideHelperMessage>(OnMessage);
        }

        protected virtual void OnDisable()
        {
            _startMiniGameListener?.Dispose();
            _startMiniGameListener = null;

            _hideHelperListener?.Dispose();
            _hideHelperListener = null;
            _hideHelperAction = null;
        }

        private void OnMessage(HideHelperMessage message)
        {
            _hideHelperAction?.Invoke();
        }

        private void OnMessage(StartMiniGameMessage message)
        {
            SetPrototype(message.MiniGamePrototype);
        }

        /// <summary>
        /// Init Start
        /// </summary>
        private void Awake()
        {
            // Overwrites the Inspector value with the shared default dialog prefab.
            _dialogForHelperSpeech = GameAssetsManager.Instance.DefaultMiniGameHelperDialog;
        }

        public void SetPrototype(MiniGamePrototype prototype)
        {
            // Only the first StartMiniGameMessage is handled; later ones find no listener.
            _startMiniGameListener?.Dispose();
            _startMiniGameListener = null;

            // A prototype of another type makes this cast throw before any setup runs.
            this._prototypeData = (EggCatchingMiniGamePrototype)prototype;
            Init();
            CallFirstPhrase();
        }

        public void CallFirstPhrase()
        {
            PlayDialogBeforeMethod(_prototypeData.IntroPhrase, GameStart);
        }

        protected virtual void Init()
        {
            InitSpawner();
            InitPawn();
            InitProgression();
            InitAudioManager();
        }

        private void InitSpawner()
        {
            _spawner.Delay = _prototypeData.SpawnDelay;
            // Writes the sprite lists onto the prefab itself, so every egg instantiated from it
            // afterwards carries them.
            _spawner.EggPrefab.SetEggSprites(_prototypeData.TargetItems, _prototypeData.GarbageItems);
            // With no garbage sprites the probability is forced to 0, which makes every spawned
            // egg a target.
            if (_prototypeData.GarbageItems.Count > 0) { 
                _spawner.GarbageProbability = _prototypeData.GarbageProbability;
            } else {
                _spawner.GarbageProbability = 0;
            }
        }

        private void InitPawn()
        {
            _controlPawn.Speed = _prototypeData.PotSpeed;
        }

        private void InitProgression()
        {
            _progression.TargetCount = _prototypeData.TargetCount;
            _progression.CounterIcon = _prototypeData.TargetIcon;
            _progression._onComplete.AddListener(CallCompletePhrase);
            // TargetCount is set before this call so the slider range and the reassigned value use
            // it; a TargetCount of 0 completes during this call because the listener is already
            // attached.
            _progression.SetupSliderValues();
        }

        private void InitAudioManager()
        {
            _audioManager.Init(
                _prototypeData.RightElementCollect,
                _prototypeData.RightElementDestroy,
                _prototypeData.WrongElementCollect,
                _prototypeData.WrongElementDestroy
                );
        }
        /// <summary>
        /// Init End
        /// </summary>
        private void GameStart()
        {
            _hideHelperAction -= GameStart;
            // The flag keeps a second call from starting another spawn coroutine.
            if (_isGameStarted) return;
            _isGameStarted = true;
            _spawner.Init();
        } 

        protected void CallCompletePhrase() // when target count is achived
        {
            // Removing the listener first means Progression's repeated invocations at the target
            // count reach this method only once.
            _progression._onComplete.RemoveListener(CallCompletePhrase);
            if (_isGameCompleted) return;
            _isGameCompleted = true;
            Progression.Instance.gameObject.SetActive(false);
            _spawner.Spawning(false);
            _controlPawn.enabled = false;
            PlayDialogBeforeMethod(_prototypeData.CompletePhrase, Complete);
            // Complete is reachable both from the dialog closing and from a HideHelperMessage; the
            // first of them ends the game.
            _hideHelperAction += Complete;
        }

        private void Complete() 
        {
            _hideHelperAction -= Complete;
            if (_isGameEnded) return;
            _isGameEnded = true;
            new EndMiniGameMessage().Publish();
        }

        /// <summary>
        /// Helper Speech Dialog Logic Start
        /// </summary>

        protected void PlayDialogSpeech(HelperSpeechSO speech)
        {
            // With no speech, _dialogPrefab is cleared so WaitForDialogPrefabHide runs its action
            // at once.
            if (speech.IsNullOrDefault())
            {
                _dialogPrefab = null;
                return;
            }

            _dialogPrefab = Instantiate(_dialogForHelperSpeech);
            Canvas canvas = _dialogPrefab.GetComponentInChildren<Canvas>();
            if (!canvas.IsNullOrDefault())
            {
                // Overlay mode at sorting order 1000 draws the dialog above scene canvases that
                // use a lower order.
                canvas.renderMode = RenderMode.ScreenSpaceOverlay;
                canvas.sortingOrder = 1000;
            }
            _dialogPrefab.GetComponent<HelperFungusDialog>().Init(speech);
        }

        protected void PlayDialogBeforeMethod(HelperSpeechSO speech, Action method)
        {
            PlayDialogSpeech(speech);
            // Because _dialogPrefab is shared, starting a second dialog before the first is gone
            // makes both waits follow the newer instance.
            StartCoroutine(WaitForDialogPrefabHide(method));
        }

        private IEnumerator WaitForDialogPrefabHide(Action method)
        {
            // The check runs before the first yield, so with no dialog the action runs
            // synchronously inside StartCoroutine.
            while (!_dialogPrefab.IsNullOrDefault())
            {
                yield return new WaitForEndOfFrame();
            }
            method?.Invoke();
        }
        /// <summary>
        /// Helper Speech Dialog Logic End
        /// </summary>

        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();
            // Editor validation fills each missing reference with the first matching object found
            // in the scene.
            if (_spawner.IsNullOrDefault()) _spawner = FindObjectOfType<Spawner>();
            if (_progression.IsNullOrDefault()) _progression = FindObjectOfType<Progression>();
            if (_controlPawn.IsNullOrDefault()) _controlPawn = FindObjectOfType<Control>();
            if (_audioManager.IsNullOrDefault()) _audioManager = FindObjectOfType<AudioManager>();
        }
    }
}
