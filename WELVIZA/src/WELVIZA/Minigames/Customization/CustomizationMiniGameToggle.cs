/*
 * One answer toggle in the clothing minigame. Init fills its title, image and check mark from a
 * CustomizationMiniGameAssetSO, chosen by gender and by whether the asset is the right choice.
 * Turning the toggle on raises its canvas and reports the answer to CustomizationMiniGame through
 * PassCheck; a right choice also hands over the asset. The static OnPassCheck event makes every
 * enabled toggle non-interactable while its argument is true.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Architecture;
using WELVIZA.UiElements.Validation;
using SolroLix.Extensions;

namespace WELVIZA.Minigames.Customization
{
    [RequireComponent(typeof(Toggle))]
    public class CustomizationMiniGameToggle : BaseMonoBehaviour
    {
        private const string TITLE_PATH = "Title";
        private const string IMAGE_PATH = "ClothGroup/Image: Cloth";
        
        [SerializeField] private TMP_Text _title;
        [SerializeField] private Image _image;
        [SerializeField] private Toggle _toggle;
        [SerializeField] private Canvas _canvas;
        
        [Header("CheckMark"), SerializeField] private Image _checkMark;
        [SerializeField] private Sprite _rightSelectionCheckMark;
        [SerializeField] private Sprite _wrongSelectionCheckMark;
        
        private CustomizationMiniGameAssetSO _asset;
        private CustomizationMiniGame _manager;
        private Gender _gender;

        private void OnEnable()
        {
            // The subscription is static, so it is paired with removal in OnDisable to leave no
            // handlers from disabled toggles.
            CustomizationMiniGame.OnPassCheck += DisableButton;
            _toggle.onValueChanged.AddListener(Broadcast);
        }

        private void OnDisable()
        {
            CustomizationMiniGame.OnPassCheck -= DisableButton;
            _toggle.onValueChanged.RemoveListener(Broadcast);
        }

        public void Init(CustomizationMiniGameAssetSO asset, CustomizationMiniGame manager, Gender gender)
        {
            _asset = asset;
            _manager = manager;
            _gender = gender;
            // Toggles sharing the parent ToggleGroup can have at most one of them on.
            _toggle.group = GetComponentInParent<ToggleGroup>();
            if (asset.isRightChoice) {
                RightCloth();
            }
            else {
                GarbageCloth();
            }
        }

        private void RightCloth()
        {
            // Only Male and Female are mapped; any other Gender value makes this switch expression
            // throw.
            var asset = _gender switch {
                Gender.Male   => _asset.customizationBoyAssetSo,
                Gender.Female => _asset.customizationGirlAssetSo
            };
            _title.text  = asset.Title;
            _image.sprite = asset.Sprite;
            
            _checkMark.sprite = _rightSelectionCheckMark;
        }
        
        private void GarbageCloth()
        {
            // Unlike in RightCloth, other Gender values leave the title and image unchanged here.
            switch ( _gender ) {
                case Gender.Male:
                    _title.text  = _asset.clothBoyName;
                    _image.sprite = _asset.clothBoySprite;
                    break;
                case Gender.Female:
                    _title.text  = _asset.clothGirlName;
                    _image.sprite = _asset.clothGirlSprite;
                    break;
            }
            
            _checkMark.sprite = _wrongSelectionCheckMark;
        }

        private void Broadcast(bool value)
        {
            if (!value) 
            {
                // The selected toggle sorts above the others, and the one being switched off drops
                // back to order 0.
                _canvas.sortingOrder = 0;
                return;
            }
            _canvas.sortingOrder = 1;
            
            // A wrong choice is still reported, together with its helper speech asset, but only a
            // right choice sets the customization asset.
            _manager.PassCheck(_asset.isRightChoice, _asset.helperSpeechAsset);

            if (_asset.isRightChoice) 
            {
                _manager.SetCustomizationAsset(_asset);
            }
            
        }

        private void DisableButton(bool value)
        {
            _toggle.interactable = !value;
        }
        
        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();

            // Missing references are filled from fixed child paths. If a path is not found, Find
            // returns null and GetComponent throws.
            if (_title.IsNullOrDefault()) 
            {
                _title = transform.Find(TITLE_PATH).GetComponent<TMP_Text>();
            }
            
            if (_image.IsNullOrDefault()) 
            {
                _image = transform.Find(IMAGE_PATH).GetComponent<Image>();
            }
            
            if (_toggle.IsNullOrDefault()) 
            {
                _toggle = GetComponent<Toggle>();
            }

            if (_canvas.IsNullOrDefault()) 
            {
                _canvas = transform.GetComponent<Canvas>();
            }
        }
    }
}
