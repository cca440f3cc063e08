using UnityEngine;
using WELVIZA.Architecture;

/// <summary>
/// Компонент, обеспечивающий пульсацию игрового объекта в ожидании ввода
/// пользователя и анимации перемещения объекта.
/// </summary>
[RequireComponent(typeof(Animator))]
public class StartPointAnimation : BaseMonoBehaviour
{
    /// <summary>
    /// Триггер анимации пульсации.
    /// </summary>
    private const string PULSE_ANIMATION_TRIGGER = "Pulse";

    /// <summary>
    /// Триггер анимации ожидания.
    /// </summary>
    private const string IDLE_ANIMATION_TRIGGER = "Idle";
    
    /// <summary>
    /// Компонент, обеспечивающий перемещение элемента интерфейса.
    /// </summary>
    [SerializeField] private DragUIPawn _dragUiPawn;

    /// <summary>
    /// Аниматор.
    /// </summary>
    [SerializeField] private Animator _animator;

    /// <summary>
    /// Метод подписки методов старта/окончания анимации на события.
    /// </summary>
    private void OnEnable()
    {
        // Grabbing stops the pulse. Releasing resumes the pulse at the start point.
        _dragUiPawn.OnDrag += DisableAnimation;
        _dragUiPawn.OnEndDrag += EnableAnimation;
    }

    /// <summary>
    /// Отписка методов старта/окончания анимации от событий.
    /// </summary>
    private void OnDisable()
    {
        _dragUiPawn.OnDrag -= DisableAnimation;
        _dragUiPawn.OnEndDrag -= EnableAnimation;
    }
    
    /// <summary>
    /// Метод, запускающий пульсацию игрового объекта.
    /// </summary>
    private void EnableAnimation()
    {
        _animator.SetTrigger(PULSE_ANIMATION_TRIGGER);
    }

    /// <summary>
    /// Метод останавливающий пульсацию и запускающий анимацию перемещения игрового объекта.
    /// </summary>
    private void DisableAnimation()
    {
        _animator.SetTrigger(IDLE_ANIMATION_TRIGGER);
    }

    /// <summary>
    /// The animator is always taken from this object, which the RequireComponent attribute
    /// guarantees exists.
    /// </summary>
    protected override void OnEditorValidate() => _animator = GetComponent<Animator>();
}
