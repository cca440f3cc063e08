/*
 * Quest task that counts collected world objects. While active it listens for collect messages and
 * counts only assets the model says belong to its collection. It publishes progress after each one
 * and completes when the count reaches the model's needed amount.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using WELVIZA.Messages;
using WELVIZA.QuestSystem;

public class CollectTask : Task<BaseCollectTaskPrototype>
{
    private int _currentAmount;
    private IDisposable _disposable;
    
    private float GetProgress()
    {
        // Returns the fraction of the goal; for example, 3 of 4 gives 0.75. With a NeedAmount of
        // zero, the count is at least 1 here, so the result is positive infinity and the task
        // completes.
        return _currentAmount / (float)NeedAmount;
    }

    public override void Initialize(BaseCollectTaskPrototype prototype, IQuestMemento memento)
    {
        base.Initialize(prototype, memento);

        NeedAmount = AssetModel.NeedAmount;
        // Progress restarts at zero on every Initialize.
        _currentAmount = 0;
    }

    public override void Deactivate()
    {
        _disposable?.Dispose();
        _disposable = null;
        base.Deactivate();
    }

    public override void Activate()
    {
        base.Activate();
        _disposable = MessageUtility.Subscribe<CollectAssetMessage>((message) => OnMessage(message));
    }

    private void OnMessage(CollectAssetMessage message)
    {
        CheckCollectedItem(message.CollectableWorldObjectAsset);
    }
    
    private void CheckCollectedItem(CollectableWorldObjectAsset asset)
    {
        // Ignores messages that arrive while the task is not active.
        if (Status != Status.Active) { return; }
        if (!AssetModel.IsItemFromThisCollection(asset)) { return; }
        
        CollectItem(asset);

        if (GetProgress() < 1)
        {
            return;
        }

        // The subscription is dropped before Complete, so later collect messages are not counted.
        _disposable?.Dispose();
        _disposable = null;
        Complete();
    }

    private void CollectItem(CollectableWorldObjectAsset asset)
    {
        _currentAmount++;
        new TaskProgressChangedMessage(AssetModel.Id, GetProgress(), _currentAmount).Publish();
    }
}
