using UnityEngine;

/// <summary>
/// Структура, описывающая кривую Безье.
/// </summary>
internal readonly struct BezierCurvePoint
{
    /// <summary>
    /// Начальная точка кривой Безье.
    /// </summary>
    private readonly Vector2 _p0;

    /// <summary>
    /// Опорная точка кривой Безье.
    /// </summary>
    private readonly Vector2 _p1;

    /// <summary>
    /// Опорная точка кривой Безье.
    /// </summary>
    private readonly Vector2 _p2;

    /// <summary>
    /// Конечная точка кривой Безье.
    /// </summary>
    private readonly Vector2 _p3;

    /// <summary>
    /// Конструктор, иницализирующий структуру начальной, опорными и конечной точками кривой Безье.
    /// </summary>
    public BezierCurvePoint(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3)
    {
        // The four points form one cubic segment: start, two control points, and end.
        _p0 = p0;
        _p1 = p1;
        _p2 = p2;
        _p3 = p3;
    }

    /// <summary>
    /// Метод, возвращающий требуемую точку кривой Безье.
    /// </summary>
    public Vector2 GetPoint(int index) =>
        index switch
        {
            0 => _p0,
            1 => _p1,
            2 => _p2,
            3 => _p3,
            _ => _p0
        };
}
