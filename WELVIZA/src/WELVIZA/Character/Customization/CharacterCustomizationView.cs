/*
 * Base for one step of the character setup flow. CharacterSetup shows and hides steps through
 * SetActive and SetInactive and listens to the confirm and back events. Activate runs each time a
 * step becomes visible after being left, and subclasses call SetConfirmButtonActive and
 * SetBackButtonActive there. The default confirm and back handlers remove those listeners before
 * raising their event, so each visit adds them once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace WELVIZA.Character.Customization
{
    public abstract class CharacterCustomizationView : MonoBehaviour, IPriority
    {
        [SerializeField] private int _priority;
        [SerializeField, Tooltip("Must named: ConfirmButton")] private Button _confirmButton;
        [SerializeField] private Button _backButton;
        
        public event Action<CharacterCustomizationView> OnConfirmButtonPressed;
        public event Action<CharacterCustomizationView> OnBackButtonPressed;

        protected PlayerProfile PlayerData { get; private set; }
        
        private bool _wasInitialized;

        public virtual void Initialize(PlayerProfile playerData)
        {
            PlayerData = playerData;
            // Back starts hidden; SetActive sets its visibility from the step index.
            _backButton.gameObject.SetActive(false);
        }

        public void SetActive(bool value, int index)
        {
            gameObject.SetActive(value);
            // Only SetInactive clears the flag, so calling SetActive(true) again while the step is
            // already shown does not re-run Activate.
            if (value && !_wasInitialized)
            {
                _wasInitialized = true;
                Activate();
            }

            // The first step in the list has no earlier step, so its back button stays hidden.
            if (index == 0)
            {
                _backButton.gameObject.SetActive(false);
                return;
            }
            _backButton.gameObject.SetActive(true);
        }

        public void SetInactive()
        {
            if (!_wasInitialized) return;
            _wasInitialized = false;
            gameObject.SetActive(false);
        }

        protected void SetConfirmButtonActive(bool value)
        {
            if (value) _confirmButton.onClick.AddListener(CallConfirmButtonPressed);
            else _confirmButton.onClick.RemoveListener(CallConfirmButtonPressed);
        }

        protected void SetBackButtonActive(bool value)
        {
            if (value) _backButton.onClick.AddListener(CallBackButtonPressed);
            else _backButton.onClick.RemoveListener(CallBackButtonPressed);
        }

        protected abstract void Activate();

        protected virtual void CallConfirmButtonPressed()
        {
            SetConfirmButtonActive(false);
            SetBackButtonActive(false);
            OnConfirmButtonPressed?.Invoke(this);
        }
        
        protected virtual void CallBackButtonPressed()
        {
            SetBackButtonActive(false);
            SetConfirmButtonActive(false);
            OnBackButtonPressed?.Invoke(this);
        }

        public int Priority => _priority;
    }
}
