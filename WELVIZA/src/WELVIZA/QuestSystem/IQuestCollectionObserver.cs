/*
 * Adds a default check that the active element is the first item of the collection.
 */
using System.Linq;
using WELVIZA.Architecture.Addressables;

namespace WELVIZA.QuestSystem
{
    public interface IQuestCollectionObserver : IQuestCollection
    {
        object GetActiveElement();
        /// <summary>
        /// First() throws on an empty collection.
        /// </summary>
        bool IsFirstElement() => GetCollection().First().Equals(GetActiveElement());
    }
}
