/*
 * Small quest contracts for collections, prototypes, progress and scene assets.
 */
using System.Collections.Generic;

namespace WELVIZA.QuestSystem
{
    /// <summary>
    /// The two GetCollection methods differ only in return type, so an implementer must implement
    /// one of them explicitly.
    /// </summary>
    public interface IQuestCollection<T> : IQuestCollection
    {
        IList<T> GetCollection();
    }

    public interface IQuestCollection
    {
        IEnumerable<IGameAsset> GetCollection();
    }

    public interface IHasPrototype<out T> where T : GameAssetPrototype
    {
        T GetPrototype();
    }

    public interface IHasProgress
    {
        ProgressData GetProgress();
    }

    public interface IChangeScene
    {
        GameSceneSO GetSceneSO();
    }
}
