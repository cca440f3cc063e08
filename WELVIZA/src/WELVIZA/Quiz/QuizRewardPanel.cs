using TMPro;
using UnityEngine;
using WELVIZA.Architecture;

namespace WELVIZA.Quiz
{
    /// <summary>
    /// One step of the reward ladder: its coins and a light for the level the player stands on,
    /// green after a right answer and red after a wrong one.
    /// </summary>
    public class QuizRewardPanel : BaseMonoBehaviour
    {
        [SerializeField] private TMP_Text _textCoins;
        [SerializeField] private GameObject _correctLight;
        [SerializeField] private GameObject _incorrectLight;

        public void Initialize(int coins)
        {
            _textCoins.text = coins.ToString();
            HideLight();
        }

        public void HideLight()
        {
            _correctLight.SetActive(false);
            _incorrectLight.SetActive(false);
        }

        public void ShowLightForCorrectlyAnswer()
        {
            _incorrectLight.SetActive(false);
            _correctLight.SetActive(true);
        }

        public void ShowLightForInCorrectlyAnswer()
        {
            _correctLight.SetActive(false);
            _incorrectLight.SetActive(true);
        }
    }
}
