using System;
using UnityEngine;
using UnityEngine.EventSystems;
using WELVIZA.Architecture;
using SolroLix.Extensions;

/// <summary>
/// Класс, описывающий механику перемещения элементов интерфейса посредством перетаскивания.
/// </summary>
public class DragUIPawn : BaseMonoBehaviour
{
    /// <summary>
    /// Холст.
    /// </summary>
    [SerializeField] private Canvas _canvas;

    /// <summary>
    /// Компонент RectTransform перемещаемого предмета.
    /// </summary>
    [SerializeField] private RectTransform _rectTransform;

    /// <summary>
    /// Стартовая позиция.
    /// </summary>
    [SerializeField] private Vector3 _startPosition;
    
    /// <summary>
    /// Шлейф перемещаемого объекта.
    /// </summary>
    [SerializeField] private TrailRenderer _trailRenderer;

    /// <summary>
    /// Действие, вызываемое при перемещении объекта.
    /// </summary>
    public Action OnDrag;

    /// <summary>
    /// Действие, вызываемое при завершении перемещения объекта.
    /// </summary>
    public Action OnEndDrag;
    
    /// <summary>
    /// Копируем существующий шлейф.
    /// </summary>
    private TrailRenderer _currentTrail;

    /// <summary>
    /// Запоминаем стартовую позицию.
    /// </summary>
    private void Start()
    {
        // The position is captured at Start, which overrides any value set in the inspector, and
        // is restored after every drag.
        _startPosition = _rectTransform.localPosition;
    }

    /// <summary>
    /// Метод, срабатывающий при начале перемещения объекта.
    /// </summary>
    public void StartDrag(BaseEventData data)
    {
        OnDrag?.Invoke();
        // A fresh trail is created for each drag. The previous one was detached in
        // ReturnOnStartPosition, so it stays where it was drawn.
        _currentTrail = Instantiate(_trailRenderer, transform);
    }

    /// <summary>
    /// Метод обработки перемещения объекта.
    /// </summary>
    public void DragHandler(BaseEventData data)
    {
        var pointerData = (PointerEventData) data;
        // This converts the screen pointer to the canvas's local space using the canvas camera,
        // then back to world space. This keeps the pawn under the finger in any canvas render
        // mode.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            _canvas.transform as RectTransform, 
            pointerData.position,
            _canvas.worldCamera, 
            out var position
        );

        transform.position = _canvas.transform.TransformPoint(position);
    }
    
    /// <summary>
    /// Метод завершения перемещения объекта.
    /// </summary>
    public void EndDrag(BaseEventData data)
    {
        OnEndDrag?.Invoke();
        // Any release sends the pawn back to its start. Listeners treat the release as a reset and
        // a mistake.
        ReturnOnStartPosition();
    }

    /// <summary>
    /// Метод возврата объекта на стартовую позицию.
    /// </summary>
    private void ReturnOnStartPosition()
    {
        // The trail is moved to the parent before the pawn jumps back, so the jump does not draw a
        // streak across the screen.
        _currentTrail.transform.SetParent(transform.parent);
        _rectTransform.localPosition = _startPosition;
    }
    
    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        if(_rectTransform.IsNullOrDefault()) _rectTransform = GetComponent<RectTransform>();
    }
}
