/*
 * Quest task that moves play to another scene. Activate stores the target scene in the memento,
 * saves it and loads the scene with the prototype's transition. The task completes when a
 * scene-loaded message for that exact scene arrives.
 */
using System;
using Fungus;
using UnityEngine;
using WELVIZA.Messages;
using WELVIZA.QuestSystem;
using SolroLix.Extensions;
using SolroLix.Helpers;

public class TaskNewLocation : Task<TaskNewLocationPrototype>
{
    private IDisposable _disposable;

    public override void Initialize(TaskNewLocationPrototype prototype, IQuestMemento memento)
    {
        base.Initialize(prototype, memento);
        // The subscription starts at Initialize rather than Activate and is dropped only once the
        // target scene has loaded.
        _disposable = MessageUtility.Subscribe<LoadedSceneMessage>(OnMessage);
    }

    public override void Activate()
    {
        base.Activate();
        // The memento is saved before loading, so QuestManager matches the coming scene messages
        // against the new scene.
        _memento.SetSceneId(AssetModel.Location.Id);
        _memento.SaveChanges();
        InstanceLocation();
    }

    private void OnMessage(LoadedSceneMessage message)
    {
        if(message.GameSceneSO != GetPrototype().Location)
            return;
        
        _disposable?.Dispose();
        _disposable = null;
        
        Complete();
    }

    private void InstanceLocation()
    {
        SceneManager.Instance.LoadScene(AssetModel.Location, AssetModel.TransitionPrefab);
    }
}
