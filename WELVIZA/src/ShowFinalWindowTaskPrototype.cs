/*
 * Completes a task by showing the final window and waiting for it to be closed. Subscribe attaches
 * listeners for window-opened and window-closed messages and then publishes a command to open the
 * configured window. When a final quest-line window opens, it is initialized with the current
 * quest line and the player object is hidden; when such a window closes, the task is marked
 * complete. Each listener disposes of itself after its first match, and UnSubscribe disposes of
 * whichever is still attached.
 */
using System;
using UnityEngine;
using WELVIZA.Epochs;
using WELVIZA.Messages;
using WELVIZA.Movement;
using WELVIZA.Windows;
using SolroLix.Helpers;

[CreateAssetMenu(
    fileName = "ShowFinalWindowTaskPrototype",
    menuName = "Tasks/Prototypes/Show Final Window Task Prototype")]
public class ShowFinalWindowTaskPrototype : AwaitActionTaskPrototype
{
    #region Public

    public WindowPrototype FinalWindow => _finalWindow;

    public override void Subscribe()
    {
        _windowOpenedListener = MessageUtility.Subscribe<WindowOpenedMessage>(OnMessage);
        _windowClosedListener = MessageUtility.Subscribe<WindowClosedMessage>(OnMessage);

        // The open command is published after both listeners are attached, so the opened message
        // can be received.
        new CallOpenWindowCommandMessage(_finalWindow).Publish();
    }

    private void OnMessage(WindowClosedMessage message)
    {
        // Closing any other kind of window is ignored.
        if (message.Window is not FinalWindowByQuestLine)
        {
            return;
        }

        _windowClosedListener?.Dispose();
        _windowClosedListener = null;

        MarkComplete();
    }

    private void OnMessage(WindowOpenedMessage message)
    {
        if (message.Window is not FinalWindowByQuestLine finalWindow)
        {
            return;
        }

        // Disposing here means the window is initialized and the player hidden only once.
        _windowOpenedListener?.Dispose();
        _windowOpenedListener = null;

        var questLinePrototype = QuestManager.Instance.QuestLinePrototype;
        finalWindow.Initialize(questLinePrototype);

        Player.Instance.gameObject.SetActive(false);
    }

    public override void UnSubscribe()
    {
        // The handlers may have already disposed of these listeners and set them to null, hence
        // the null-conditional calls.
        _windowClosedListener?.Dispose();
        _windowClosedListener = null;

        _windowOpenedListener?.Dispose();
        _windowOpenedListener = null;
    }

    #endregion


    #region Internal

    [SerializeField]
    private WindowPrototype _finalWindow = default;

    private IDisposable _windowOpenedListener;
    private IDisposable _windowClosedListener;

    #endregion
}
