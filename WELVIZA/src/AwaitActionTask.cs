/*
 * Quest task that hands its logic to the asset model. Activate registers this behaviour as the
 * model's root, routes the model's completion callback to Complete and subscribes the model. It
 * then polls the model's Update every 0.3 seconds until the task is deactivated.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Architecture.Addressables;
using WELVIZA.Messages;
using WELVIZA.QuestSystem;

public class AwaitActionTask : Task<AwaitActionTaskPrototype>
{
    private Coroutine _update;
    
    private readonly YieldInstruction _wait = new WaitForSeconds(0.3f);
    
    protected virtual void OnDestroy()
    {
        Deactivate();
    }
    
    public override void Activate()
    {
        base.Activate();

        AssetModel.SetRootMonobehaviour(this);
        AssetModel.OnCompleted = Complete;
        AssetModel.Subscribe();

        _update = StartCoroutine(UpdateRoutine());
    }

    protected override void Complete()
    {
        // Deactivate runs before base completion, so the polling coroutine and the model
        // subscription stop first.
        Deactivate();
        base.Complete();
    }

    private IEnumerator UpdateRoutine()
    {
        while (true)
        {
            AssetModel.Update();
            yield return _wait;
        }
    }

    public override void Deactivate()
    {
        // The null check lets Deactivate run again, for example from OnDestroy, without stopping a
        // coroutine that was already cleared.
        if (_update != null)
        {
            StopCoroutine(_update);
        }

        AssetModel.UnSubscribe();
        base.Deactivate();
        _update = null;
    }
}
