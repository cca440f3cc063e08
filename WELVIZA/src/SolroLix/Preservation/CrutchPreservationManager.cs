/*
 * Keeps a list of typed save entries in memory and stores the whole list as one serialized string
 * under a single PlayerPrefs key. Save and the Load calls first run CheckFirstAppStart, which
 * fills the list from PlayerPrefs while it is empty. Save then swaps the matching entry for a
 * fresh one and rewrites the full string. FindSerializedObject does every lookup: by type name or
 * subclass, and also by Id when the requested type implements IUniqueUnit. Events report each
 * stored item and each full write, and the public SaveAll(string) lets a caller write a whole
 * serialized list directly.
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
    public class CrutchPreservationManager : IPreservationManager
    {
        /// <summary>
        /// The only source for lookups; PlayerPrefs is read into it only while it holds no entries.
        /// </summary>
        private SerializedList<SerializedObject> _saves = new SerializedList<SerializedObject>();
        private const string DataPath = "GameSaveData";

        /// <summary>
        /// False until the first Save or Load call runs CheckFirstAppStart; once set true it is
        /// never cleared, not even by Reset.
        /// </summary>
        private bool _isFirstAppStart;

        /// <summary>
        /// Raised with the full serialized list after each write to PlayerPrefs.
        /// </summary>
        public event Action<string> onSaved;
        /// <summary>
        /// Raised with the item's Id (0 when the data is not an IUniqueUnit) and that item's own
        /// serialized text, before the full list is written.
        /// </summary>
        public event Action<int, string> onItemSaved;

        private void SaveAll()
        {
            var saveItem = _saves.Serialize();
            SaveAll(saveItem);
        }

        /// <summary>
        /// Writes the given text as the whole stored list and raises onSaved; the in-memory list is
        /// not changed, so lookups keep using the old entries until LoadAll runs.
        /// </summary>
        public void SaveAll(string data)
        {
            PlayerPrefs.SetString(DataPath, data);
            PlayerPrefs.Save();
            onSaved?.Invoke(data);
        }

        public void LoadAll()
        {
            var saveItem = PlayerPrefs.GetString(DataPath);

            try
            {
                // Clearing first makes this a replace rather than a merge; if deserializing then
                // throws, including on a null result, the catch leaves the list empty.
                _saves.Items.Clear();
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
            // The Id comes from the data, but T decides whether it is used: only when T implements
            // IUniqueUnit is the search narrowed by Id, otherwise the first entry of T or a
            // subclass is replaced whatever its Id. Example: saving a unit with Id 5 removes the
            // stored unit with Id 5 and leaves Id 4 alone.
            SerializedObject saveObj =
                FindSerializedObject<T>(data is IUniqueUnit unique ? unique.Id : 0)?.FirstOrDefault();
            if (!saveObj.IsNullOrDefault())
            {
                // Only the first match is removed, so any further matches stay alongside the new
                // entry.
                _saves.Items.Remove(saveObj);
            }

            _saves.Items.Add(saveItem);
            onItemSaved?.Invoke(data is IUniqueUnit unique1 ? unique1.Id : 0, saveItem.Serialize());
            SaveAll();
        }

        [CanBeNull]
        private IEnumerable<SerializedObject> FindSerializedObject<T>(int id)
        {
            var type = typeof(T);
            var typeStr = type.ToString();
            var filtered = new List<SerializedObject>();
            // For IUniqueUnit types only MultipleSerializedObject entries count, and their Id must
            // equal id; entries saved without an Id are skipped.
            if (typeof(T).GetInterfaces().Contains(typeof(IUniqueUnit)))
            {
                // Type.GetType with a name lacking an assembly resolves only types from the
                // calling assembly or mscorlib and otherwise gives null, which counts as no match.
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
        /// its stored runtime type and cast to T. For non-unique T the id is ignored.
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
        /// For IUniqueUnit types only entries with the given id come back; for other types every
        /// entry of T or a subclass does, and id is ignored.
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
        /// While the list is empty every call reads PlayerPrefs again. The flag latches: if
        /// PlayerPrefs holds no entries, the flag becomes true and stays true even after later
        /// saves fill the list.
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
            // Clears every PlayerPrefs key, not only DataPath, and the in-memory list.
            PlayerPrefs.DeleteAll();
            // _isFirstAppStart is left as it was; the next Save or Load reloads from the emptied
            // PlayerPrefs.
            _saves = new SerializedList<SerializedObject>();
            Debug.LogWarning($"[{GetType()}] ALL DATA WAS REMOVED!!!");
        }

        public bool IsFirstAppStart()
        {
            return _isFirstAppStart;
        }

        /// <summary>
        /// Serializes the in-memory list, which can differ from PlayerPrefs after SaveAll(string)
        /// or before the first load.
        /// </summary>
        public string GetDebugInfo()
        {
            return _saves.Serialize();
        }

        public void SaveMe<T>(ISaveProperties<T> obj)
        {
            var data = obj.GetData();
            Save<T>(data);
        }

        /// <summary>
        /// Looks up by obj.UniqID; when nothing is stored for it, ApplySave receives default(T).
        /// </summary>
        public void LoadProperties<T>(ISaveProperties<T> obj)
        {
            var data = Load<T>(obj.UniqID);
            obj.ApplySave(data);
        }
    }
}
