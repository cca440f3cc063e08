/*
 * A task joins the asset, rewarder, prototype and quest element contracts.
 */
namespace WELVIZA.QuestSystem
{
    public interface ITask : IGameAsset, IRewarder, IHasPrototype<TaskPrototype>, IQuestElement
    {
        string Title { get; }
        void Initialize(TaskPrototype task, IQuestMemento memento);
    }
}
