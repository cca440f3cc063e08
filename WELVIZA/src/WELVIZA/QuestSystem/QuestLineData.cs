/*
 * Serializable save record for one quest line: its id, its completion state, the save ids of its
 * quests and a scene id, exposed to save code through IQuestProgressSavedData.
 */
using System;
using System.Collections.Generic;
using SolroLix.Preservation;
using WELVIZA.Quests;

namespace WELVIZA.QuestSystem
{
    [Serializable]
    public class QuestLineData : IQuestProgressSavedData
    {
        public int Id { get; set; } // QuestLine ID
        int IUniqueUnit.Id => Id;

        int IQuestProgressSavedData.Id
        {
            get => Id;
            set => Id = value;
        }

        public Status State; // Completed?
        /// <summary>
        /// True only when State is exactly Status.Completed.
        /// </summary>
        bool IQuestProgressSavedData.IsCompleted => State == Status.Completed;

        public List<int> SaveIds = new List<int>(); // Quests in this QuestLine, referes to SaveId in ITask

        /// <summary>
        /// Returns the live list, so a caller's changes go into the saved data.
        /// </summary>
        public List<int> GetSavedIds()
        {
            return SaveIds;
        }

        public void MarkCompleted()
        {
            State = Status.Completed;
        }

        public int SceneId;
        
        public int GetSceneId()
        {
            return SceneId;
        }

        public void SetSceneId(int value)
        {
            SceneId = value;
        }
    }
}
