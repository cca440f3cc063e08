using UnityEngine;
using UnityEngine.Events;


namespace WELVIZA.Encyclopedia
{
    /// <summary>
    /// Shows a marker while any unlocked article remains unread.
    /// </summary>
    public class EncyclopediaButtonNotify : MonoBehaviour
    {
        [SerializeField] 
        private GameObject notifyVisualDisplay;
        
        private void OnEnable()
        {
            EncyclopediaManager.OnNewArticleUnlocked += OnNewArticleUnlock;
            EncyclopediaManager.OnArticleIsRead += OnArticleRead;
            
            // Refreshes on enable because unlock and read events are missed while disabled.
            UpdateState();
        }

        private void OnDisable()
        {
            EncyclopediaManager.OnNewArticleUnlocked -= OnNewArticleUnlock;
            EncyclopediaManager.OnArticleIsRead -= OnArticleRead;
        }

        private void OnNewArticleUnlock(EncyclopediaArticleSO article)
        {
            UpdateState();
        }

        private void OnArticleRead(EncyclopediaArticleSO article)
        {
            UpdateState();
        }

        private void UpdateState()
        {
            // Needs EncyclopediaManager.Instance to exist before this object is enabled.
            SetState(EncyclopediaManager.Instance.GetUnreadArticlesCount() > 0);
        }

        private void SetState(bool isActive)
        {
            notifyVisualDisplay.SetActive(isActive);
        }
    }
}
