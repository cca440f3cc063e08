/*
 * Runs the dress-up mini game. A StartMiniGameMessage delivers a prototype, and anything but a
 * customization prototype ends the game at once. Otherwise one toggle is built per clothing item
 * with this game as owner, and SetCustomizationAsset and PassCheck are left open for choices to
 * report to. A right choice enables the complete button through OnPassCheck and, once any helper
 * dialog is gone, plays the outro. Pressing the button then opens the chosen assets and publishes
 * EndMiniGameMessage.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using WELVIZA.Architecture;
using WELVIZA.Helper;
using WELVIZA.Messages;
using WELVIZA.Sounds;
using SolroLix.Extensions;

namespace WELVIZA.Minigames.Customization
{
    public class CustomizationMiniGame : BaseMonoBehaviour
    {
        /// <summary>
        /// Hash of the trigger that starts the outro on the button container's animator.
        /// </summary>
        private static readonly int Action = Animator.StringToHash("Action");
        #region [Fields]

        [SerializeField] private GameObject _dialogForHelperSpeech;

        [SerializeField] private CustomizationMiniGameToggle customizationTogglePrefab;
        [SerializeField] private Animator _customizationButtonContainer;

        [SerializeField] private string _outroText = "Чтобы начать играть, нужно правильно переодеться!";
        
        [HeaderAttribute("Title")]
        [SerializeField] private TMP_Text _title;

        [HeaderAttribute("Data")]
        [SerializeField] private CustomizationSO _customizationSo;

        private Gender _gender;
        private CustomizationMiniGamePrototype _customizationMiniGamePrototypeData;

        private List<Toggle> _customizationButtons = new List<Toggle>();

        private CustomizationMiniGameAssetSO _customizationAssetSo;

        /// <summary>
        /// Holds the latest check only; a wrong choice after a right one clears it again.
        /// </summary>
        private bool _canComplete;

        private GameObject _dialogPrefab;

        public static UnityAction <bool> OnPassCheck;
        
        private WaitForEndOfFrame wait = new WaitForEndOfFrame();

        [HeaderAttribute("Sound")]
        [SerializeField] private PlaySoundFromLocalLibrary _rightChoiceSound;
        [SerializeField] private PlaySoundFromLocalLibrary _wrongChoiceSound;
        [SerializeField] private PlaySoundFromLocalLibrary _completeSound;

        private System.IDisposable _disposable;

        #endregion

        #region [MonoBehaviour methods]

        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();
            
            if (_customizationSo.IsNullOrDefault()) _customizationSo = AssetsEditorUtility.FindAndLoadAsset<CustomizationSO>();
        }

        private void OnEnable()
        {
            // The subscription is disposed in SetPrototype, so only the first start message after
            // each enable reaches this object.
            _disposable = MessageUtility.Subscribe<StartMiniGameMessage>(OnMessage);
            CustomizationCompleteButton.OnClick += Complete;
        }

        private void OnDisable()
        {
            _disposable?.Dispose();
            _disposable = null;
            CustomizationCompleteButton.OnClick -= Complete;
        }

        private void OnMessage(StartMiniGameMessage message)
        {
            SetPrototype(message.MiniGamePrototype);
        }

        #endregion

        #region [Methods]

        private void SetPrototype(MiniGamePrototype prototype)
        {
            _disposable?.Dispose();
            _disposable = null;
            
            if (prototype is not CustomizationMiniGamePrototype customizationPrototype)
            {
                // A prototype of the wrong type ends the mini game at once instead of building
                // toggles.
                MessageExtensions.Publish(default(EndMiniGameMessage));
                Debug.LogWarningFormat("Something was wrong with prototype");
                return;
            }

            _customizationMiniGamePrototypeData = customizationPrototype;
            
            Init();
        }

        private void Init()
        {
            _gender = _customizationSo.gender;
            
            // The toggles of an earlier start are removed before the new ones are built, and a
            // choice made then no longer completes.
            foreach (var toggle in _customizationButtons)
            {
                Destroy(toggle.gameObject);
            }
            _customizationButtons.Clear();
            _canComplete = false;

            foreach (var item in _customizationMiniGamePrototypeData.Clothes)
            {
                CustomizationMiniGameToggle button = Instantiate(customizationTogglePrefab, _customizationButtonContainer.transform);
                // Each toggle gets this game to report back to, plus the gender read from the data
                // asset at the start of Init.
                button.Init(item, this, _gender);
                _customizationButtons.Add(button.GetComponent<Toggle>());
            }
        }

        public void SetCustomizationAsset(CustomizationMiniGameAssetSO chosenAssetSo)
        {
            _customizationAssetSo = chosenAssetSo;
        }

        public void PassCheck(bool right, HelperSpeechSO speech)
        {
            _canComplete = right;
            // Raised on every check, right or wrong, so the complete button always shows the
            // latest result.
            OnPassCheck?.Invoke(_canComplete);
            
            PlaySound(right);
            
            // Runs before the coroutine starts, so _dialogPrefab already holds this check's
            // dialog, or null when there is no speech.
            PlaySpeech(speech);

            if (right)
            {
                StartCoroutine(WaitForDialogPrefabHide());
            }
        }

        private void PlaySound(bool right)
        {
            if (right && _rightChoiceSound.IsNullOrDefault() == false)
            {
                _rightChoiceSound.Do();
            }
            else if(right== false && _wrongChoiceSound.IsNullOrDefault() == false)
            {
                _wrongChoiceSound.Do();
            }
        }

        private void PlaySpeech(HelperSpeechSO speech)
        {
            if (speech.IsNullOrDefault())
            {
                _dialogPrefab = null;
                return;
            }

            _dialogPrefab = Instantiate(_dialogForHelperSpeech);
            _dialogPrefab.GetComponent<HelperFungusDialog>().Init(speech);
        }

        private void SetOutroTitleText()
        {
            _title.text = _outroText;
        }

        private void PlayOutroAnimation()
        {
            _customizationButtonContainer.SetTrigger(Action);
            _completeSound.Do();
            SetOutroTitleText();
        }

        private IEnumerator WaitForDialogPrefabHide()
        {
            // Polls each frame until the dialog object reports null or default; with no speech it
            // is null already, so the outro plays at once inside StartCoroutine.
            while (_dialogPrefab.IsNullOrDefault() == false)
            {
                yield return wait;
            }
            PlayOutroAnimation();
        }

        private void Complete()
        {
            // Clicks before a right choice, or after a later wrong one, do nothing.
            if (_canComplete == false) return;
            // Needs SetCustomizationAsset to have been called for the chosen item before this
            // point.
            _customizationAssetSo.OpenAssets(false);
            MessageExtensions.Publish(default(EndMiniGameMessage));
        }

        #endregion
    }
}
