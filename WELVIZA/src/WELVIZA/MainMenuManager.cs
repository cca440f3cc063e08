using UnityEngine;
using WELVIZA.Networking;

namespace WELVIZA
{
    /// <summary>
    /// What the login screen's buttons lead to: entering the game, or forgetting the saved login.
    /// </summary>
    public class MainMenuManager : MonoBehaviour
    {
        /// <summary>
        /// The game's main scene, the one a network error returns to as well.
        /// </summary>
        private const int MAIN_SCENE_ID = 194;

        public void OnClickNewGame()
        {
            SceneManager.Instance.LoadScene(MAIN_SCENE_ID);
        }

        /// <summary>
        /// The next start offers the login choice again instead of Continue.
        /// </summary>
        public void OnClickExit()
        {
            PlayerPrefs.DeleteKey(nameof(SavedAuthenticationDataCrutched));
            PlayerPrefs.Save();
        }
    }
}
