using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Architecture;
using WELVIZA.Messages;
using TMPro;
using SolroLix.Extensions;
using Random = UnityEngine.Random;

namespace WELVIZA.Helper
{
    /// <summary>
    /// Shows hint phrases from a HelperSpeechSO in a speech window placed by HelperPosition; a
    /// phrase stays up for its clip length, or 5 seconds without a clip, unless skipped.
    /// </summary>
    public class Helper : BaseMonoBehaviour
    {
        public const float TOP_PIVOT = 1f;
        public const float BOTTOM_PIVOT = 0f;
        public const float LEFT_PIVOT = 0f;
        public const float RIGHT_PIVOT = 1f;
        public const float MIDDLE_PIVOT = 0.5f;

        /// <summary>
        /// Every position this table lacks falls back to _defaultPosition in ShowHelperWindow, and
        /// any position used must also have an entry in _positionDictionary or
        /// HelperPositionCalculator throws.
        /// </summary>
        private readonly Dictionary<HelperPosition, Vector2> PIVOTS_DICTIONARY = new Dictionary<HelperPosition, Vector2>
        {
            { HelperPosition.Top, new Vector2(MIDDLE_PIVOT, TOP_PIVOT) },
            { HelperPosition.Bottom, new Vector2(MIDDLE_PIVOT, BOTTOM_PIVOT) },
            { HelperPosition.Left, new Vector2(LEFT_PIVOT, MIDDLE_PIVOT) },
            { HelperPosition.Right, new Vector2(RIGHT_PIVOT, MIDDLE_PIVOT) },
            { HelperPosition.TopLeft, new Vector2(LEFT_PIVOT, TOP_PIVOT) },
            { HelperPosition.TopRight, new Vector2(RIGHT_PIVOT, TOP_PIVOT) },
            { HelperPosition.BottomLeft, new Vector2(LEFT_PIVOT, BOTTOM_PIVOT) },
            { HelperPosition.BottomRight, new Vector2(RIGHT_PIVOT, BOTTOM_PIVOT) },
        };

        [Header("Data")]
        [SerializeField]
        private TMP_Text _storyText;
        [SerializeField]
        private GameObject _canvas;
        [SerializeField]
        private Button _skipButton;
        [SerializeField]
        private RectTransform _helperWinRectTransform;

        /// <summary>
        /// Cleared by the skip button and by scene loads; the wait loop in ShowAndWait polls it
        /// every frame.
        /// </summary>
        private bool _isShowing;
        [SerializeField]
        private HelperPosition _defaultPosition;
        [Header("HelperPosition")]
        [SerializeField]
        private SerializedDictionary<HelperPosition, Vector2> _positionDictionary = new();
        private IDisposable[] _disposables;

        private void OnEnable()
        {
            // Subscriptions are disposed in OnDisable, so a disabled helper ignores calls and
            // scene loads.
            _disposables = new[]
            {
                MessageUtility.Subscribe<CallHelperMessage>(OnMessage),
                MessageUtility.Subscribe<LoadedSceneMessage>(OnMessage),
            };

            _skipButton.onClick.AddListener(SkipCurrentSpeech);
            // The window starts hidden and only CallHelper shows it.
            _canvas.SetActive(false);
        }

        private void OnDisable()
        {
            _disposables?.Dispose();
            _disposables = null;
            _skipButton.onClick.RemoveListener(SkipCurrentSpeech);
        }
        
        private void OnMessage(CallHelperMessage message)
        {
            CallHelper(message.HelperSpeechSO);
        }

        private void OnMessage(LoadedSceneMessage message)
        {
            // A new scene ends the current phrase early; in ShowQueue the next phrase still
            // starts, because only one phrase is skipped.
            SkipCurrentSpeech();
        }

        /// <summary>
        /// Applies the default placement in the editor, so _defaultPosition needs entries in both
        /// dictionaries.
        /// </summary>
        protected override void OnEditorValidate()
        {
            HelperPositionCalculator(_defaultPosition);
        }

        /// <summary>
        /// Null, missing or empty phrase lists are ignored and leave the window hidden. Any order
        /// other than RandomPhrase plays as a queue.
        /// </summary>
        private void CallHelper(HelperSpeechSO assetSo)
        {
            if (assetSo is null)
            {
                return;
            }

            if (assetSo.Phrases == null)
            {
                return;
            }

            if (assetSo.Phrases.Count == 0)
            {
                return;
            }
            
            _canvas.SetActive(true);
            // A call while a speech plays replaces it, so only the new one ends and hides the window.
            StopAllCoroutines();

            switch (assetSo.PhraseOrder)
            {
                case HelperSpeechSO.Order.RandomPhrase:
                {
                    StartCoroutine(ShowRandom(assetSo.Phrases));
                    break;
                }
                default:
                    StartCoroutine(ShowQueue(assetSo.Phrases));
                    break;
            }
        }

