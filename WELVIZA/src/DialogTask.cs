/*
 * Quest task that runs a dialog and completes when an EndDialogMessage arrives. If the model needs
 * a click to start, the task makes the character glow while active and starts the dialog when that
 * character is interacted with. Otherwise Activate starts the dialog at once, passing the task
 * itself as the source. Starting the dialog instantiates the dialog prefab when one is set, drops
 * the interaction listener and begins listening for the dialog's end.
 */
using System;
using UnityEngine;
using WELVIZA.Messages;
using WELVIZA.QuestSystem;

public class DialogTask : Task<DialogTaskPrototype>
{
    private IDisposable _onInteractListener;
    private IDisposable _endDialogListener;
    private IDisposable _isSceneLoadedListener;
    
    private GameObject _dialoguePrefab;
    
    public override void Initialize(DialogTaskPrototype prototype, IQuestMemento memento)
    {
        base.Initialize(prototype, memento);
        // Listeners are created at Initialize, before activation. The Status checks in StartDialog
        // and HighlightCharacter filter out messages that arrive while the task is inactive.
        if (AssetModel.NeedClickToStart)
        {
            Debug.LogWarning("Диалог по нажатию");
            _onInteractListener = MessageUtility.Subscribe<InteractWithAssetMessage>((message) => OnMessage(message));
            
            _isSceneLoadedListener = MessageUtility.Subscribe<LaunchSceneMessage>((message) => OnMessage(message));
        }
    }

    private void StartDialog(IGameAsset asset)
    {
        if (Status != Status.Active) { return; }
        
        // With no prefab set, the source check is skipped, so any interaction goes on to listen
        // for the dialog's end.
        if (AssetModel.DialogPref != null)
        {
            // The prefab is created only for a matching source: an interacted world object with
            // the model's character Id, or a task with the model's Id, which is the case when
            // Activate passes this.
            bool canStart = false; 
            
            if (asset is IInteractableWorldObjectAsset interactableAsset)
            {
                canStart = interactableAsset.Id == AssetModel.Character.Id;
            }
            else if (asset is ITask task)
            {
                canStart = task.Id == AssetModel.Id;
            }
            
            if (canStart)
            {
                _dialoguePrefab = Instantiate(AssetModel.DialogPref);
            }
            else
            {
                // A mismatched source leaves all listeners in place, so the task keeps waiting for
                // the right interaction.
                return;
            }
        }

        // Only the click-started path turns the character's glow off and stops reacting to scene
        // launches.
        if (asset is IInteractableWorldObjectAsset)
        {
            new GlowWorldObjectMessage(AssetModel.Character.Id, false).Publish();
            _isSceneLoadedListener?.Dispose();
            _isSceneLoadedListener = null;
        }
        
        _onInteractListener?.Dispose();
        _onInteractListener = null;

        _endDialogListener = MessageUtility.Subscribe<EndDialogMessage>((message) => OnMessage(message));
    }

    public override void Deactivate()
    {
        // The dialog instance is destroyed on deactivation, and the reference is cleared after the
        // base call.
        if (_dialoguePrefab != null)
        {
            Destroy(_dialoguePrefab);
        }

        base.Deactivate();
        _dialoguePrefab = null;
    }

    public override void Activate()
    {
        base.Activate();
        HighlightCharacter();

        if (!AssetModel.NeedClickToStart)
        {
            // Without a click requirement, the task passes itself as the source so that the Id
            // check in StartDialog matches.
            StartDialog(this);
        }
    }

    private void HighlightCharacter()
    {
        if (AssetModel.NeedClickToStart)
        {
            new GlowWorldObjectMessage(AssetModel.Character.Id, true).Publish();
        }
    }

    /// <summary>
    /// Runs on each scene launch while the listener exists, glowing the character again if the task
    /// is active.
    /// </summary>
    private void HighlightCharacter(GameSceneSO activeScene)
    {
        if (Status != Status.Active) { return; }
        HighlightCharacter();
    }
    
    protected override void Complete()
    {
        _endDialogListener?.Dispose();
        _endDialogListener = null;
        base.Complete();
    }

    /// <summary>
    /// Releases all three listeners when the component is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        _onInteractListener?.Dispose();
        _onInteractListener = null;
        
        _endDialogListener?.Dispose();
        _endDialogListener = null;
        
        _isSceneLoadedListener?.Dispose();
        _isSceneLoadedListener = null;
    }

    private void OnMessage(InteractWithAssetMessage message)
    {
        StartDialog(message.Asset);
    }

    private void OnMessage(EndDialogMessage message)
    {
        Complete();
    }

    private void OnMessage(LaunchSceneMessage message)
    {
        HighlightCharacter(message.GameSceneSO);
    }
}
