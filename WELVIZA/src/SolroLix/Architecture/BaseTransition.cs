using UnityEngine;

namespace SolroLix.Architecture
{
    /// <summary>
    /// Screen cover shown while SceneManager swaps scenes: the new scene is loaded once IsCovered,
    /// then OnSceneLoaded uncovers it.
    /// </summary>
    public class BaseTransition : MonoBehaviour
    {
        public bool IsCovered { get; protected set; } = true;

        public virtual void OnSceneLoaded()
        {
            Destroy(gameObject);
        }
    }
}
