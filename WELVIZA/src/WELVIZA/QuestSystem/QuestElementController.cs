/*
 * Shared logic for one level of the quest chain (line, group or quest), generic over its own
 * prototype and its child controller. Initialize creates child controllers only for saved ids, or
 * else only the first child. Activate runs the first child that is not completed. When a child
 * reports Completed, RunNextElement creates and activates the next prototype. Past the last one,
 * it completes this level, and SetStatus passes Completed up to the parent through onStatusUpdate.
 * The memento is shared down the chain and records the active id at each level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.Architecture;
using WELVIZA.Architecture.Addressables;

namespace WELVIZA.QuestSystem
{
    public abstract class QuestElementController<TPrototype, TElementController, TElementPrototype> : BaseMonoBehaviour, 
        IQuestElementController<TElementController>, IQuestElement, IHasPrototype<TPrototype>,
        IQuestInitialize<TPrototype>, IQuestCollectionObserver
        where TPrototype : GameAssetPrototype, IQuestCollection<TElementPrototype>
        where TElementController : IQuestElement, IHasPrototype<TElementPrototype>
        where TElementPrototype : GameAssetPrototype
    {
        /// <summary>
        /// Holds only the children created so far, not every prototype in the collection.
        /// </summary>
        protected readonly List<TElementController> _elements = new List<TElementController>();

        public event Action<IQuestElement, Status> onStatusUpdate;

        public Status Status { get; set; }

        protected TPrototype _prototype;
        protected TElementController _activeController;
        protected IQuestMemento _memento;

        /// <summary>
        /// If every child is complete, this level becomes Completed and a null child is passed on,
        /// which only logs.
        /// </summary>
        public virtual void Activate()
        {
            var element = _elements.FirstOrDefault(e => e.Status != Status.Completed);

            ((IHasStatus)this).SetStatus(element == null ? Status.Completed : Status.Active);
            
            SaveMyId();
            ActivateElement(element);
        }

        protected abstract TElementController CreateAndInitialize(TElementPrototype prototype);

        /// <summary>
        /// Keyed by the runtime type (QuestLine, QuestGroup, Quest), so each level keeps one id,
        /// which is overwritten by the element that activated last.
        /// </summary>
        private void SaveMyId()
        {
            if (!_memento.ElementIds.ContainsKey(GetType()))
                _memento.ElementIds.Add(GetType(), 0);
            _memento.ElementIds[GetType()] = _prototype.Id;
            _memento.SaveChanges();
        }

        public virtual void Initialize(TPrototype prototype, IQuestMemento memento)
        {
            _memento = memento;
            _prototype = prototype;
            //create only first quest or quest from prev session
            InitializeElements(GetPrototype(), _memento.ProgressController.GetQuestData().GetSavedIds());
        }

        /// <summary>
        /// Matches prototypes whose Id is in the saved list; if none match, only the first
        /// prototype is created, and an empty collection throws.
        /// </summary>
        private void InitializeElements(IQuestCollection<TElementPrototype> elementPrototypes,
            ICollection<int> savedIds)
        {
            var tasks = elementPrototypes.GetCollection().Where(
                t => savedIds.Contains(t.Id));
            
            if (!tasks.Any())
                tasks = new List<TElementPrototype>()
                {
                    elementPrototypes.GetCollection().First()
                };

            foreach (var task in tasks)
                InitializeElement(task);
        }

        /// <summary>
        /// Subscribes before adding, so every stored child reports its status to this level.
        /// </summary>
        private TElementController InitializeElement(TElementPrototype task)
        {
            var element = CreateAndInitialize(task);
            element.onStatusUpdate += StatusUpdate;

            _elements.Add(element);
            return element;
        }

        /// <summary>
        /// Ignores events from children not in _elements. A child turning Active wakes a parent
        /// still below Active. A Completed child is unsubscribed and the next one is started.
        /// </summary>
        private void StatusUpdate(IQuestElement questElement, Status status)
        {
            if (questElement is TElementController questController)
            {
                if (!GetCollection().Contains(questController))
                    return;
                
                if (status == Status.Active && this.Status < Status.Active)
                    Activate();

                if (status != Status.Completed)
                    return;

                questElement.onStatusUpdate -= StatusUpdate;
                RunNextElement(questController);
            }
        }

        /// <summary>
        /// The child object is named after the prototype title and placed at the origin of the
        /// parent transform.
        /// </summary>
        protected GameObject CreateGameObjectInstance(TElementPrototype prototype)
        {
            var go = new GameObject(prototype.Title);
            go.transform.SetParent(GetParentTransform());
            go.transform.localPosition = Vector3.zero;
            return go;
        }

        protected abstract Transform GetParentTransform();

        public virtual Status RunNextElement(TElementController currentQuest)
        {
            return RunNextElement(currentQuest.GetPrototype());
        }

        /// <summary>
        /// Finds the next prototype by position. For example, with 3 prototypes and the current at
        /// index 2, index becomes 3, which is not below 3, so this level completes.
        /// </summary>
        private Status RunNextElement(TElementPrototype currentQuest)
        {
            // The old child is deactivated but stays as _activeController until it is replaced.
            _activeController?.Deactivate();

            var prototypes = _prototype.GetCollection();
            var index = prototypes.IndexOf(currentQuest);
            index++;

            if (index < prototypes.Count)
            {
                TElementController nextTask = InitializeElement(prototypes[index]);
                ActivateElement(nextTask);
                return Status;
            }

            // Complete runs before SetStatus, so rewards and messages come before the parent hears
            // Completed.
            Complete();
            return ((IHasStatus)this).SetStatus(Status.Completed);
        }

        protected void ActivateElement(TElementController element)
        {
            _activeController = element;

            Debug.Log($"Activate new [{GetType().Name}]: [{_activeController?.GetTitle() ?? "NULL"}]");

            _activeController?.Activate();
        }

        public virtual void Deactivate()
        {
            _activeController?.Deactivate();
        }

        /// <summary>
        /// True only when this level and every nested observer below it sit on their first element.
        /// </summary>
        public bool IsFirstElement()
        {
            var isActive = _prototype.GetCollection().First().Equals(_activeController?.GetPrototype());

            if (_activeController is IQuestCollectionObserver observer) 
                isActive &= observer.IsFirstElement();
            
            return isActive;
        }

        public object GetActiveElement()
        {
            return _activeController;
        }

        protected virtual void Complete()
        {
        }

        /// <summary>
        /// Returns the prototypes of the created children only.
        /// </summary>
        IEnumerable<IGameAsset> IQuestCollection.GetCollection()
        {
            return GetCollection().Select(e => (IGameAsset)e.GetPrototype());
        }

        /// <summary>
        /// Reached through IHasStatus.SetStatus; this is how a parent learns of this level's
        /// changes.
        /// </summary>
        public void CallStatusChanged(Status status)
        {
            onStatusUpdate?.Invoke(this, status);
        }

        public string GetTitle()
        {
            return _prototype.Title;
        }

        public IList<TElementController> GetCollection() => _elements;

        public TPrototype GetPrototype() => _prototype;
    }
}
