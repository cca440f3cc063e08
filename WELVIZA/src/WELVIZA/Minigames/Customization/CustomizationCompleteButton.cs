/*
 * Drives the button that finishes the customization mini game. It starts in its disabled look, and
 * each pass-check result from the mini game swaps its text, sprite, click sound and the animator's
 * Enabled flag. A click always raises the static OnClick and plays the sound for the current look;
 * the mini game decides whether that click completes anything.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using WELVIZA.Architecture;
using WELVIZA.Sounds;
using SolroLix.Extensions;

namespace WELVIZA.Minigames.Customization
{
    [RequireComponent(typeof(Button))]
    [RequireComponent(typeof(Animator))]
    public class CustomizationCompleteButton : BaseMonoBehaviour
    {
        #region [Fields]

        /// <summary>
        /// Must match the bool parameter's name in the button's animator controller.
        /// </summary>
        private const string ANIMATION_BOOL_ENABLED = "Enabled";
        
        [SerializeField] private Button _button;
        [SerializeField] private Image _image;
        [SerializeField] private Animator _animator;
        [SerializeField] private TMP_Text _textEnabled;
        [SerializeField] private TMP_Text _textDisabled;
        
        [SerializeField] private Sprite _spriteEnabled;
        [SerializeField] private Sprite _spriteDisabled;

        [SerializeField] private PlaySoundFromLocalLibrary _enabledSoundClick;
        [SerializeField] private PlaySoundFromLocalLibrary _disabledSoundClick; 
        
        private PlaySoundFromLocalLibrary _soundClick;
        
        public static UnityAction OnClick;

        #endregion

        #region [MonoBehaviour methods]

        private void OnEnable()
        {
            CustomizationMiniGame.OnPassCheck += EnableCompleteButton;
            _button.onClick.AddListener(Complete);
        }

        private void OnDisable()
        {
            CustomizationMiniGame.OnPassCheck -= EnableCompleteButton;
            _button.onClick.RemoveListener(Complete);
        }

        private void Awake()
        {
            // Awake runs before OnEnable, so the button shows the disabled look before it starts
            // listening for check results.
            EnableCompleteButton(false);
        }

        #endregion

        #region [Methods]

        private void EnableCompleteButton(bool value)
        {
            _textEnabled.enabled = value;
            _textDisabled.enabled = !value;

            _image.sprite = value ? _spriteEnabled : _spriteDisabled;
            // Clicks before any check play the disabled sound set here from Awake.
            _soundClick = value ? _enabledSoundClick : _disabledSoundClick;
            
            _animator.SetBool(ANIMATION_BOOL_ENABLED, value);
        }

        private void Complete()
        {
            OnClick?.Invoke();
            // Plays nothing if no sound component is set for the current look.
            _soundClick?.Do();
        }

        #endregion

        #region [OnEditorValidate method]
        
        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();
            
            // Fills unset references from this object's own components in the editor; Button and
            // Animator are guaranteed there by RequireComponent.
            if(_image.IsNullOrDefault()) _image = GetComponent<Image>();
            if(_button.IsNullOrDefault()) _button = GetComponent<Button>();
            if(_animator.IsNullOrDefault()) _animator = GetComponent<Animator>();
        }

        #endregion
    }
}
