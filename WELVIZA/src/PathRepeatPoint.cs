using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Компонент, описывающий тригерные свойства точек (триггреров).
/// </summary>
public class PathRepeatPoint : MonoBehaviour
{
    /// <summary>
    /// Событие, выполняемое при выборе точки (активации триггера).
    /// </summary>
    public UnityAction isChosen;

    /// <summary>
    /// Флаг доступности (подслеживаемости игроком) триггера.
    /// </summary>
    public bool IsInteractable;
    
    /// <summary>
    /// Метод, активирующий событие.
    /// </summary>
    public void Choose()
    {
        // This fires only when the point is interactable. Only the currently expected point is
        // interactable.
        isChosen?.Invoke();
    }
    
    /// <summary>
    /// Метод, запускающийся при вхождении в боксовый коллайдер триггера.
    /// </summary>
    public void OnTriggerEnter2D(Collider2D col)
    {
        // Contact with a non-expected point is ignored, so skipping ahead never counts.
        if (IsInteractable)
        {
            Choose();
        }
    }
}
