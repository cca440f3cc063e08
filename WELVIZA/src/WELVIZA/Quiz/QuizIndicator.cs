/*
 * Two answer lights, one for incorrect and one for correct, which are both hidden in Start and
 * then switched on one at a time; nothing here turns a light off again after Start. In the editor,
 * empty references are filled from children named Red and Green.
 */
using UnityEngine;
using WELVIZA.Architecture;
using SolroLix.Extensions;

namespace WELVIZA.Quiz
{
    public class QuizIndicator : BaseMonoBehaviour
    {
        [SerializeField] private GameObject _incorrectLight;
        [SerializeField] private GameObject _correctLight;

        private const string INCORRECT_LIGHT = "Red";
        private const string CORRECT_LIGHT = "Green";

        private void Start()
        {
            HideAllLight();
        }

        public void ShowIncorrectLight()
        {
            _incorrectLight.SetActive(true);
        }

        public void ShowCorrectLight()
        {
            _correctLight.SetActive(true);
        }

        private void HideAllLight()
        {
            _incorrectLight.SetActive(false);
            _correctLight.SetActive(false);
        }

        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();
            if (_incorrectLight.IsNullOrDefault())
            {
                // transform.Find with a plain name searches only direct children, so the child
                // must carry exactly this name or the lookup finds nothing.
                _incorrectLight = transform.Find(INCORRECT_LIGHT).gameObject;
            }

            if (_correctLight.IsNullOrDefault())
            {
                _correctLight = transform.Find(CORRECT_LIGHT).gameObject;
            }
        }
    }
}
