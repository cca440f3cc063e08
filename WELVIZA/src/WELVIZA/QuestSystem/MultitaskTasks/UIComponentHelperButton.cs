/*
 * A step completed by clicking a named, interactable Button. While the step is active, it shows a
 * tutorial arrow at the button, made by the injected factory, and listens for the click; the click
 * marks the step completed. Going inactive destroys the arrow and removes the listener. With
 * SaveCompletedFlag on, a later activation from Inactive resolves to Completed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace WELVIZA.QuestSystem.MultitaskTasks
{
    public class UiComponentHelperButton : UIComponentHelper<Button>
    {
        /// <summary>
        /// Receives the button's transform and the step data; when this is null, no arrow is shown.
        /// </summary>
        private readonly Func<Transform, MultitaskStepData, GameObject> _createTutorialArrow;
        private GameObject _tutorialArrow;
        private bool _wasCompleted;

        public UiComponentHelperButton(MultitaskStepData data, Func<Transform, MultitaskStepData, GameObject> createTutorialArrow) : base(
            data)
        {
            _createTutorialArrow = createTutorialArrow;
        }

        public override bool WasCompleted()
        {
            return _data.SaveCompletedFlag && _wasCompleted;
        }

        protected override void SetState(MultitaskStepState newState)
        {
            // Only a change from Inactive is checked here, not one from Completed as in
            // MultitaskStepSubTask.
            if (_currentState == MultitaskStepState.Inactive)
            {
                if (newState == MultitaskStepState.Active && WasCompleted())
                {
                    base.SetState(MultitaskStepState.Completed);
                    return;
                }
            }

            base.SetState(newState);
        }

        protected override bool IsActive()
        {
            // A non-interactable button counts as hidden, so Update drops the step until the
            // button becomes interactable again.
            return base.IsActive() && TargetComponent.interactable;
        }

        protected override void Complete()
        {
            _wasCompleted = true;
            base.Complete();
        }

        protected override void UpdateActive(bool isActive)
        {
            if (isActive)
            {
                if (_tutorialArrow == null)
                {
                    _tutorialArrow = _createTutorialArrow?.Invoke(TargetComponent.transform, _data);
                }

                // Each activation adds one listener; the early return on Active in SetActive and
                // the removal when the step goes Inactive keep it from being added twice.
                TargetComponent.onClick.AddListener(Complete);
            }
            else
            {
                if (_tutorialArrow != null)
                {
                    // Once the destroy has taken effect, the field compares equal to null, so a
                    // later activation creates a new arrow.
                    UnityEngine.Object.Destroy(_tutorialArrow);
                }

                // A step that was never activated has no target.
                if (IsTargetComponentExist())
                {
                    TargetComponent.onClick.RemoveListener(Complete);
                }
            }
        }
    }
}
