/*
 * Each CameraMoveMessage received after Subscribe calls MarkComplete, until UnSubscribe disposes
 * the listener.
 */
using System;
using WELVIZA.Messages;

/// <summary>
/// Completes when the camera is moved.
/// </summary>
public class AwaitCameraMoveActionTaskPrototype : AwaitActionTaskPrototype
{
    private IDisposable _cameraMoveListener;

    public override void Subscribe()
    {
        _cameraMoveListener = MessageUtility.Subscribe<CameraMoveMessage>(message => MarkComplete());
    }

    public override void UnSubscribe()
    {
        _cameraMoveListener?.Dispose();
        // Cleared so that a second UnSubscribe does nothing.
        _cameraMoveListener = null;
    }
}
