/*
 * Save contract: the manager saves or loads any ISaveProperties object, which exposes its data, a
 * unique id, a type string and ApplySave.
 */
namespace WELVIZA.Preservation {
    public interface IPreservationManager {
        public void SaveMe<T>(ISaveProperties<T> obj);
        public void LoadProperties<T>(ISaveProperties<T> obj);
        public void Reset();
    }
    public interface ISaveProperties<out T> {
        public T GetData ();
        public int UniqID { get; }
        public string GetSavedDataType ();
        public void ApplySave (object data);
    }
}