        private void SkipCurrentSpeech()
        {
            _isShowing = false;
        }

        private IEnumerator ShowRandom(IList<HelperSpeechSO.PhrasesStruct> speeches)
        {
            var speech = speeches[Random.Range(0, speeches.Count)];
            yield return ShowAndWait(speech);
            HideHelperWindow();
        }

        private IEnumerator ShowQueue(IEnumerable<HelperSpeechSO.PhrasesStruct> speeches)
        {
            foreach (var speech in speeches)
            {
                yield return ShowAndWait(speech);
            }
            HideHelperWindow();
        }

        private IEnumerator ShowAndWait(HelperSpeechSO.PhrasesStruct phrase)
        {
            // Unscaled time is used so the wait still ends when Time.timeScale is 0; a 3.2 s clip
            // started at 100 s ends at 103.2 s.
            var endStamp = Time.realtimeSinceStartup;

            endStamp += phrase.clip == null ? 5f : phrase.clip.length;

            var wait = new WaitForEndOfFrame();
            // Set before waiting, so a skip pressed during an earlier phrase does not cut this one
            // short.
            _isShowing = true;
            ShowHelperWindow(phrase);
            while (_isShowing && Time.realtimeSinceStartup < endStamp)
            {
                yield return wait;
            }
        }

        private void ShowHelperWindow(HelperSpeechSO.PhrasesStruct phrase)
        {
            _storyText.text = phrase.text;
            if (phrase.clip != null)
            {
                new PlaySpeechAudioClipMessage(phrase.clip).Publish();
            }

            // A position outside the table uses the default instead of throwing in
            // HelperPositionCalculator.
            var position = PIVOTS_DICTIONARY.ContainsKey(phrase.position)
                ? phrase.position
                : _defaultPosition;
            HelperPositionCalculator(position);
        }

        private void HideHelperWindow()
        {
            new EndDialogMessage().Publish();
            new HideHelperMessage().Publish();
            _canvas.SetActive(false);
        }

        /// <summary>
        /// Pivot and both anchors share one point, so anchoredPosition is an offset from that
        /// corner or edge; for TopRight (1,1) the window's top-right corner sits at the parent's
        /// top-right plus the offset.
        /// </summary>
        private void HelperPositionCalculator(HelperPosition position)
        {
            var pivot = PIVOTS_DICTIONARY[position];
            _helperWinRectTransform.pivot = pivot;
            _helperWinRectTransform.anchorMax = pivot;
            _helperWinRectTransform.anchorMin = pivot;
            _helperWinRectTransform.anchoredPosition = _positionDictionary[position];
        }
    }

    /// <summary>
    /// Mini-game hint helper: the button toggles an animated panel, and speech calls open the panel
    /// for each phrase and close it afterwards.
    /// </summary>
    public class HelperMinigame : BaseMonoBehaviour
    {
        private const float DEFAULT_AWAIT_TIME = 5f;

        private readonly int OPEN_WINDOW_ANIMATION = Animator.StringToHash("On");
        private readonly int HIDE_WINDOW_ANIMATION = Animator.StringToHash("Off");
        private readonly YieldInstruction _waitEndFrame = new WaitForEndOfFrame();
        
        [SerializeField]
        private TMP_Text _storyText;
        [SerializeField]
        private Button _button;
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private Image _icon;

        private IDisposable[] _disposables;
        /// <summary>
        /// Kept apart from _disposables because it is dropped after the first StartMiniGameMessage,
        /// so only the first mini-game start sets the icon and hint.
        /// </summary>
        private IDisposable _startMiniGameListener;
        private bool _isShowing;

        private void OnMessage(HideMiniGameHelperMessage message)
        {
            HideHelper();
        }

        private void OnMessage(CallHelperMinigameMessage message)
        {
            CallHelper(message.HelperSpeechSO);
        }

        /// <summary>
        /// A mini-game hint has started: the helper's panel opens with its hint text.
        /// </summary>
        private void OnMessage(ActivateHintMessage message)
        {
            OpenWindow();
        }

        private void OnMessage(StartMiniGameMessage message)
        {
            Init(message.MiniGamePrototype);
        }

