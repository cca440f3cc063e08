/*
 * Base for steps that point at a UI component found by GameObject name. SetActive(true) looks the
 * target up by ButtonName if none is held yet. It goes Active and calls UpdateActive(true) only
 * when the target exists and is active in the hierarchy; otherwise the step is set Inactive.
 * Subclasses supply UpdateActive to hook and unhook their behaviour, and they may narrow IsActive.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELVIZA.QuestSystem.MultitaskTasks
{
    public abstract class UIComponentHelper<T> : MultitaskStep where T : Component
    {

        protected UIComponentHelper(MultitaskStepData data) : base(data)
        {
        }

        /// <summary>
        /// Once found, it is kept; the lookup runs again only while this compares equal to null.
        /// </summary>
        protected T TargetComponent { get; private set; }

        public override void Update()
        {
            // Polled every update so that a target that gets hidden drops the step back to
            // Inactive, taking its hooks off; a target shown again while the step is still the
            // current one takes them back.
            if (!IsActive())
            {
                // UpdateActive(false) runs on every poll while the target is hidden, so
                // implementations must cope with being called repeatedly.
                UpdateActive(false);
                SetState(MultitaskStepState.Inactive);
            }
            else if (_currentState == MultitaskStepState.Inactive)
            {
                SetActive(true);
            }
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

            if (!isActive)
            {
                // Deactivation only unhooks through UpdateActive; it leaves the state unchanged.
                UpdateActive(isActive);
                return;
            }

            if (!IsTargetComponentExist())
            {
                FindTarget();
            }
            
            // A target that is missing, hidden, or fails a subclass check leaves the step
            // Inactive, and Update tries again later.
            if (!IsActive())
            {
                SetState(MultitaskStepState.Inactive);
                return;
            }

            SetState(MultitaskStepState.Active);
            // A subclass SetState can turn Active into Completed, so hooks are added only if the
            // step really became Active.
            if (_currentState == MultitaskStepState.Active)
            {
                UpdateActive(isActive);
            }
        }

        protected virtual bool IsActive()
        {
            return IsTargetComponentExist()
                   && TargetComponent.gameObject.activeInHierarchy;
        }

        protected bool IsTargetComponentExist()
        {
            // Unity's null comparison also treats a destroyed component as missing, so a destroyed
            // target is looked up again.
            return TargetComponent != null;
        }

        private void FindTarget()
        {
            if (!TryFindTargetComponent(_data.ButtonName, out T targetComponent))
            {
                return;
            }

            TargetComponent = targetComponent;
        }

        private bool TryFindTargetComponent(string name, out T component)
        {
            component = FindTargetObject(name)?.GetComponent<T>();
            return component != null;
        }

        private GameObject FindTargetObject(string name)
        {
            // GameObject.Find returns only an active object, the first one with that name.
            return GameObject.Find(name);
        }

        protected abstract void UpdateActive(bool isActive);
    }
}
