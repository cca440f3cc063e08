/*
 * Quest parts can be activated and deactivated. An element adds a title and raises onStatusUpdate,
 * passing itself and its new Status.
 */
using System;

namespace WELVIZA.QuestSystem
{
    public interface IQuestController
    {
        void Activate();
        void Deactivate();
    }

    public interface IQuestElement : IHasStatus, IQuestController
    {
        string GetTitle();
        event Action<IQuestElement, Status> onStatusUpdate;
    }

    public interface IQuestElementController<in TElementController>
    {
        Status RunNextElement(TElementController currentQuest);
    }
}
