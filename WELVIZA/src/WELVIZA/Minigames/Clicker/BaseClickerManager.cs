/*
 * Runs a clicker minigame on the message bus. Init casts the prototype and lets a subclass fill in
 * the range and step through ParametersInit. It then sets up the progress bar and publishes
 * PlayMiniGameMessage. Each ClickObjectMessage adds the step to the bar, and once the bar is full
 * a FinishMiniGameMessage goes out, which this same object receives and turns into EndGame. Both
 * listeners are created in OnEnable and released in OnDisable, but EndGame drops only the click
 * listener, so clicks stop counting after the finish.
 */
using UnityEngine;
using WELVIZA.UiElements;
using WELVIZA.Messages;

namespace WELVIZA.Minigames.Clicker
{
    /// <summary>
    /// Base class for clicker type of minigames. Override OnObjectClicked. 
    /// </summary>
    public abstract class BaseClickerManager : MiniGameManagerExtended
    {
        public ProgressBar _progressBar;
        [SerializeField] protected float _maxProgressBarValue = 5f;

        protected ClickerPrototype _clickerPrototype;

        protected float _progressStep;
        protected float _minProgressBarValue;

        private System.IDisposable _clickObjectListener;
        private System.IDisposable _finishMiniGameListener;

        /// <summary>
        /// Set in Awake by whichever instance wakes last; nothing here clears it.
        /// </summary>
        public static BaseClickerManager Instance;

        protected virtual void Awake()
        {
            Instance = this;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            _clickObjectListener = MessageUtility.Subscribe<ClickObjectMessage>(OnMessage);
            _finishMiniGameListener = MessageUtility.Subscribe<FinishMiniGameMessage>(OnMessage);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            _clickObjectListener?.Dispose();
            _clickObjectListener = null;
            _finishMiniGameListener?.Dispose();
            _finishMiniGameListener = null;
        }

        private void OnMessage(ClickObjectMessage message)
        {
            OnObjectClicked(message.ClickableObject);
        }

        private void OnMessage(FinishMiniGameMessage message)
        {
            EndGame();
        }


        protected override void Init(MiniGamePrototype miniGamePrototype)
        {
            base.Init(miniGamePrototype);
            // On a wrong prototype type the base Init has already run but nothing below it does,
            // so the bar stays uninitialised and no game starts.
            if (!(miniGamePrototype is ClickerPrototype))
            {
                Debug.LogError($"ClickerManager received {miniGamePrototype.name}, but it's not ClickerProtorype. Check this");
                return;
            }
            this._clickerPrototype = (ClickerPrototype)miniGamePrototype;

            // Runs before the bar is set up so a subclass can assign _minProgressBarValue,
            // _maxProgressBarValue and _progressStep first; with no override the step stays 0 and
            // clicks add nothing.
            ParametersInit();

            _progressBar.Init(_minProgressBarValue, _maxProgressBarValue);
            OnGameStarted?.Invoke();
            StartGame();
        }

        protected virtual void StartGame()
        {
            new PlayMiniGameMessage().Publish();
        }

        protected virtual void EndGame()
        {
            _clickObjectListener?.Dispose();
            _clickObjectListener = null;
            OnGameCompleted?.Invoke();
        }
        /******************************** Gameplay Logic *************************************/
        private void OnObjectClicked(ClickableObject clickableObject)
        {
            ProgressUpdate(_progressStep);
        }

        protected virtual void ProgressUpdate(float val)
        {
            // Example: with a range of 0 to 5, a step of 1 and a value of 4.5, the sum 5.5 is
            // clamped to 5.
            float currentValue = Mathf.Clamp(_progressBar.Value + val, _minProgressBarValue, _maxProgressBarValue);
            _progressBar.SetValue(currentValue);

            if (_progressBar.Progress >= 1f)
            {
                new FinishMiniGameMessage().Publish();
            }
        }

        protected virtual void ParametersInit() { }
    }
}
