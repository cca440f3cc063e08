/*
 * Quest task that, when activated, listens for the end of a mini-game and publishes a start
 * request for the prototype's mini-game. The end message completes the task, and completing,
 * deactivating or destroying the task drops the subscription.
 */
using System;
using WELVIZA.Messages;
using WELVIZA.QuestSystem;

public class TaskMiniGame : Task<TaskMiniGamePrototype>
{
    private IDisposable _disposable;

    private void OnDestroy()
    {
        Deactivate();
    }

    public override void Activate()
    {
        base.Activate();

        _disposable = MessageUtility.Subscribe<EndMiniGameMessage>(OnMessage);
        new StartMiniGameMessage(AssetModel.MiniGameProto).Publish();
    }

    public override void Deactivate()
    {
        base.Deactivate();

        _disposable?.Dispose();
        _disposable = null;
    }
    
    /// <summary>
    /// First of all need to call EndMiniGameMessage and then Complete()
    /// </summary>
    protected override void Complete()
    {
        // Dropping the subscription before base.Complete means a second end message cannot
        // complete the task again.
        Deactivate();
        
        base.Complete();
    }

    private void OnMessage(EndMiniGameMessage message)
    {
        Complete();
    }
}
