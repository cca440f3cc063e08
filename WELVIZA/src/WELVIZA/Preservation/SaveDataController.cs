/*
 * Caches one persisted record of type T under a fixed id. The first GetData asks the preservation
 * manager to load, and the manager hands the stored value back through ApplySave. SetData and
 * Reset replace the cached value and save it immediately. The manager reads and writes through the
 * explicit ISaveProperties members.
 */
using System;
using SolroLix.Preservation;

namespace WELVIZA.Preservation
{
    public class SaveDataController<T>:ISaveProperties<T> where T : IUniqueUnit
    {
        private readonly int _uniqId;
        private readonly Func<T> _createDefaultData;

        private T _data;

        private T Data
        {
            get
            {
                if (_data != null)
                {
                    return _data;
                }
                
                // LoadData fills _data through ApplySave; if the manager never calls ApplySave,
                // this returns the default and the next access tries to load again.
                this.LoadData();
                return _data;
            }
        }
        public T Reset()
        {
            _data = _createDefaultData.Invoke();
            this.SaveData();
            return _data;
        }

        public SaveDataController(int uniqId, Func<T> createDefaultData)
        {
            _uniqId = uniqId;
            _createDefaultData = createDefaultData;
        }

        public T GetData()
        {
            return Data;
        }

        public void SetData(T data)
        {
            _data = data;
            this.SaveData();
        }
        
        void ISaveProperties<T>.ApplySave(object data)
        {
            if (data == null)
            {
                // Nothing stored yields the factory's default record, held in memory only until
                // something saves it.
                _data = _createDefaultData.Invoke();
                return;
            }
            if (data is T)
            {
                _data = (T)data;
            }
            else
            {
                throw new InvalidCastException();
            }
        }

        string ISaveProperties<T>.GetSavedDataType()
        {
            return typeof(T).ToString();
        }

        int ISaveProperties<T>.UniqID => _uniqId;

        T ISaveProperties<T>.GetData()
        {
            return _data;
        }
    }
}
