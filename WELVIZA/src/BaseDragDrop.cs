/*
 * Moves a UI element with the pointer: drag start finds a canvas if none was set, plays a sound
 * and publishes a start message, and drag end publishes an end message.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using WELVIZA.Messages;
using WELVIZA.Sounds;

public class BaseDragDrop : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{
    protected RectTransform _rectTransform;
    protected Canvas _canvas;

    public void SetCanvas(Canvas canvas)
    {
        _canvas = canvas;
    }
    
    protected virtual void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        if (_canvas == null)
        {
            _canvas = GetComponentInParent<Canvas>();
        }

        ISoundManager.Instance.PlayOneShot("minigame_drag_start", SoundType.Effects);

        new DragnDropIsStartedMessage(gameObject).Publish();
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        // Dividing by the scale factor turns the screen-pixel delta into canvas units, e.g. a 20
        // px move at scale 2 shifts the element 10 units.
        _rectTransform.anchoredPosition += eventData.delta / _canvas.scaleFactor;
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        new DragnDropIsEndedMessage(gameObject).Publish();
    }
}
