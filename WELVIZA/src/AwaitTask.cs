/*
 * Quest task that completes itself after a wait time read from its model. The wait is measured
 * with realtimeSinceStartup, so it keeps counting while Time.timeScale is zero.
 */
using System.Collections;
using Debug = UnityEngine.Debug;
using UnityEngine;
using WELVIZA.Architecture.Addressables;
using WELVIZA.QuestSystem;

public class AwaitTask : Task<AwaitTaskPrototype>
{
    private Coroutine _awaitRoutine;

    protected virtual void OnDestroy()
    {
        StopRoutine();
    }

    public override void Activate()
    {
        base.Activate();
        StartRoutine();
    }

    private void StopRoutine()
    {
        if (_awaitRoutine != null)
        {
            StopCoroutine(_awaitRoutine);
        }
    }

    private void StartRoutine()
    {
        // Stopping first keeps a repeated Activate from running two waits at once.
        StopRoutine();
        _awaitRoutine = StartCoroutine(Await());
    }

    private IEnumerator Await()
    {
        var wait = new WaitForEndOfFrame();
        float startStamp = Time.realtimeSinceStartup;
        float endStamp = startStamp + AssetModel.GetAwaitTime();
        
        // The time is checked at each frame end. For example, a start at 10.0 with a wait of 2.5
        // completes on the first frame at or after 12.5.
        while (Time.realtimeSinceStartup < endStamp)
        {
            yield return wait;
        }

        Complete();
    }

    protected override void Complete()
    {
        StopRoutine();
        base.Complete();
    }
}
