/*
 * Serializable step settings: a button name, tutorial arrow position and rotation offsets, arrow
 * scale, a save flag and a sub-task prototype.
 */
using System;

namespace WELVIZA.QuestSystem.MultitaskTasks
{
    [Serializable]
    public struct MultitaskStepData
    {
        public string ButtonName;
        public UnityEngine.Vector3 TutorialArrowPositionOffset;
        public UnityEngine.Vector3 TutorialArrowRotationOffset;
        public UnityEngine.Vector3 TutorialArrowScale;
        public bool SaveCompletedFlag;
        public TaskPrototype SubTask;
    }
}
