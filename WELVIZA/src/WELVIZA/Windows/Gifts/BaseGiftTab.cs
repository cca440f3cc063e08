using UnityEngine;

namespace WELVIZA.Windows.Gifts
{
    /// <summary>
    /// A tab of the gifts window that lists one widget per entry.
    /// </summary>
    public abstract class BaseGiftTab<TWidget> : MonoBehaviour where TWidget : BaseGiftWidget
    {
        [SerializeField] private TWidget _widgetPrefab;
        [SerializeField] private Transform _content;

        public abstract void Initialize();

        /// <summary>
        /// A new, shown copy of the widget prefab under the tab's content.
        /// </summary>
        protected TWidget CreateWidget()
        {
            var widget = Instantiate(_widgetPrefab, _content);
            widget.gameObject.SetActive(true);
            return widget;
        }
    }
}
