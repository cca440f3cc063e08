using UnityEngine;

/// <summary>
/// Marks a UI object as the place collected assets of one point type fly to.
/// </summary>
public class CollectPoint : MonoBehaviour
{
    [SerializeField] private PointType _point;

    public PointType Point => _point;

    public void SetPointType(PointType point)
    {
        _point = point;
    }
}
