using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Класс мини-игры "Повтори за пчелой".
/// </summary>
public class PathRepeatMiniGame : MiniGameManagerExtended
{
 
    /// <summary>
    /// Компонент, проверяющий последовательность пройденных точек.
    /// </summary>
    [SerializeField] private PathToRepeat _path;

    /// <summary>
    /// Компонент, обеспечивающий перемещение элемента интерфейса.
    /// </summary>
    [SerializeField] private DragUIPawn _pawn;
    
    /// <summary>
    /// Флаг перетаскивания.
    /// </summary>
    private bool _isDragged;

    protected override void OnEnable()
    {
        base.OnEnable();
        // A wrong release plays the mistake speech directly.
        _path.IsComplete += Complete;
        _path.IsWrong += WrongSpeech;
        _pawn.OnDrag += OnDrag;
        _pawn.OnEndDrag += OnEndDrag;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        _path.IsComplete -= Complete;
        _path.IsWrong -= WrongSpeech;
        _pawn.OnDrag -= OnDrag;
        _pawn.OnEndDrag -= OnEndDrag;
    }

    /// <summary>
    /// Метод, определяющий, требуется ли подсказка.
    /// </summary>
    protected override bool IsHintNotNeeded() => base.IsHintNotNeeded() || _isDragged; 
        

    /// <summary>
    /// Завершение перетаскивания.
    /// </summary>
    private void OnEndDrag()
    {
        _isDragged = false;
    }

    /// <summary>
    /// Старт перетаскивания.
    /// </summary>
    private void OnDrag()
    {
        _isDragged = true;
    }

    /// <summary>
    /// Метод завершения мини-игры
    /// </summary>
    private void Complete()
    {
        // Both components are disabled before completion is announced, so a late release cannot
        // count as a mistake after the win.
        _path.enabled = false;
        _pawn.enabled = false;
        OnGameCompleted?.Invoke();
    }

    
}
