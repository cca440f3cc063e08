/*
 * Completed is set to 4, the same number as Status.Completed.
 */
namespace WELVIZA.QuestSystem.MultitaskTasks
{
    public enum MultitaskStepState
    {
        NONE,
        Inactive,
        Active,
        Completed = 4,
    }
}
