using System;
using UnityEngine;

/// <summary>
/// The sweeping aim marker of the drag-and-throw game: its position, speed and direction (+1 or
/// -1).
/// </summary>
[Serializable]
public struct AimData
{
    public Vector2 aimingPos;
    public float aimingSpeed;
    public float aimingDuration;
}
