using UnityEngine;
using UnityEngine.UI.Extensions;
using WELVIZA.Architecture;

/// <summary>
/// Класс, описывающий визуализатор пути.
/// </summary>
[ExecuteInEditMode]
public class PointsAttacher : BaseMonoBehaviour
{
    /// <summary>
    /// Компонент для создания кривых.
    /// </summary>
    [SerializeField] private UILineConnector _lineConnector;

    /// <summary>
    /// Метод задания имен у дочерних GameObject.
    /// </summary>
    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        for (var i = 0; i < transform.childCount; i++)
        {
            // Every third child is a route anchor named "Point". The two in between are control
            // handles named "P".
            transform.GetChild(i).name = i % 3 == 0 ? "Point" : "P" ;
        }
    }

    private void Update()
    {
    }
}
