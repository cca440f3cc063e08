using System;
using System.Collections.Generic;
using UnityEngine;
using WELVIZA.Encyclopedia;
using WELVIZA.Quests;
using WELVIZA.UiElements;

namespace WELVIZA.QuestSystem
{
    public class QuestMemento : IQuestMemento
    {
        public List<IQuestElement> ActiveElements { get; set; } = new List<IQuestElement>(); // Active Narrator Phrases, Tasks...
        public Dictionary<Type, int> ElementIds { get; set; } = new Dictionary<Type, int>(); // Last Saved Task, Narrator Phrase...
        public ProgressBar ProgressBar { get; set; } // Set current ProgressBar for tasks with Current and Max values
        public ITask LastActiveTask { get; set; } // required to display the navigation arrow
        public IQuestProgressController ProgressController { get; set; }

        /// <summary>
        /// Persistence is delegated; with no callback assigned this does nothing.
        /// </summary>
        public void SaveChanges()
        {
            SaveChangesCallback?.Invoke();
        }

        public Action SaveChangesCallback { get; set; }
        public bool IsAllCompleted { get; set; }

        public int GetSceneId()
        {
            // Returns 0 when there is no controller or no quest data, so callers cannot tell
            // "scene 0" from "nothing loaded".
            return ProgressController?.GetQuestData()?.GetSceneId() ?? default;
        }

        public void SetSceneId(int value)
        {
            // Silently ignored when no controller or quest data is set.
            ProgressController?.GetQuestData()?.SetSceneId(value);
        }
    }
}
