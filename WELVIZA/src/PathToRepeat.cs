using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using WELVIZA.Architecture;
using SolroLix.Extensions;

/// <summary>
/// Компонент, синхронизирующий точки с бегущей по рельефу элемента интерфейса. Кроме того, компонент проверяет
/// последовательность выбранных игроком точек и выполняет следующие действия: если таковая верна - запускает
/// событие завершения, если выбрана точка, не соответствующая сеансу запуска - запускает событие ошибки и
/// предоставляет место для осуществления следующей попытки.
/// </summary>
public class PathToRepeat : BaseMonoBehaviour
{
    /// <summary>
    /// Имя общего родителя точек.
    /// </summary>
    private const string POINT_HOLDER_NAME = "PathPoints";

    /// <summary>
    /// Компонент, обеспечивающий перемещение игрового объекта.
    /// </summary>
    [SerializeField] private DragUIPawn _dragUiPawn;

    /// <summary>
    /// Общий родитель точек.
    /// </summary>
    [SerializeField] private Transform _pointHolder;

    /// <summary>
    /// Список возвратных точек.
    /// </summary>
    [SerializeField] private List<PathRepeatPoint> _points;

    /// <summary>
    /// Индекс отслеживаемой точки.
    /// </summary>
    private int _activePointIndex;

    /// <summary>
    /// Событие завершения последовательности.
    /// </summary>
    public UnityAction IsComplete;

    /// <summary>
    /// Событие ошибки выбора.
    /// </summary>
    public UnityAction IsWrong;
    
    /// <summary>
    /// Подписка на события объектов из списка возвратных точек.
    /// </summary>
    private void OnEnable()
    {
        _dragUiPawn.OnEndDrag += Revert;
        foreach (var point in _points)
        {
            point.isChosen += OnPointChosen;
        }
    }

    /// <summary>
    /// Отписка от событий объектов из списка возвратных точек.
    /// </summary>
    private void OnDisable()
    {
        _dragUiPawn.OnEndDrag -= Revert;
        foreach (var point in _points)
        {
            point.isChosen -= OnPointChosen;
        }
    }

    /// <summary>
    /// Запуск первого отслеживания первой точки.
    /// </summary>
    private void Start()
    {
        // An empty list finishes the game at once instead of failing on the first index.
        if (_points.Count == 0)
        {
            Debug.LogError("Point list is empty");
            Complete();
            return;
        }
        
        // Only one point is interactable at a time, starting with the first.
        _points[_activePointIndex].IsInteractable = true;
    }

    /// <summary>
    /// Метод обработки получения события указателем.
    /// </summary>
    private void OnPointChosen()
    {
        // The last point completes the route. Any earlier point advances tracking by one.
        if (_activePointIndex == _points.IndexOf(_points.Last()))
        {
            Complete();
        }
        else
        {
            TrackPoint();
        }
    }

    /// <summary>
    /// Метод завершения последовательности.
    /// </summary>
    private void Complete()
    {
        IsComplete?.Invoke();
    }

    /// <summary>
    /// Метод возврата к началу последовательности.
    /// </summary>
    private void Revert()
    {
        // Releasing resets to the first point, even mid-route, and reports a mistake.
        TrackPoint(false);
        IsWrong?.Invoke();
    }

    /// <summary>
    /// Метод сброса отслеживания и переключение на следующую/предыдущую точку.
    /// </summary>
    private void TrackPoint(bool value = true)
    {
        // The old point is switched off before the index changes, so exactly one point stays
        // interactable.
        _points[_activePointIndex].IsInteractable = false;
        
        if (value)
        {
            _activePointIndex += 1;
        }
        else
        {
            _activePointIndex = 0;
        }

        _points[_activePointIndex].IsInteractable = true;
    }
    
    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        if(_dragUiPawn.IsNullOrDefault()) _dragUiPawn = FindObjectOfType<DragUIPawn>();
        if(_pointHolder.IsNullOrDefault()) _pointHolder = transform.Find(POINT_HOLDER_NAME);
        // The list is rebuilt from the holder's children in hierarchy order, which sets the
        // required visiting order.
        _points = _pointHolder?.GetComponentsInChildren<PathRepeatPoint>().ToList();
    }
}
