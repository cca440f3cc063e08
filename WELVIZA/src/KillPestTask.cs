/*
 * Counts KillPestMessage while the task is active and completes once the count reaches the
 * prototype's NeedAmount.
 */
using System;
using WELVIZA.Messages;
using WELVIZA.QuestSystem;

/// <summary>
/// Counts removed pests and completes at the prototype's NeedAmount.
/// </summary>
public class KillPestTask : Task<KillPestTaskPrototype>
{
    private int _killed;
    private IDisposable _disposable;

    public override void Activate()
    {
        base.Activate();
        _disposable = MessageUtility.Subscribe<KillPestMessage>(OnMessage);
    }

    public override void Deactivate()
    {
        _disposable?.Dispose();
        _disposable = null;
        base.Deactivate();
    }

    private void OnMessage(KillPestMessage message)
    {
        // The count rises only while the task is active. With NeedAmount 3, the third message
        // makes ++_killed equal 3, and the task completes.
        if (Status != Status.Active || ++_killed < AssetModel.NeedAmount)
            return;

        Deactivate();
        Complete();
    }
}
