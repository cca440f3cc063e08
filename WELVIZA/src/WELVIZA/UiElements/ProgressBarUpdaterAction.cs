/*
 * Shows a ProgressBar for one quest task, chosen by the prototype's Id, while that task runs.
 * Awake hides the view and listens only for task activation. When the matching task activates, the
 * activate listener is dropped and listeners for progress and completion take its place. Progress
 * messages drive the bar and an optional counter, while completion drops all listeners and hides
 * the view after DelayBeforeTurnOff seconds. OnDisable drops the listeners and hides the view at
 * once.
 */
namespace WELVIZA.UiElements
{
    using System;
    using System.Collections;
    using UnityEngine;
    using TMPro;
    using Architecture;
    using Messages;
    using QuestSystem;

    [RequireComponent(typeof(ProgressBar))]
    public class ProgressBarUpdaterAction : BaseMonoBehaviour
    {

        [SerializeField] private TaskPrototype _taskPrototype;
        [SerializeField] private ProgressBar _progressBar;
        [SerializeField] private Canvas _view;
        /// <summary>
        /// Seconds between the task's completion and hiding the view.
        /// </summary>
        [SerializeField] private float DelayBeforeTurnOff = 1;

        /// <summary>
        /// Only decides whether the counter text is shown, and the text is still written while it
        /// is hidden.
        /// </summary>
        [SerializeField] private bool isUsingCounter;
        [SerializeField] private TMP_Text _counterText;

        private IDisposable _taskProgressChangedListener;
        private IDisposable _taskActivateListener;
        private IDisposable _taskCompleteListener;
        private Coroutine _turningOff;

        private void Awake()
        {
            if (_progressBar == null || _taskPrototype == null)
            {
                enabled = false;
                return;
            }
            TurnOffProgressBar();
            _taskActivateListener = MessageUtility.Subscribe<TaskActivateMessage>(OnMessage);
        }

        private void OnMessage(TaskProgressChangedMessage message)
        {
            UpdateProgressBar(message.ID, message.Progress, message.Amount);
        }

        private void OnMessage(TaskActivateMessage message)
        {
            Subscribe(message.Task);
        }

        private void OnMessage(TaskCompleteMessage message)
        {
            Unsubscribe(message.Task);
        }

        private void Subscribe(ITask task)
        {
            if (task.Id != _taskPrototype.Id)
            {
                return;
            }
            // Cancels a hide still pending from an earlier completion, so that it cannot hide the
            // view just shown.
            StopTurningOff();
            TurnOnProgressBar();
            _taskActivateListener?.Dispose();
            _taskActivateListener = null;
            _taskCompleteListener = MessageUtility.Subscribe<TaskCompleteMessage>(OnMessage);
            _taskProgressChangedListener = MessageUtility.Subscribe<TaskProgressChangedMessage>(OnMessage);
        }

        private void StopTurningOff()
        {
            if (_turningOff != null)
            {
                StopCoroutine(_turningOff);
            }
        }

        private void Unsubscribe(ITask task)
        {
            if (task.Id != _taskPrototype.Id)
            {
                return;
            }

            // The hide is delayed, so the finished bar stays visible for DelayBeforeTurnOff
            // seconds, and after this call no message listener remains.
            _turningOff = StartCoroutine(DelayedTurnOff());
            Unsubscribe();
        }

        private void Unsubscribe()
        {
            _taskActivateListener?.Dispose();
            _taskActivateListener = null;
            _taskCompleteListener?.Dispose();
            _taskCompleteListener = null;
            _taskProgressChangedListener?.Dispose();
            _taskProgressChangedListener = null;
        }

        private IEnumerator DelayedTurnOff()
        {
            yield return new WaitForSeconds(DelayBeforeTurnOff);
            TurnOffProgressBar();
        }

        private void TurnOnProgressBar()
        {
            TurnProgressBar(true);
        }

        private void TurnOffProgressBar()
        {
            TurnProgressBar(false);
        }

        private void TurnProgressBar(bool value)
        {
            // Without a Canvas nothing is changed, and that includes the counter.
            if (_view is null)
            {
                return;
            }
            _view.enabled = value;

            if (_counterText is null)
            {
                return;
            }
            _counterText.gameObject.SetActive(isUsingCounter);
            // Resets the counter both on showing and on hiding, so with NeedAmount 10 it reads
            // "0/10" until progress arrives.
            _counterText.text = $"0/{_taskPrototype.NeedAmount}";
        }

        private void OnDisable()
        {
            Unsubscribe();
            StopTurningOff();
            TurnOffProgressBar();
        }

        private void UpdateProgressBar(int taskPrototypeId, float progressValue, int currentAmount)
        {
            if (taskPrototypeId != _taskPrototype.Id)
            {
                return;
            }
            // Progress messages go through SetProgress, so the bar's Value follows as Start +
            // Division × progress.
            _progressBar.SetProgress(progressValue);
            if (_counterText is null)
            {
                return;
            }
            // With 3 done out of NeedAmount 10 the counter reads "3/10".
            _counterText.text = $"{currentAmount}/{_taskPrototype.NeedAmount}";
        }

        /// <summary>
        /// In the editor, fills missing references from this object or its children. It warns when
        /// no prototype is set, the case in which Awake disables the component.
        /// </summary>
        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();
            if (_progressBar is null)
            {
                _progressBar = GetComponent<ProgressBar>();
            }
            if (_view is null)
            {
                _view = GetComponent<Canvas>();
            }

            if (_counterText is null)
            {
                _counterText = GetComponentInChildren<TMP_Text>();
            }

            #region [ errors, warnings and infos ]
            if (_taskPrototype == null)
            {
                Debug.LogWarning($"Task prototype is NULL. This component will be DISABLED in play mode.", this);
            }
            #endregion
        }
    }
}
