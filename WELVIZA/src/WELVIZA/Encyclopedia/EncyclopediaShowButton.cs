/*
 * Looks up the Button on the same GameObject each time it is enabled, adds ShowAction as its click
 * listener, and removes that listener again when disabled, so the listener is only attached while
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Windows;

namespace WELVIZA.Encyclopedia
{
    public class EncyclopediaShowButton : MonoBehaviour
    {
        private Button _button;

        private void OnEnable()
        {
            _button = GetComponent<Button>();

            if (_button != null)
            {
                _button.onClick.AddListener(ShowAction);
            }
        }

        private void OnDisable()
        {
            if (_button != null)
            {
                _button.onClick.RemoveListener(ShowAction);
            }
        }

        private void ShowAction()
        {
        }
    }
}
