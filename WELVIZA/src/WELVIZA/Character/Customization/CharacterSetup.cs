/*
 * Drives the customization steps in list order: each view's confirm opens the next view and its
 * back opens the previous one. Confirming the last view saves the avatar and raises
 * _onAllCustomizationFinished.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace WELVIZA.Character.Customization
{
    public class CharacterSetup : MonoBehaviour
    {
        [SerializeField] private global::Customization _characterCustomization;
        [SerializeField] protected List<CharacterCustomizationView> _views = new List<CharacterCustomizationView>();
        [SerializeField] private UnityEvent _onAllCustomizationFinished;
        private PlayerProfile _playerData = PlayerProfile.Instance;
        
        private void Start()
        {
            Initialize();
        }

        protected virtual void Initialize()
        {
            foreach (var view in _views)
            {
                view.Initialize(_playerData);
                view.OnConfirmButtonPressed += ActivateTab;
                view.OnBackButtonPressed += GoToPreviousTab;
            }
            // IndexOf(null) is -1, so the shared logic below opens the view at index 0.
            ActivateTab(null);
        }

        private void OnDestroy()
        {
            foreach (var view in _views)
            {
                view.OnConfirmButtonPressed -= ActivateTab;
                view.OnBackButtonPressed -= GoToPreviousTab;
            }
        }

        private void OnSettingsChanged()
        {
            _characterCustomization?.ReloadSkin();
        }

        protected virtual void ActivateTab(CharacterCustomizationView view)
        {
            var index = _views.IndexOf(view);
            if (index >= 0)
            {
                _views[index].SetInactive();
            }

            // With four views, confirming view 2 hides it and opens view 3. Confirming view 3
            // makes index 4, which ends the flow.
            index++;
            if (index >= _views.Count)
            {
                AllSettingsCompleted();
                return;
            }

            _views[index].SetActive(true, index);
        }

        protected virtual void GoToPreviousTab(CharacterCustomizationView view)
        {
            var index = _views.IndexOf(view);
            // When back comes from the first view, that view stays shown; index then becomes -1
            // and nothing else happens.
            if (index > 0)
            {
                _views[index].SetInactive();
            }

            index--;
            if (index < 0)
            {
                return;
            }

            _views[index].SetActive(true, index);
        }

        private void AllSettingsCompleted()
        {
            // FindObjectOfType needs an active Avatar in the scene, otherwise this call throws.
            FindObjectOfType<Avatar>().SaveCustomization();
            _onAllCustomizationFinished?.Invoke();
        }
    }
}
