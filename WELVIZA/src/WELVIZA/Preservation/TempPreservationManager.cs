/*
 * Preservation manager that stores each record as XML in PlayerPrefs under its UniqID as text,
 * writing PlayerPrefs to disk on every save.
 */
using System;
using UnityEngine;

namespace WELVIZA.Preservation
{
    public class TempPreservationManager : IPreservationManager
    {
        public void SaveMe<T>(ISaveProperties<T> obj)
        {
            T data = obj.GetData();
            var serializer = new XmlSerializer();
            string xml = serializer.Serialize(data);
            PlayerPrefs.SetString(obj.UniqID.ToString(), xml);
            PlayerPrefs.Save();
        }

        public void LoadProperties<T>(ISaveProperties<T> obj)
        {
            string xml = PlayerPrefs.GetString(obj.UniqID.ToString());
            var serializer = new XmlSerializer();
            Type type = Type.GetType(obj.GetSavedDataType());

            // No stored string makes ApplySave(null) give the caller its default record.
            if (string.IsNullOrEmpty(xml))
            {
                obj.ApplySave(null);
                return;
            }
            
            try
            {
                var result = serializer.Deserialize(xml, type);
                obj.ApplySave(result);
            }
            catch (Exception e)
            {
                // On any failure the stored key is deleted and ApplySave is not called, so the
                // caller's data stays unset and a later load starts from the default.
                PlayerPrefs.DeleteKey(obj.UniqID.ToString());
                Console.WriteLine(e);
            }
        }

        public void Reset()
        {
            PlayerPrefs.DeleteAll();
        }
    }
}
