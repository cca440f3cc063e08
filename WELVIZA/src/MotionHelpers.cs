/*
 * Coroutine that moves a transform toward a world position at 5 units per second, one step per
 * frame, and snaps it exactly onto the position once it is within 0.02.
 */
using System.Collections;
using UnityEngine;

public static class MotionHelpers
{
    private const float GENERAL_SPEED = 5f;
    
    public static IEnumerator MoveTo(Transform sourceObject, Vector3 position)
    {
        while (Vector3.Distance(sourceObject.position, position) > 0.02f)
        {
            sourceObject.position = Vector3.MoveTowards(sourceObject.position, position, Time.deltaTime * GENERAL_SPEED);
            yield return null;
        }
        sourceObject.position = position;
    }
}
