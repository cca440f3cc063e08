using UnityEngine;

/// <summary>
/// Task prototype of a plain wait, in real-time seconds.
/// </summary>
public class AwaitTaskPrototype : TaskPrototype
{
    [SerializeField] private float _awaitTime;

    public float GetAwaitTime() => _awaitTime;
}
