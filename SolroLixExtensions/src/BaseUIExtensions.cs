/*
 * RectTransform layout and uGUI helpers: anchor stretching, uniform insets, and listener and text
 * setters that do nothing when IsNullOrDefault reports the component missing.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SolroLix.Extensions
{
    /// <summary>Where a RectTransform's anchors stand in its parent.</summary>
    public enum AnchorPresets
    {
        StretchAll
    }

    public static class BaseUIExtensions
    {
        public static void SetAnchor(this RectTransform rectTransform, AnchorPresets preset)
        {
            // StretchAll: the anchors at the parent's corners, so the offsets are measured from its edges.
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
        }

        /// <summary>The same offset from every edge of the anchors' rect.</summary>
        public static void SetOffset(this RectTransform rectTransform, float all)
        {
            // For all = 10, every edge sits 10 units inside the anchors' rect, because offsetMax
            // is measured outward and so takes the negated value.
            rectTransform.offsetMin = new Vector2(all, all);
            rectTransform.offsetMax = new Vector2(-all, -all);
        }

        /// <summary>
        /// A call on a RectTransform binds here instead of the Transform overload, as the closer
        /// match; anchoredPosition, rotation and scale keep their values.
        /// </summary>
        public static RectTransform ResetLocal(this RectTransform rectTransform)
        {
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.sizeDelta = Vector2.zero;
            return rectTransform;
        }

        public static void AddOnButtonClickSafe(this Button button, UnityAction callback)
        {
            if (button.IsNullOrDefault())
                return;

            // Removing first keeps a repeated call from registering the same callback twice.
            button.onClick.RemoveListener(callback);
            button.onClick.AddListener(callback);
        }

        public static void AddOnSliderChangedSafe(this Slider slider, UnityAction<float> callback)
        {
            if (slider.IsNullOrDefault())
                return;

            slider.onValueChanged.RemoveListener(callback);
            slider.onValueChanged.AddListener(callback);
        }

        public static void SetTextSafe(this Text cmp, string text)
        {
            if (cmp.IsNullOrDefault())
                return;

            cmp.text = text;
        }

        public static void StretchToWhole(this RectTransform rectTransform)
        {
            rectTransform.localScale = Vector3.one;
            // sizeDelta keeps its value, so for example a sizeDelta of (20, 0) leaves the rect 20
            // units wider than its parent.
            rectTransform.anchorMax = Vector2.one;
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchoredPosition = Vector2.zero;
        }
    }
}
