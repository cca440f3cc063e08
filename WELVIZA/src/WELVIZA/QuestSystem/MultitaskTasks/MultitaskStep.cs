/*
 * Base for one step of a multitask. It holds the step data and the current state, which starts at
 * NONE, and reports state changes through onStateChanged. Complete moves to Completed through
 * SetState.
 */
using System;

namespace WELVIZA.QuestSystem.MultitaskTasks
{
    public abstract class MultitaskStep
    {
        public event Action<MultitaskStep, MultitaskStepState> onStateChanged;

        protected MultitaskStepState _currentState;
        protected MultitaskStepData _data;

        protected MultitaskStep(MultitaskStepData data)
        {
            _data = data;
            _currentState = MultitaskStepState.NONE;
        }

        public abstract void Update();
        public abstract void SetActive(bool isActive);
        public abstract bool WasCompleted();

        protected virtual void Complete()
        {
            SetState(MultitaskStepState.Completed);
        }

        protected virtual void SetState(MultitaskStepState newState)
        {
            // A repeat of the current state is dropped, except Inactive, which is raised on each
            // call; UIComponentHelper.Update sets it on every poll while its target is hidden.
            if (newState != MultitaskStepState.Inactive && _currentState == newState)
            {
                return;
            }

            _currentState = newState;
            onStateChanged?.Invoke(this, _currentState);
        }
    }
}
