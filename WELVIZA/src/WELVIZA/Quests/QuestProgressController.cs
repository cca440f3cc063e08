/*
 * Keeps one quest's saved progress of type T under the id given at construction. The save
 * controller is created lazily on the first read of Data.
 */
using WELVIZA.Preservation;
using SolroLix.Extensions;
using SolroLix.Preservation;

namespace WELVIZA.Quests
{
    public class QuestProgressController<T> : IQuestProgressController
        where T : IQuestProgressSavedData, IUniqueUnit, new()
    {
        private SaveDataController<T> _data;

        public QuestProgressController(int id)
        {
            UniqID = id;
        }

        public T Data
        {
            get
            {
                // The first read builds the save controller, passing CreateDefaultData as its
                // factory for default data.
                if (_data.IsNullOrDefault())
                {
                    _data = new SaveDataController<T>(UniqID, CreateDefaultData);
                }

                return _data.GetData();
            }
        }

        public IQuestProgressSavedData GetQuestData()
        {
            return Data;
        }

        public void Save()
        {
            // _data is set only by the first Data read, so Data must be read before Save is
            // called.
            _data.SaveData();
        }

        public int UniqID { get; }

        private T CreateDefaultData()
        {
            // Default data carries this controller's id.
            T data = new T();
            data.Id = UniqID;

            return data;
        }
    }
}