        private void OnEnable()
        {
            _disposables = new[]
            {
                MessageUtility.Subscribe<HideMiniGameHelperMessage>(OnMessage),
                MessageUtility.Subscribe<CallHelperMinigameMessage>(OnMessage),
                MessageUtility.Subscribe<ActivateHintMessage>(OnMessage),
            };
            _startMiniGameListener = MessageUtility.Subscribe<StartMiniGameMessage>(OnMessage);
            _button.onClick.AddListener(SwitchPanelVisible);
        }

        private void OnDisable()
        {
            _disposables?.Dispose();
            _disposables = null;
            _startMiniGameListener?.Dispose();
            _startMiniGameListener = null;
            _button.onClick.RemoveListener(SwitchPanelVisible);
            // Disabling still publishes the end-of-dialog and hide messages, so listeners are
            // released even mid-speech.
            HideHelperWindow();
        }

        private void Init(MiniGamePrototype miniGamePrototype)
        {
            _startMiniGameListener?.Dispose();
            _startMiniGameListener = null;

            var sprite = miniGamePrototype.helperIcon;
            if (!sprite.IsNullOrDefault())
            {
                _icon.sprite = sprite;
            }
            if (!miniGamePrototype.hintSpeech.IsNullOrDefault())
            {
                // Only the first phrase shows as the resting hint text.
                _storyText.text = miniGamePrototype.hintSpeech.Phrases[0].text;
            }
        }

        private void SwitchPanelVisible()
        {
            if (_isShowing)
            {
                HideWindow();
            }
            else
            {
                // Published only when opening, not when closing.
                new CallHelperHintMinigameMessage().Publish();
                OpenWindow();
            }
        }

        /// <summary>
        /// OpenWindow and HideWindow guard on _isShowing so each animator trigger fires once per
        /// state change.
        /// </summary>
        private void OpenWindow()
        {
            if (_isShowing)
            {
                return;
            }
            _isShowing = true;
            _animator.SetTrigger(OPEN_WINDOW_ANIMATION);
        }

        private void HideWindow()
        {
            if (!_isShowing)
            {
                return;
            }
            _isShowing = false;
            _animator.SetTrigger(HIDE_WINDOW_ANIMATION);
        }

        private void CallHelper(HelperSpeechSO assetSo)
        {
            if (assetSo == null)
            {
                return;
            }

            if (assetSo.Phrases == null)
            {
                return;
            }

            if (assetSo.Phrases.Count == 0)
            {
                return;
            }

            // A call while a speech plays replaces it, as Helper's does.
            StopAllCoroutines();

            switch (assetSo.PhraseOrder)
            {
                case HelperSpeechSO.Order.RandomPhrase:
                {
                    StartCoroutine(ShowRandom(assetSo.Phrases));
                    break;
                }
                // Unlike Helper, an order other than these two values plays nothing.
                case HelperSpeechSO.Order.Queue:
                    StartCoroutine(ShowQueue(assetSo.Phrases));
                    break;
            }
        }

        private IEnumerator ShowRandom(IEnumerable<HelperSpeechSO.PhrasesStruct> speeches)
        {
            yield return ShowAndWait(speeches.GetRandom());
            HideHelperWindow();
        }

        private IEnumerator ShowQueue(IEnumerable<HelperSpeechSO.PhrasesStruct> speeches)
        {
            foreach (var speech in speeches)
            {
                yield return ShowAndWait(speech);
            }
            HideHelperWindow();
        }

        private IEnumerator ShowAndWait(HelperSpeechSO.PhrasesStruct phrase)
        {
            var endStamp = Time.realtimeSinceStartup;

            endStamp += phrase.clip == null ? DEFAULT_AWAIT_TIME : phrase.clip.length;

            OpenWindow();
            ShowHelperWindow(phrase);
            // Pressing the button while a phrase plays clears _isShowing through HideWindow, which
            // ends the wait early.
            while (_isShowing && Time.realtimeSinceStartup < endStamp)
            {
                yield return _waitEndFrame;
            }
            HideWindow();
        }

        private void ShowHelperWindow(HelperSpeechSO.PhrasesStruct phrase)
        {
            _storyText.text = phrase.text;
            if (phrase.clip != null)
            {
                new PlaySpeechAudioClipMessage(phrase.clip).Publish();
            }
        }

        private void HideHelperWindow()
        {
            new EndDialogMessage().Publish();
            new HideHelperMessage().Publish();
        }

        private void HideHelper()
        {
            // Stops any running phrase sequence, so HideHelperWindow is not published for it.
            StopAllCoroutines();
            HideWindow();
        }
    }
}
