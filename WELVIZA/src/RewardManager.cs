using System.Collections.Generic;
using UnityEngine;
using SolroLix.Helpers;

/// <summary>
/// Keeps the current fly-to target of each point type; a later registration replaces the earlier one.
/// </summary>
public class RewardManager : SingletonMonoBehaviour<RewardManager>
{
    private readonly Dictionary<PointType, Transform> _points = new Dictionary<PointType, Transform>();

    public void RegisterMeAs(PointType point, Transform target)
    {
        _points[point] = target;
    }
}
