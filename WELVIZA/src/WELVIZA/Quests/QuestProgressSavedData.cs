/*
 * Saved quest progress. The controller returns the saved data and saves it. The data redeclares Id
 * with a setter, which hides IUniqueUnit.Id, and adds completion, a scene id and saved ids.
 */
using System.Collections.Generic;
using SolroLix.Preservation;

namespace WELVIZA.Quests
{
    public interface IQuestProgressController
    {
        IQuestProgressSavedData GetQuestData();
        void Save();
    }

    public interface IQuestProgressSavedData : IUniqueUnit
    {
        int Id { get; set; }
        bool IsCompleted { get; }
        void SetSceneId(int value);
        int GetSceneId();
        List<int> GetSavedIds();

        void MarkCompleted();
    }
}
