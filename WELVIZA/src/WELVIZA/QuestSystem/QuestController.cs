/*
 * Creates the root GameObject and top-level element controller for a quest chain, and connects its
 * memento to saved progress. Before the controller is initialized, the constructor sets the
 * memento's save callback and progress controller, because Initialize reads the saved ids from
 * that progress controller.
 */
using System.Collections.Generic;
using UnityEngine;
using WELVIZA.Architecture.Addressables;
using WELVIZA.Quests;


namespace WELVIZA.QuestSystem
{
    public class QuestController<TController, TProto> : IQuestController 
        where TController : Component, IQuestElement, IQuestInitialize<TProto>
        where TProto : IGameAsset
    {
        // static field
        private static GameObject _root;
        
        // reference
        private IQuestMemento _memento;

        //link
        private TController _controller;

        public QuestController(TProto prototype, IQuestMemento memento)
        {
            if (_root != null)
                GameObject.Destroy(_root);
            
            _root = new GameObject(typeof(TController).Name);
            _memento = memento;
            _memento.SaveChangesCallback = SaveChanges;
        
            // Progress is stored under the prototype's Id.
            _memento.ProgressController = new QuestProgressController<QuestLineData>(prototype.Id);
            
            _controller = _root.AddComponent<TController>();
            _controller.Initialize(prototype, _memento);
        }

        /// <summary>
        /// Replaces the saved id list with the memento's current ids, one for each element type
        /// recorded by SaveMyId. It marks the data completed once IsAllCompleted is set, then
        /// writes it.
        /// </summary>
        private void SaveChanges()
        {
            _memento.ProgressController.GetQuestData().GetSavedIds().Clear();
        
            _memento
                .ProgressController
                .GetQuestData()
                .GetSavedIds()
                .AddRange(_memento.ElementIds.Values);
        
            if (_memento.IsAllCompleted)
                _memento.ProgressController.GetQuestData().MarkCompleted();

            _memento.ProgressController.Save();
        }

        public void Activate()
        {
            _controller.Activate();
        }

        public void Deactivate()
        {
            _controller.Deactivate();
        }
    }
}
