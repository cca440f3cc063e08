/*
 * Quest state holder: a progress bar, a progress controller, a map from Type to int element id, a
 * completion flag and a scene id, with SaveChanges and a settable callback beside it.
 */
using System;
using System.Collections.Generic;
using WELVIZA.QuestSystem;
using WELVIZA.Quests;
using WELVIZA.UiElements;

namespace WELVIZA.QuestSystem
{
    public interface IQuestMemento
    {
        ProgressBar ProgressBar { get; set; }
        IQuestProgressController ProgressController { get; set; }
        Dictionary<Type, int> ElementIds { get; set; }
        void SaveChanges();
        Action SaveChangesCallback { get; set; }
        bool IsAllCompleted { get; set; }
        int GetSceneId(); 
        void SetSceneId(int value); 
    }
}
