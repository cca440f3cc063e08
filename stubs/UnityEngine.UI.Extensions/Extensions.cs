// Stand-in for Unity UI Extensions (UnityEngine.UI.Extensions): UILineRenderer, UILineConnector, ScrollSnap and the
// ScrollRect.ScrollToTop extension. Nothing is drawn or scrolled: ScrollSnap keeps its page (one page per active child
// of its ScrollRect's content) and raises onPageChange when the page set changes or ChangePage moves it.
namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : MaskableGraphic
    {
        [SerializeField] private Vector2[] m_points;
        public Vector2[] Points { get => m_points; set => m_points = value; }
    }

    public class UILineConnector : MonoBehaviour
    {
        public RectTransform[] transforms;
    }

    public class ScrollSnap : MonoBehaviour
    {
        public delegate void PageSnapChange(int page);

        public event PageSnapChange onPageChange;

        private int _page, _pages = -1;

        private int Pages
        {
            get
            {
                var content = GetComponent<ScrollRect>()?.content ?? transform;
                var n = 0;
                foreach (Transform child in content)
                    if (child.gameObject.activeSelf) n++;
                return n;
            }
        }

        public int CurrentPage() => _page;

        public void ChangePage(int page)
        {
            if (page < 0 || page >= Pages) return;
            _page = page;
            onPageChange?.Invoke(page);
        }

        private void Start() => LateUpdate();

        private void LateUpdate()
        {
            var pages = Pages;
            if (pages == _pages) return;
            _pages = pages;
            _page = Mathf.Clamp(_page, 0, Mathf.Max(pages - 1, 0));
            onPageChange?.Invoke(_page);
        }
    }

    public static class ScrollRectExtensions
    {
        public static void ScrollToTop(this ScrollRect scrollRect) => scrollRect.verticalNormalizedPosition = 1;
    }
}
