/*
 * Initializes a quest object from a prototype and a quest memento.
 */
namespace WELVIZA.QuestSystem
{
    public interface IQuestInitialize<in T>
    {
        void Initialize(T prototype, IQuestMemento memento);
    }
}
