/*
 * Mini game asset that adds a serialized delay, in seconds, before the coloring book's skip button
 * opens.
 */
using UnityEngine;

public class ColoringBookPrototype : MiniGamePrototype
{
    [Header("ColoringBook settings")]
    [SerializeField] private float _timeUntilSkipButtonOpens;

    public float GetTimeUntilSkipButtonOpens => _timeUntilSkipButtonOpens;
}
