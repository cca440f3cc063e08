/*
 * Base component for a quest task bound to a TaskPrototype asset. Initialize stores the memento,
 * sets the status to Inactive and applies the prototype. Activate then records this task's Id in
 * the memento under ITask and saves, sets the status to Active, and publishes the activation
 * messages plus the article-unlock and helper messages taken from the prototype. Complete
 * publishes the completion message, grants the prototype's rewards and sets the status to
 * Completed. CallStatusChanged raises onStatusUpdate for listeners such as MultitaskStepSubTask.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using WELVIZA.Architecture.Addressables;
using WELVIZA.Messages;

namespace WELVIZA.QuestSystem
{
    public class Task<T> : GameAsset<T>, ITask, IQuestInitialize<T>, IRewardGranter where T : TaskPrototype
    {
        // Fields
        [SerializeField] private int _needAmount; // цей параметр повинен бути серіалізованим
        /// <summary>
        /// Makes a repeated Activate call Deactivate first.
        /// </summary>
        private bool _isActive;

        protected IQuestMemento _memento; // quest memento
        /// <summary>
        /// The cast to T throws InvalidCastException for a prototype of another type.
        /// </summary>
        public void Initialize(TaskPrototype task, IQuestMemento memento) => Initialize((T)task, memento);
        public T GetPrototype() => AssetModel;
        TaskPrototype IHasPrototype<TaskPrototype>.GetPrototype() => GetPrototype();

        string IQuestElement.GetTitle() => GetPrototype().Title;

        public event Action<IQuestElement, Status> onStatusUpdate;

        /// <summary>
        /// The argument is ignored; this completes the same way Complete does.
        /// </summary>
        public void ForceComplete(List<int> lastCompleteTask)
        {
            Complete();
        }

        public int NeedAmount
        {
            get
            {
                return _needAmount;
            }
            set
            {
                _needAmount = value;
            }
        }

        public virtual void Initialize(T prototype, IQuestMemento memento)
        {
            _memento = memento;
            ((IHasStatus)this).SetStatus(Status.Inactive);
            AssetModel = prototype;
            UpdateGameObjectByModel();
        }

        public virtual void Activate()
        {
            if (_isActive)
            {
                Deactivate();
            }

            _isActive = true;
            SaveMyId();

            ((IHasStatus)this).SetStatus(Status.Active);

            MessageExtensions.Publish(new TaskActivateMessage(this));
            MessageExtensions.Publish(new ActivateTaskNotifierMessage(this));

            // A null article list skips the unlock messages.
            if (AssetModel.ArticlesToUnlock != null)
            {
                foreach (var article in AssetModel.ArticlesToUnlock)
                {
                    MessageExtensions.Publish(new NewWordMessage(article));
                }
            }


            if (AssetModel.HelperSpeechAsset != null)
            {
                MessageExtensions.Publish(new CallHelperMessage(AssetModel.HelperSpeechAsset));
            }
        }

        private void SaveMyId()
        {
            // Only the Id of the most recently activated task is kept under the ITask key.
            if (!_memento.ElementIds.ContainsKey(typeof(ITask)))
            {
                _memento.ElementIds.Add(typeof(ITask), 0);
            }

            _memento.ElementIds[typeof(ITask)] = Id;
            // With the new QuestMemento that MultitaskStepSubTask passes, no callback is set, so
            // this save does nothing.
            _memento.SaveChanges();
        }

        protected virtual void Complete()
        {
            // The message goes out first, then the reward is granted, and the status changes last.
            MessageExtensions.Publish(new TaskCompleteMessage(this));

            ((IRewardGranter)this).GrantReward();
            ((IHasStatus)this).SetStatus(Status.Completed);
        }

        /// <summary>
        /// Does nothing in the base; Activate calls it on a repeated activation, so subclasses can
        /// undo earlier setup.
        /// </summary>
        public virtual void Deactivate()
        {
            //Do nothing
        }

        public Status Status { get; set; }

        public void CallStatusChanged(Status status)
        {
            onStatusUpdate?.Invoke(this, status);
        }

        public IEnumerable<IReward> GetReward()
        {
            // A null prototype or a null reward list gives an empty sequence.
            return GetPrototype()?.GetReward() ?? Enumerable.Empty<IReward>();
        }
    }
}
