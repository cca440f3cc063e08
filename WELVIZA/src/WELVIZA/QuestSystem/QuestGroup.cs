/*
 * Runs one group of quests and keeps a shared progress bar in step with it. Initialize records the
 * group's scene in the memento unless one is already set. Activate and each move to the next quest
 * update the bar to the active quest's index and publish it. Completion grants the group's rewards
 * and publishes a group-complete message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.Currencies;
using WELVIZA.Messages;
using WELVIZA.UiElements;

namespace WELVIZA.QuestSystem
{
    public class QuestGroup : QuestElementController<QuestGroupPrototype, Quest, QuestPrototype>, IRewardGranter
    {
        public override void Initialize(QuestGroupPrototype prototype, IQuestMemento memento)
        {
            base.Initialize(prototype, memento);
            
            // A scene id of 0 counts as unset, so a scene restored from a save is kept.
            if (_memento.GetSceneId() == 0)
            {
                _memento.SetSceneId(_prototype.GetScenePrototype().Id);
                _memento.SaveChanges();
            }
        }

        /// <summary>
        /// Progress is updated after the base step, so the bar reflects the newly activated quest.
        /// </summary>
        public override Status RunNextElement(Quest currentQuest)
        {
            Status status = base.RunNextElement(currentQuest);
            UpdateProgress();
            return status;
        }

        private void UpdateProgress()
        {
            // The bar shows the active quest's position. For example, in a group of 4, moving to
            // the third quest sets the value to 2.
            int index = _prototype.GetCollection().IndexOf(_activeController.GetPrototype());
            ProgressBar bar = _memento.ProgressBar;
            bar.SetValue(index);
            new QuestGroupProgressMessage(bar).Publish();
        }

        public override void Activate()
        {
            base.Activate();
            // The range is set after base.Activate has chosen the active quest, from 0 to the
            // number of quest prototypes.
            _memento.ProgressBar.Init(0f, _prototype.GetCollection().Count);
            UpdateProgress();
        }

        protected override Quest CreateAndInitialize(QuestPrototype prototype)
        {
            var go = CreateGameObjectInstance(prototype);
            Quest quest = go.AddComponent<Quest>();
            quest.Initialize(prototype, _memento);
            return quest;
        }

        /// <summary>
        /// Rewards and the message come before the shared completion step.
        /// </summary>
        protected override void Complete()
        {
            ((IRewardGranter)this).GrantReward();
            new GroupCompleteMessage(this).Publish();
            base.Complete();
        }

        protected override Transform GetParentTransform()
        {
            return transform;
        }

        /// <summary>
        /// A missing prototype gives an empty reward list instead of null.
        /// </summary>
        public IEnumerable<IReward> GetReward()
        {
            return GetPrototype()?.GetReward() ?? Enumerable.Empty<IReward>();
        }
    }
}
