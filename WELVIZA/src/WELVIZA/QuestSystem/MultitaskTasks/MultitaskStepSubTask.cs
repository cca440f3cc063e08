/*
 * Runs a step whose work is another task. Activating the step creates a root GameObject, adds the
 * task component registered for the sub-task prototype's type, initializes it with a new
 * QuestMemento and activates it. When that task reports Completed, the step records it, removes
 * the task object and completes. Deactivating destroys the task object and sets Inactive without
 * raising an event. When the step data keeps the completed flag, a later activation from Inactive
 * or Completed resolves straight to Completed, and no task is created.
 */
using UnityEngine;

namespace WELVIZA.QuestSystem.MultitaskTasks
{
    public class MultitaskStepSubTask : MultitaskStep
    {
        /// <summary>
        /// Set once the sub-task completes and not cleared anywhere here; WasCompleted honours it
        /// only when SaveCompletedFlag is on.
        /// </summary>
        private bool _wasCompleted = false;
        private ITask _task = null;

        public MultitaskStepSubTask(MultitaskStepData data) : base(data)
        {
        }

        protected override void SetState(MultitaskStepState newState)
        {
            // Example: the sub-task completed, the step was deactivated, and SaveCompletedFlag is
            // true; SetActive(true) asks for Active but gets Completed, and no task is created.
            // With the flag off, the step goes Active and the task runs again.
            if (_currentState == MultitaskStepState.Inactive || _currentState == MultitaskStepState.Completed)
            {
                if (newState == MultitaskStepState.Active && WasCompleted())
                {
                    base.SetState(MultitaskStepState.Completed);
                    return;
                }
            }

            base.SetState(newState);
        }

        public override bool WasCompleted()
        {
            return _data.SaveCompletedFlag && _wasCompleted;
        }

        public override void Update()
        {
        }

        public override void SetActive(bool isActive)
        {
            if (_currentState == MultitaskStepState.Inactive && !isActive)
            {
                return;
            }

            if (_currentState == MultitaskStepState.Active && isActive)
            {
                return;
            }

            // Checked before either branch, so for an unregistered prototype type even
            // deactivation does nothing.
            if (!Quest.ComponentsByPrototypes.ContainsKey(_data.SubTask.GetType()))
            {
                Debug.LogError("Didnt set up TaskComponent for this TaskPrototype");
                return;
            }

            if (!isActive)
            {
                DeleteTaskHolder();
                // Set without raising onStateChanged, so a later activation builds the task again.
                _currentState = MultitaskStepState.Inactive;
                return;
            }

            // State is set before the task is created, because a task that completes during
            // Activate calls Complete from inside this call. A saved step that resolves to
            // Completed creates no task.
            SetState(MultitaskStepState.Active);
            if (_currentState == MultitaskStepState.Active)
            {
                CreateTaskHolder();
            }
        }

        private void CreateTaskHolder()
        {
            // Prevents a second task object while one already exists.
            if (_task != null)
            { 
                return;
            }

            var go = new GameObject(_data.SubTask.Title);
            go.transform.SetParent(null);
            var type = Quest.ComponentsByPrototypes[_data.SubTask.GetType()];
            _task = (ITask)go.AddComponent(type);
            // Each task gets its own new memento, so the ids the task saves on Activate go there
            // and not into the quest's memento.
            _task.Initialize(_data.SubTask, new QuestMemento());
            _task.onStatusUpdate += TaskComponentStatusUpdate;
            _task.Activate();
        }

        private void TaskComponentStatusUpdate(IQuestElement questElement, Status status)
        {
            // Only Completed matters; other status reports are ignored.
            if (status != Status.Completed)
            {
                return;
            }

            _wasCompleted = true;

            // The task is torn down before Complete raises the state change.
            DeleteTaskHolder();
            Complete();
        }

        private void DeleteTaskHolder()
        {
            if (_task == null)
            {
                return;
            }

            // Deactivate runs before the object is destroyed; only a task that is a Component has
            // an object to destroy.
            _task.Deactivate();
            if (_task is Component component)
            {
                Object.Destroy(component.gameObject);
            }

            _task = null;
        }
    }
}
