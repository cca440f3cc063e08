/*
 * One entry in the encyclopedia list. Init stores the article, labels the button and renames its
 * GameObject after the title, and shows the unread marker when the article is not read. While
 * enabled, it hides that marker when the manager reports an article as read, but only if that
 * article is the one this button holds.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace WELVIZA.Encyclopedia
{
    public class EncyclopediaButton : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text title;
        [field: SerializeField]
        public EncyclopediaArticleSO Article { get; private set; }
        [SerializeField]
        private GameObject notify;
        public Toggle Toggle;

        public void OnEnable()
        {
            EncyclopediaManager.OnArticleIsRead += SetNotifyState;
        }

        public void OnDisable()
        {
            EncyclopediaManager.OnArticleIsRead -= SetNotifyState;
        }

        public void SetNotifyState(bool flag)
        {
            notify.SetActive(flag);
        }

        public void Init(EncyclopediaArticleSO articleSo, bool isRead)
        {
            Article = articleSo;
            title.text = Article.Title;
            // Renaming the GameObject makes each list entry identifiable by its title in the
            // hierarchy.
            name = title.text;
            SetNotifyState(!isRead);
        }
        

        private void SetNotifyState(EncyclopediaArticleSO article)
        {
            // All buttons share one read event, so events for other articles are ignored here.
            if (Article != article)
            {
                return;
            }
            
            SetNotifyState(false);
        }
    }
}
