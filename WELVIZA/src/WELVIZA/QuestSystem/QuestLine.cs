/*
 * Top level of the quest chain: runs a quest line's groups, reports start and completion
 * statistics, and tells the epoch side when the line finishes. Completion clears the memento's
 * element ids and scene, marks everything completed and saves. It then raises the static
 * QuestLinePrototype.OnStateChanged event, which EpochController uses to advance its epoch.
 */
using UnityEngine;
using WELVIZA.Architecture;
using WELVIZA.Architecture.Addressables;
using WELVIZA.Epochs;
using WELVIZA.Messages;

namespace WELVIZA.QuestSystem
{
    public class QuestLine : QuestElementController<QuestLinePrototype, QuestGroup, QuestGroupPrototype>
    {
        protected override QuestGroup CreateAndInitialize(QuestGroupPrototype prototype)
        {
            var go = CreateGameObjectInstance(prototype);
            QuestGroup questGroup = go.AddComponent<QuestGroup>();
            questGroup.Initialize(prototype, _memento);
            return questGroup;
        }

        /// <summary>
        /// Sends stats only when the whole chain is on its first element. An already-completed
        /// saved line counts as a restart.
        /// </summary>
        private void SendStats()
        {
            if (!IsFirstElement())
                return;

            if (_memento.ProgressController.GetQuestData().IsCompleted)
                StatisticManager.SendOnQuestLineRestart();
            else
                StatisticManager.SendOnQuestLineStart();
        }

        /// <summary>
        /// Clearing comes before SaveChanges, so the saved state holds no element ids and scene id
        /// 0. The next run then starts from the first group.
        /// </summary>
        protected override void Complete()
        {
            base.Complete();
            StatisticManager.SendOnQuestLineComplete();
            ClearCurrentProgress();
            SetCompletedState();
            _memento.SaveChanges();
            // Raised before the completion message, so epochs advance before message listeners
            // run.
            QuestLinePrototype.OnStateChanged?.Invoke(GetPrototype().Id, Status.Completed);
            
            new QuestLineCompleteMessage(GetPrototype()).Publish();
        }

        private void SetCompletedState()
        {
            _memento.IsAllCompleted = true;
        }

        private void ClearCurrentProgress()
        {
            _memento.ElementIds.Clear();
            _memento.SetSceneId(0);
        }

        /// <summary>
        /// Statistics use the status set by base.Activate. Both messages carry the quest line
        /// prototype's Id.
        /// </summary>
        public override void Activate()
        {
            base.Activate();
            SendStats();

            new EpochChangedMessage(GetPrototype().Id).Publish();
            new QuestLineChangedMessage(GetPrototype().Id).Publish();
        }

        protected override Transform GetParentTransform()
        {
            return transform;
        }
    }
}
