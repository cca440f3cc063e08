/*
 * Runs the shared side of a minigame. It waits for a StartMiniGameMessage, takes the speeches and
 * hint settings from the prototype that message carries, and then counts idle seconds toward a
 * hint. OnEnable and OnDisable own the message subscriptions, and Init drops the start
 * subscription, so later start messages are ignored until the component is re-enabled.
 * HintRoutine, StartHint, CloseHint and ActiveHint share _checker and the hint flags.
 * IsHintNotNeeded holds the countdown while a hint, the win panel or a helper dialog is up, and
 * subclasses call the protected helpers to play speeches and publish win or continue messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.Architecture;
using WELVIZA.Extensions;
using WELVIZA.Helper;
using WELVIZA.Messages;
using SolroLix.Extensions;
using SolroLix.Helpers;
using Object = UnityEngine.Object;

namespace WELVIZA.Minigames
{
    public class MiniGameManager : BaseMonoBehaviour
    {
        /// <summary>
        /// PlaySpeech looks these values up in the prototype's speech list: the intro is 0 and the
        /// outro is 1.
        /// </summary>
        protected const int INTRO_SPEECH_INDEX = 0;
        protected const int OUTRO_SPEECH_INDEX = 1;
        protected IDisposable _startMiniGameListener = null;

        private IDisposable _destroyHintListener = null;
        private IDisposable _helperHintListener = null;
        private IDisposable _stopDialogListener = null;
        private YieldInstruction _second = new WaitForSeconds(1f);

        /// <summary>
        /// Seconds left before the next hint. It is reloaded from the prototype's hintTimer
        /// whenever hints are held back, a hint starts or a hint closes.
        /// </summary>
        protected int _checker = 0;
        private bool _isHintActive = false;
        private bool _isWinPanelActive = false;

        protected HelperSpeechSO _wrongSpeech = null;
        protected HelperSpeechSO _hintSpeech = null;
        private MiniGamePrototype _miniGamePrototype = null;
        /// <summary>
        /// Set while a dialog speech is on screen. It blocks both notifier and dialog speeches and,
        /// through IsHintNotNeeded, the hint countdown.
        /// </summary>
        protected bool _isHelperBusy = false;
        protected List<Speech> _speeches = new List<Speech>();
        
        private GameObject _dialogPrefab;
        [SerializeField] private GameObject _dialogForHelperSpeech;

        protected virtual void OnEnable()
        {
            // The subscriptions are kept so OnDisable can dispose them. Re-enabling subscribes
            // afresh, including the start listener that Init dropped.
            _startMiniGameListener =
                MessageUtility.Subscribe<StartMiniGameMessage>(messageHandler: OnMessage);
            _destroyHintListener =
                MessageUtility.Subscribe<DestroyHintMessage>(messageHandler: OnMessage);
            _helperHintListener =
                MessageUtility.Subscribe<CallHelperHintMinigameMessage>(messageHandler: OnMessage);
        }

        protected virtual void OnDisable()
        {
            _startMiniGameListener?.Dispose();
            _startMiniGameListener = null;

            _destroyHintListener?.Dispose();
            _destroyHintListener = null;

            _helperHintListener?.Dispose();
            _helperHintListener = null;
        }

        private void OnMessage(StartMiniGameMessage message)
        {
            Init(message.MiniGamePrototype);
        }
        
        
        private void OnMessage(DestroyHintMessage message)
        {
            CloseHint();
        }

        /// <summary>
        /// The player opened the helper: the hint comes now instead of after the idle countdown,
        /// unless one is showing or hints are held back.
        /// </summary>
        private void OnMessage(CallHelperHintMinigameMessage message)
        {
            if (_miniGamePrototype != null && !IsHintNotNeeded())
            {
                StartCoroutine(StartHint());
            }
        }

        private void OnMessage(EndDialogMessage message)
        {
            SpeechWasPlayed();
        }

        protected virtual void Init(MiniGamePrototype miniGamePrototype)
        {
            // Only the first start message after enabling is handled; later ones are ignored until
            // OnDisable and OnEnable run again.
            _startMiniGameListener?.Dispose();
            _startMiniGameListener = null;

            // When no dialog is set in the inspector, this falls back to the shared default
            // dialog, which PlayDialogSpeech instantiates.
            if (_dialogForHelperSpeech.IsNullOrDefault())
            {
                _dialogForHelperSpeech = GameAssetsManager.Instance.DefaultMiniGameHelperDialog;
            }
            _miniGamePrototype = miniGamePrototype;
            // The prototype is stored before this check, so a null start leaves _miniGamePrototype
            // null and the helper-hint handler does nothing.
            if (_miniGamePrototype == null)
            {
                Debug.LogWarning($"miniGamePrototype is null");
                return;
            }
            _wrongSpeech = _miniGamePrototype.wrongActionSpeech;
            _hintSpeech = _miniGamePrototype.hintSpeech;

            _speeches = _miniGamePrototype.speeches;
            // A hintTimer of zero or less disables the idle hint. Example: a hintTimer of 10 gives
            // the first hint after 10 unblocked seconds.
            if (miniGamePrototype.hintTimer > 0)
            {
                _checker = miniGamePrototype.hintTimer;
                StartCoroutine(HintRoutine());
            }
        }

        protected void OpenVictoryPanel()
        {
            _isWinPanelActive = true;
            new StartWinPanelMiniGamesMessage().Publish();
        }

        protected void OpenContinueButton()
        {
            new ActivateContinueButtonMessage().Publish();
        }
        protected void PlaySpeech(int index)
        {
            if (_speeches == null)
            {
                return;
            }
            // Only the first speech with a matching index is played; the return skips any later
            // duplicates.
            foreach (var speech in _speeches.Where(speech => speech.index == index))
            {
                PlayNotifierSpeech(speech.helperSpeech);
                return;
            }
        }

        /// <summary>
        /// Play speech.
        /// </summary>
        protected void PlayNotifierSpeech(HelperSpeechSO speech)
        {
            // While a dialog speech keeps the helper busy, notifier speeches are dropped rather
            // than queued.
            if (speech == null || _isHelperBusy)
            {
                return;
            }
            new CallHelperMinigameMessage(speech).Publish();
        }

        private void SpeechWasPlayed()
        {
            _stopDialogListener?.Dispose();
            _stopDialogListener = null;

            _isHelperBusy = false;
        }

        protected void PlayDialogSpeech(HelperSpeechSO speech)
        {
            if (speech == null || _isHelperBusy)
                return;

            // Busy is set before the dialog is instantiated, and WaitForDialogPrefabHide clears it
            // once the dialog object is gone.
            _isHelperBusy = true;
            if (speech.IsNullOrDefault())
            {
                _dialogPrefab = null;
                return;
            }

            _dialogPrefab = Object.Instantiate(_dialogForHelperSpeech);
            var canvas = _dialogPrefab.GetComponentInChildren<Canvas>();
            if (!canvas.IsNullOrDefault())
            {
                // Overlay mode with sorting order 1000 draws the dialog in front of overlay
                // canvases that have a lower sorting order.
                canvas.renderMode = RenderMode.ScreenSpaceOverlay;
                canvas.sortingOrder = 1000;
            }

            _dialogPrefab.GetComponent<HelperFungusDialog>().Init(speech);
            StartCoroutine(WaitForDialogPrefabHide());
        }

        protected void WrongSpeech()
        {
            PlayNotifierSpeech(_wrongSpeech);
        }

        private void HintSpeech()
        {
            PlayNotifierSpeech(_hintSpeech);
        }

        protected virtual IEnumerator HintRoutine()
        {
            while (true)
            {
                // This waits on the cached one-second WaitForSeconds, so each pass of the loop is
                // one second.
                yield return _second;

                // While hints are held back, the countdown restarts in full instead of pausing, so
                // a hint only follows hintTimer consecutive unblocked seconds.
                if (IsHintNotNeeded())
                {
                    _checker = _miniGamePrototype.hintTimer;
                    continue;
                }

                _checker--;
                // StartHint reloads _checker, so the next hint needs another full count.
                if (_checker == 0)
                {
                    yield return StartHint();
                }
            }
        }

        protected virtual bool IsHintNotNeeded()
        {
            return _isHintActive || _isWinPanelActive || _isHelperBusy;
        }

        protected virtual IEnumerator StartHint()
        {
            HintSpeech();
            new ActivateHintMessage().Publish();
            _checker = _miniGamePrototype.hintTimer;
            yield return null;
        }

        private IEnumerator WaitForDialogPrefabHide()
        {
            // This polls once per frame until the instantiated dialog object is gone.
            while (!_dialogPrefab.IsNullOrDefault())
                yield return new WaitForEndOfFrame();
            _isHelperBusy = false;
        }

        protected virtual void CloseHint()
        {
            // Closing a hint restarts the full idle countdown.
            _checker = _miniGamePrototype.hintTimer;
            _isHintActive = false;
        }

        protected void ActiveHint()
        {
            _isHintActive = true;
        }

    }

}
