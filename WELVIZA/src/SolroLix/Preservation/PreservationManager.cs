/*
 * Stores a list of typed save entries as one serialized string under a single PlayerPrefs key and
 * answers Save and Load calls from an in-memory copy. Each public Save or Load first runs
 * CheckFirstAppStart, which reads PlayerPrefs into the list while the list is empty. Save replaces
 * the matching entry and then rewrites the whole string. FindSerializedObject performs every
 * lookup, matching by type name or subclass and, for IUniqueUnit types, by Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using WELVIZA.Preservation;
using SolroLix.Extensions;
using SolroLix.Helpers.Serialization.Xml;
using UnityEngine;

namespace SolroLix.Preservation
{
    public class PreservationManager : IPreservationManager
    {
        private SerializedList<SerializedObject> _saves = new SerializedList<SerializedObject>();
        private const string DataPath = "GameSaveData";

        /// <summary>
        /// Latched true by CheckFirstAppStart when no entries exist after loading; never set back
        /// to false, including by Reset.
        /// </summary>
        private bool _isFirstAppStart;

        /// <summary>
        /// Writes the full list each time, so one Save serializes every entry.
        /// </summary>
        private void SaveAll()
        {
            var saveItem = _saves.Serialize();
            PlayerPrefs.SetString(DataPath, saveItem);
            PlayerPrefs.Save();
        }

        private void LoadAll()
        {
            var saveItem = PlayerPrefs.GetString(DataPath);

            try
            {
                // Appends instead of replacing; CheckFirstAppStart calls this only while the list
                // is empty, so entries are not doubled. A deserialization failure, including a
                // null result, is swallowed and leaves the list as it was.
                _saves.Items.AddRange(saveItem.Deserialize<SerializedList<SerializedObject>>().Items);
            }
            catch
            {
            }
        }

        public void Save<T>(object data)
        {
            // Reads what is stored first, so a save before any load keeps the earlier entries.
            CheckFirstAppStart();

            if (_saves.IsNullOrDefault())
            {
                _saves = new SerializedList<SerializedObject>();
            }

            if (_saves.Items.IsNullOrDefault())
            {
                _saves.Items = new List<SerializedObject>();
            }

            SerializedObject saveItem = SerializationExtension.GenerateSerializedData(data);
            // The Id from the data narrows the search only when T implements IUniqueUnit; for
            // other T the first stored entry of T or a subclass is replaced regardless of Id.
            SerializedObject saveObj =
                FindSerializedObject<T>(data is IUniqueUnit unique ? unique.Id : 0)?.FirstOrDefault();
            if (!saveObj.IsNullOrDefault())
            {
                // Only the first match is removed.
                _saves.Items.Remove(saveObj);
            }

            _saves.Items.Add(saveItem);
            SaveAll();
        }


        [CanBeNull]
        private IEnumerable<SerializedObject> FindSerializedObject<T>(int id)
        {
            var type = typeof(T);
            var typeStr = type.ToString();
            var filtered = new List<SerializedObject>();
            if (typeof(T).GetInterfaces().Contains(typeof(IUniqueUnit)))
            {
                _saves?.Items?.OfType<MultipleSerializedObject>()
                       ?.Where(t => t.Type.Equals(typeStr) ||
                            (Type.GetType(t.Type)?.IsSubclassOf(type) ?? false))
                       ?.Where(t => t.Id == id)
                       ?.ForAll(t => filtered.Add(t));
            }
            else
            {
                _saves?.Items?.Where(t => t.Type.Equals(typeStr) ||
                        (Type.GetType(t.Type)?.IsSubclassOf(type) ?? false))
                       ?.ForAll(t => filtered.Add(t));
            }

            filtered.RemoveNull();

            return filtered;
        }

        /// <summary>
        /// Returns default(T) when nothing matches; otherwise the first match is deserialized as
        /// its stored type and cast to T.
        /// </summary>
        public T Load<T>(int id = 0)
        {
            CheckFirstAppStart();

            var target = FindSerializedObject<T>(id)?.FirstOrDefault();

            if (target.IsNullOrDefault())
                return default;

            return (T)target.Data.Deserialize(Type.GetType(target.Type));
        }

        /// <summary>
        /// Returns all matches deserialized; id filters only for IUniqueUnit types.
        /// </summary>
        public IEnumerable<T> LoadAll<T>(int id = 0)
        {
            CheckFirstAppStart();
            var targets = FindSerializedObject<T>(id);
            var results = new List<T>();
            targets.ForAll(target => results.Add((T)target.Data.Deserialize(Type.GetType(target.Type))));
            return results;
        }

        /// <summary>
        /// Runs at the start of Save, Load and LoadAll&lt;T&gt;. Example: when PlayerPrefs holds no
        /// entries, the first Load finds nothing and the flag becomes true. It stays true even
        /// after the first Save fills the list.
        /// </summary>
        private void CheckFirstAppStart()
        {
            if (_saves.IsNullOrDefault() || _saves.Items.Count == 0)
            {
                LoadAll();
            }

            if (_isFirstAppStart)
                return;
            _isFirstAppStart = _saves.IsNullOrDefault() || _saves.Items.Count == 0;
        }

        public void Reset()
        {
            // Wipes every PlayerPrefs key, not only DataPath; the flag is kept and the next call
            // reloads from the emptied storage.
            PlayerPrefs.DeleteAll();
            _saves = new SerializedList<SerializedObject>();
            Debug.LogWarning($"[{GetType()}] ALL DATA WAS REMOVED!!!");
        }

        public bool IsFirstAppStart()
        {
            return _isFirstAppStart;
        }

        public string GetDebugInfo()
        {
            // Reports the in-memory list, not what PlayerPrefs holds.
            return _saves.Serialize();
        }

        public void SaveMe<T>(ISaveProperties<T> obj)
        {
            var data = obj.GetData();
            Save<T>(data);
        }

        public void LoadProperties<T>(ISaveProperties<T> obj)
        {
            // When nothing is stored for obj.UniqID, ApplySave gets default(T).
            var data = Load<T>(obj.UniqID);
            obj.ApplySave(data);
        }
    }
}
