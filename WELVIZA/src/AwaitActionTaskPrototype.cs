using System;
using UnityEngine;

/// <summary>
/// Task prototype that holds its own logic: AwaitActionTask calls Subscribe on activation, Update
/// every 0.3 s and UnSubscribe on deactivation; MarkComplete completes the task.
/// </summary>
public class AwaitActionTaskPrototype : TaskPrototype
{
    /// <summary> Task component running this prototype. </summary>
    protected MonoBehaviour _root;

    public Action OnCompleted { get; set; }

    public void SetRootMonobehaviour(MonoBehaviour root)
    {
        _root = root;
    }

    public virtual void Subscribe()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void UnSubscribe()
    {
    }

    protected void MarkComplete()
    {
        OnCompleted?.Invoke();
    }
}
