/*
 * Drives the lose screen: it shows and hides by toggling its children, and its replay button
 * publishes ReplayMiniGameMessage and then hides the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Messages;

namespace WELVIZA.Minigames.SwipeSorting
{
    public class SwipeSortingLosePanel : MonoBehaviour
    {
        [SerializeField]
        private Button _replayBut;

        private void Start()
        {
            // Listeners added in code are cleared first, so the replay handler is attached once.
            _replayBut.onClick.RemoveAllListeners();
            _replayBut.onClick.AddListener(() =>
            {
                MessageExtensions.Publish(new ReplayMiniGameMessage());
                
                ClosePanel();
            });
        }

        public void OpenPanel()
        {
            SetActivePanel(true);
        }

        private void ClosePanel()
        {
            SetActivePanel(false);
        }

        /// <summary>
        /// Toggles only the children, so this object stays active while hidden.
        /// </summary>
        private void SetActivePanel(bool isActive)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(isActive);
            }
        }
    }
}
