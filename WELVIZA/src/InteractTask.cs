/*
 * Listens for InteractWithAssetMessage only between Activate and Deactivate, and completes when
 * the interacted asset's id matches the prototype's target id.
 */
using System;
using WELVIZA.Messages;
using WELVIZA.QuestSystem;

/// <summary>
/// Completes when the player interacts with the target world object.
/// </summary>
public class InteractTask : Task<InteractTaskPrototype>
{
    private IDisposable _disposable;

    public override void Activate()
    {
        base.Activate();
        _disposable = MessageUtility.Subscribe<InteractWithAssetMessage>(OnMessage);
    }

    public override void Deactivate()
    {
        // The null-conditional dispose lets Deactivate run even if Activate never subscribed.
        _disposable?.Dispose();
        _disposable = null;
        base.Deactivate();
    }

    private void OnMessage(InteractWithAssetMessage message)
    {
        // Messages that arrive when the task is not active are ignored, and assets are matched by
        // id, not by reference.
        if (Status != Status.Active || message.Asset.Id != AssetModel.Target.Id)
            return;

        Deactivate();
        Complete();
    }
}
