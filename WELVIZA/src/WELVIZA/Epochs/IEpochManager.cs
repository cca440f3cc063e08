/*
 * Lists the epoch lookups, with a static default Instance that comes from the EpochManager
 * singleton.
 */
using System.Collections.Generic;
using WELVIZA.QuestSystem;
using SolroLix.Helpers;

namespace WELVIZA.Epochs
{
    public interface IEpochManager
    {
        public static IEpochManager Instance => SingletonMonoBehaviour<EpochManager>.Instance;

        IEnumerable<EpochController> GetAllControllers();
        EpochController GetControllerById(int prototypeId);
        EpochPrototype GetPrototypeByQuestLineId(int questLinePrototypeId);
    }
}
