// Stand-in for Unity's UI package (UnityEngine.UI): graphics, images, texts, masks, raycaster and layout (rows and
// columns laid out each frame); and Canvas, CanvasGroup (namespace UnityEngine, Unity's UI module).
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class Canvas : Behaviour
    {
        [SerializeField] private RenderMode _renderMode;
        [SerializeField] private Camera _worldCamera;
        [SerializeField] private int _sortingOrder;
        [SerializeField] private float _scaleFactor = 1;

        public RenderMode renderMode { get => _renderMode; set => _renderMode = value; }
        public Camera worldCamera { get => _worldCamera; set => _worldCamera = value; }
        public int sortingOrder { get => _sortingOrder; set => _sortingOrder = value; }
        public float scaleFactor { get => _scaleFactor; set => _scaleFactor = value; }

        /// <summary>
        /// Empty here. Unity brings every canvas's layout and geometry up to date; this stub
        /// computes neither.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float _alpha = 1;
        [SerializeField] private bool _blocksRaycasts = true;

        public float alpha { get => _alpha; set => _alpha = Mathf.Clamp01(value); }
        public bool blocksRaycasts { get => _blocksRaycasts; set => _blocksRaycasts = value; }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color _color = Color.white;
        [SerializeField] private bool _raycastTarget = true;
        [SerializeField] private Material _material;

        public virtual Color color { get => _color; set => _color = value; }
        public bool raycastTarget { get => _raycastTarget; set => _raycastTarget = value; }
        /// <summary>
        /// When no material is set, Unity gives the default UI material. Here a material with no
        /// shader is made on the first read and kept.
        /// </summary>
        public virtual Material material { get => _material ??= new Material((Shader) null); set => _material = value; }
        public RectTransform rectTransform => (RectTransform) transform;
        public Canvas canvas => GetComponentInParent<Canvas>();
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite _sprite;
        [SerializeField] private float _fillAmount = 1;
        [SerializeField] private bool _preserveAspect;

        public Sprite sprite { get => _sprite; set => _sprite = value; }
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
        public bool preserveAspect { get => _preserveAspect; set => _preserveAspect = value; }

        /// <summary>Sizes the rect to the sprite's pixel size.</summary>
        public void SetNativeSize()
        {
            if (_sprite) rectTransform.sizeDelta = _sprite.rect.size;
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture _texture;
        public Texture texture { get => _texture; set => _texture = value; }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string _text;
        public virtual string text { get => _text; set => _text = value ?? ""; }
    }

    public class Mask : UIBehaviour { }

    public class GraphicRaycaster : UIBehaviour { }

    public class ContentSizeFitter : UIBehaviour { }

    public abstract class LayoutGroup : UIBehaviour { }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] private float _spacing;

        public float spacing { get => _spacing; set => _spacing = value; }

        /// <summary>Each frame, before drawing: the active children one after another from the left (top) edge, centred across.</summary>
        private void LateUpdate()
        {
            // Unlike Unity's layout groups, no padding, child alignment or child size control
            // applies here: each child keeps its size and only its position is set.
            var area = ((RectTransform) transform).rect;
            var vertical = this is VerticalLayoutGroup;
            var at = vertical ? area.yMax : area.xMin;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf || !(child is RectTransform r)) continue;
                var size = r.rect.size;
                r.localPosition = vertical ? new Vector3(area.center.x, at - size.y / 2) : new Vector3(at + size.x / 2, area.center.y);
                at += vertical ? -(size.y + _spacing) : size.x + _spacing;
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    /// <summary>
    /// Cell size and spacing are only stored. Unlike Unity, children are not arranged into a grid.
    /// </summary>
    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] private Vector2 _cellSize = new Vector2(100, 100);
        [SerializeField] private Vector2 _spacing;

        public Vector2 cellSize { get => _cellSize; set => _cellSize = value; }
        public Vector2 spacing { get => _spacing; set => _spacing = value; }
    }

    /// <summary>Layout is not computed here: positions and sizes stay as set.</summary>
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
