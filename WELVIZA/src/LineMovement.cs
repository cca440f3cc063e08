using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Architecture;
using UILineRenderer = UnityEngine.UI.Extensions.UILineRenderer;
using SolroLix.Extensions;

/// <summary>
/// Класс, описывающий движение компонента RectTransform по кривой Безье.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class LineMovement : BaseMonoBehaviour
{
    /// <summary>
    /// Модификатор скорости анимации.
    /// </summary>
    [SerializeField] private float _speedModifier = 0.5f;

    /// <summary>
    /// Задержка анимации.
    /// </summary>
    private YieldInstruction _animationDelay = new WaitForSeconds(2);

    /// <summary>
    /// Инструкция, ожидающая конца кадра.
    /// </summary>
    private YieldInstruction _waitForEndOfFrame = new WaitForEndOfFrame();

    /// <summary>
    /// Компонент, отображающий созданную точками кривую отрезков кривой Безье.
    /// </summary>
    [SerializeField] private UILineRenderer _lineRenderer;

    /// <summary>
    /// Компонент RectTransform объекта, перемещающегося по кривой Безье.
    /// </summary>
    [SerializeField] private RectTransform _rectTransform;

    /// <summary>
    /// Компонент, описывающий шлейф движущегося объекта.
    /// </summary>
    [SerializeField] private TrailRenderer _trailRenderer;
    
    /// <summary>
    /// Графический компонент неактивного указателя.
    /// </summary>
    [SerializeField] private Image _pointerDefault;
    
    /// <summary>
    /// Графический компонент активного указателя.
    /// </summary>
    [SerializeField] private Image _pointerActive;
    
    /// <summary>
    /// Компонент перемещаемого UI-объекта.
    /// </summary>
    [SerializeField] private DragUIPawn _dragUiPawn;
    
    /// <summary>
    /// Список, отрезков кривой Безье.
    /// </summary>
    private readonly List<BezierCurvePoint> _routes = new List<BezierCurvePoint>();

    /// <summary>
    /// Текущий отрезок пути.
    /// </summary>
    private int _routeToGo;
    
    /// <summary>
    /// Индекс отрезка кривой Безье.
    /// </summary>
    private int _index;
    
    /// <summary>
    /// Параметр T, отвечающий за положение точки на кривой Безье.
    /// </summary>
    private float _tParam;
    
    /// <summary>
    /// Корутина анимации.
    /// </summary>
    private Coroutine _tutorialCoroutine;
    
    /// <summary>
    /// Grabbing the pawn stops the demo. Releasing it restarts the demo from the first segment.
    /// </summary>
    private void OnEnable()
    {
        _dragUiPawn.OnDrag += StopAnimation;
        _dragUiPawn.OnEndDrag += PlayAnimation;
    }

    private void OnDisable()
    {
        _dragUiPawn.OnDrag -= StopAnimation;
        _dragUiPawn.OnEndDrag -= PlayAnimation;
    }
    
    private void Start()
    {
        ActivePointer(false);
        AddPoints();
        // Points must be built before the animation starts, because the coroutine indexes into the
        // segment list.
        PlayAnimation();
    }

    /// <summary>
    /// Метод, запускающий корутины анимации.
    /// </summary>
    private void PlayAnimation()
    {
        // Any running demo is stopped first, so two coroutines never move the same object.
        if( _tutorialCoroutine.IsNullOrDefault() == false)
        {
            StopCoroutine(_tutorialCoroutine);
        }
        _tutorialCoroutine = StartCoroutine(GoByTheRoutine());
    }

    /// <summary>
    /// Метод остановки корутины анимации.
    /// </summary>
    private void StopAnimation()
    {
        // Progress is reset here, so the next PlayAnimation starts from segment 0 with the initial
        // delay.
        _routeToGo = 0;
        _tParam = 0;
        if (_tutorialCoroutine.IsNullOrDefault() == false)
        {
            StopCoroutine(_tutorialCoroutine);
        }
        DisableVisualization();
    }

    /// <summary>
    /// Метод, реализующий движение объекта по маршруту.
    /// </summary>
    private IEnumerator GoByTheRoutine()
    {
        while (true)
        {
            var p0 = _routes[_routeToGo].GetPoint(0);
            var p1 = _routes[_routeToGo].GetPoint(1);
            var p2 = _routes[_routeToGo].GetPoint(2);
            var p3 = _routes[_routeToGo].GetPoint(3);

            // The delay runs only at the start of a loop, so the guide pauses before each full
            // demonstration.
            if (_routeToGo == 0)
            {
                yield return _animationDelay;
            }

            DrawTrail();
            ActivePointer();

            while (_tParam < 1)
            {
                // At a speed of 0.5, one segment takes about 2 seconds. The parameter can slightly
                // overshoot 1 on the last frame.
                _tParam += Time.deltaTime * _speedModifier;
                _rectTransform.localPosition = CalculateBezierCurvePosition(p0, p1, p2, p3);
                yield return _waitForEndOfFrame;
            }

            _tParam = 0f;
            _routeToGo += 1;

            // After the last segment, the pointer goes idle and the trail stays visible for the
            // delay before it is hidden.
            if (_routeToGo > _routes.Count - 1)
            {
                _routeToGo = 0;
                ActivePointer(false);

                yield return _animationDelay;
                DrawTrail(false);
            }

            yield return null;
        }
    }

    /// <summary>
    /// Метод включения/выключения шлейфа позади букашки.
    /// </summary>
    private void DrawTrail(bool value = true)
    {
        _trailRenderer.enabled = value;
    }

    /// <summary>
    /// Метод, рассчитывающий позицию точки кривой Безье.
    /// </summary>
    private Vector3 CalculateBezierCurvePosition(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3)
    {
        // This is the cubic Bezier form: (1-t)^3·p0 + 3(1-t)^2·t·p1 + 3(1-t)·t^2·p2 + t^3·p3. For
        // example, t=0 gives p0 and t=1 gives p3.
        return (Mathf.Pow(1 - _tParam, 3) * p0 + 3 * Mathf.Pow(1 - _tParam, 2) * _tParam * p1 +
                3 * (1 - _tParam) * Mathf.Pow(_tParam, 2) * p2 + Mathf.Pow(_tParam, 3) * p3);
    }

    /// <summary>
    /// Метод добавляющий последовательные отрезки кривой Безье.
    /// </summary>
    private void AddPoints()
    {
        // Consecutive segments share endpoints, so the step is 3. Points 0 to 3 make the first
        // segment and points 3 to 6 the second, and the line needs 3n+1 points.
        for (var i = 0; i < _lineRenderer.Points.Length - 1; i += 3)
        {
            var route = new BezierCurvePoint(
                _lineRenderer.Points[i],
                _lineRenderer.Points[i + 1],
                _lineRenderer.Points[i + 2],
                _lineRenderer.Points[i + 3]
            );

            _routes.Add(route);
        }

        // The guide is placed at the route start before any animation runs.
        _rectTransform.localPosition = _routes[_index].GetPoint(0);
    }

    /// <summary>
    /// Метод установки активного/неактивного указателя.
    /// </summary>
    private void ActivePointer(bool value = true)
    {
        if (_pointerActive.IsNullOrDefault() == false)
        {
            _pointerActive.enabled = value;
        }

        if (_pointerDefault.IsNullOrDefault() == false)
        {
            _pointerDefault.enabled = !value;
        }
    }

    /// <summary>
    /// Метод удаления визуализации объектов при старте игры
    /// </summary>
    private void DisableVisualization()
    {
        // Everything is hidden while the player drags, including the default pointer, which
        // ActivePointer would otherwise show.
        if (_trailRenderer.IsNullOrDefault() == false)
        {
            _trailRenderer.enabled = false;
        }
        
        if (_pointerActive.IsNullOrDefault() == false)
        {
            _pointerActive.enabled = false;
        }

        if (_pointerDefault.IsNullOrDefault() == false)
        {
            _pointerDefault.enabled = false;
        }
    }

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        if (_rectTransform.IsNullOrDefault()) _rectTransform = GetComponent<RectTransform>();
        if (_trailRenderer.IsNullOrDefault()) _trailRenderer = GetComponentInChildren<TrailRenderer>();

    }
}
