/*
 * Shows one quiz answer on a button and reports clicks to whoever subscribed. Initialize sets the
 * text, drops earlier subscribers and picks the pressed sprite, so pressing the button shows
 * either the correct or the incorrect image. The click listener is attached once in Start and
 * hands the panel itself to the subscriber.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WELVIZA.Architecture;
using WELVIZA.Messages;
using WELVIZA.Sounds;
using SolroLix.Extensions;

namespace WELVIZA.Quiz
{
    public class QuizAnswerPanel : BaseMonoBehaviour
    {
        [SerializeField] private Sprite _incorrectSprite;
        [SerializeField] private Sprite _correctSrpite;

        [SerializeField] private TMP_Text _answerText;
        [SerializeField] private Button _button;

        public UnityAction<QuizAnswerPanel> OnClickedButton;

        private void Start()
        {
            _button.onClick.AddListener(ClickButton);
        }

        public void Initialize(string answerText, bool isCorrectlyAnswer)
        {
            _answerText.text = answerText;
            // Dropping old subscribers lets a reused panel be initialized again without earlier
            // handlers firing, so subscribe only after calling Initialize.
            OnClickedButton = null;
            SetLight(isCorrectlyAnswer);
        }

        private void SetLight(bool isCorrectlyAnswer)
        {
            // SpriteState is a struct, so it is copied, edited and assigned back below; editing
            // the copy without that assignment would leave the button unchanged.
            var spriteState = _button.spriteState;
            if (isCorrectlyAnswer)
                spriteState.pressedSprite = _correctSrpite;
            else
                spriteState.pressedSprite = _incorrectSprite;
            _button.spriteState = spriteState;
        }
        private void ClickButton()
        {
            OnClickedButton?.Invoke(this);

        }

        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();
            if (_answerText.IsNullOrDefault())
            {
                _answerText = gameObject.GetComponentInChildren<TextMeshProUGUI>();
            }
            if(_button.IsNullOrDefault())
            {
                _button = gameObject.GetComponent<Button>();
            }
        }
    }
}
