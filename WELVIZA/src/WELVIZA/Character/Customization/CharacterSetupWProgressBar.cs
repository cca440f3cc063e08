/*
 * Adds a progress bar to CharacterSetup and sets it after each step change to the index of the
 * first view still active.
 */
using System.Linq;
using UnityEngine;
using WELVIZA.UiElements;

namespace WELVIZA.Character.Customization
{
    public class CharacterSetupWProgressBar : CharacterSetup
    {
        [SerializeField] private ProgressBar _progressBar;
        protected override void Initialize()
        {
            // The bar is set up before base.Initialize because that call already opens the first
            // view and sets the bar's value.
            _progressBar.Init(-1, _views.Count);
            base.Initialize();
        }

        protected override void ActivateTab(CharacterCustomizationView view)
        {
            base.ActivateTab(view);
            var activeView = _views.FirstOrDefault(v => v.gameObject.activeSelf);
            int index = _views.IndexOf(activeView);
            // No active view means the last step was confirmed, so the bar is filled to the view
            // count.
            if (index < 0 || index >= _views.Count)
            {
                _progressBar.SetValue(_views.Count);
                return;
            }
            _progressBar.SetValue(index);
        }

        protected override void GoToPreviousTab(CharacterCustomizationView view)
        {
            base.GoToPreviousTab(view);
            var activeView = _views.FirstOrDefault(v => v.gameObject.activeSelf);
            int index = _views.IndexOf(activeView);
            _progressBar.SetValue(index);
        }
    }
}
