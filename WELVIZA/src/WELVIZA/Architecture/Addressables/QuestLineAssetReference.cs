/*
 * Serializable addressable reference to a quest line prototype. It caches the prototype's id,
 * names, sprite and quest id list, and tracks the quest line's saved state. State lives in a
 * QuestLineData record loaded lazily through a SaveDataController keyed by the cached id, and it
 * defaults to Inactive. StateChanged applies forward-only transitions for the matching id, saves
 * them and raises QuestLinePrototype.OnStateChanged. GetProgress derives progress from the saved
 * quest ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using WELVIZA.Epochs;
using WELVIZA.Preservation;
using WELVIZA.QuestSystem;
using SolroLix.Extensions;

namespace WELVIZA.Architecture.Addressables
{
    [Serializable]
    public class QuestLineAssetReference : AssetReferenceT<QuestLinePrototype>, IGameAsset, IHasProgress
    {
        [SerializeField] private int _id;
        [SerializeField] private string _assetName;
        [SerializeField] private string _title;
        [SerializeField] private string _description;
        [SerializeField] private Sprite _sprite;
        [SerializeField] private List<int> _questIds;

        private SaveDataController<QuestLineData> _dataController;

        public int Id => _id;
        public string AssetName => _assetName;
        public string Title => _title;
        public string Description => _description;
        public Sprite Sprite => _sprite;
        public bool IsLocked => Data.State == Status.Inactive;

        /// <summary>
        /// Creates the controller on first access, keyed by Id, so _id must already hold the cached
        /// value; later reads reuse the controller's cached record.
        /// </summary>
        private QuestLineData Data
        {
            get
            {
                if (_dataController.IsNullOrDefault())
                {
                    _dataController = new SaveDataController<QuestLineData>(Id, CreateDefaultData);
                }
                return _dataController.GetData();
            }
        }

        public QuestLineAssetReference(string guid) : base(guid)
        {
            CacheAssetFields();
        }

        public QuestLineAssetReference(QuestLinePrototype questLinePrototype) : base(questLinePrototype.Guid)
        {
            CacheAssetFields(questLinePrototype);
        }

        public void CacheAssetFields()
        {
        }

        public void StateChanged(int questLineId, Status state)
        {
            if (Data.Id == questLineId)
            {
                SetState(state);
            }
        }

        public Status GetState()
        {
            return Data.State;
        }

        public ProgressData GetProgress()
        {
            if (Data.State == Status.Completed)
            {
                // A completed line reports full progress, e.g. ProgressData(3, 3) for three
                // quests, whatever the saved ids are.
                return new ProgressData(_questIds.Count, _questIds.Count);
            }
        
            var currentCount = -1;
            var idEnumerator = 0;
            // Takes the index in _questIds of the first saved id that belongs to this line; e.g.
            // _questIds [10, 20, 30] and SaveIds [99, 20] gives -1 for 99, then 1.
            while (currentCount < 0 && idEnumerator < Data.SaveIds.Count)
            {
                currentCount = _questIds.IndexOf(Data.SaveIds[idEnumerator++]);
            }
            // Mathf.Clamp(0, currentCount, int.MaxValue) returns the larger of 0 and currentCount,
            // so no match gives ProgressData(0, 3) and the example above gives ProgressData(1, 3).
            return new ProgressData(Mathf.Clamp(0, currentCount, int.MaxValue), _questIds.Count);
        }

        /// <summary>
        /// Sets any state, including a backward one, saves it and logs a warning, but raises no
        /// OnStateChanged.
        /// </summary>
        public void SetStateForce(Status newState)
        {
            // Reading Data first creates _dataController, so the SaveData call below has a
            // controller.
            var oldState = Data.State;
            Data.State = newState;
            _dataController.SaveData();
            Debug.LogWarning($"Change [{nameof(Status)}] [{oldState}]=>[{newState}]");
        }

        private void SetState(Status state)
        {
            // Only forward moves by enum order are applied; an equal or lower state is ignored
            // without saving.
            if (Data.State >= state)
            {
                return;
            }

            var oldState = GetState();
            Data.State = state;
            _dataController.SaveData();
            
            if (GetState() == oldState)
            {
                return;
            }
            
            QuestLinePrototype.OnStateChanged?.Invoke(Id, GetState());
        }

        private void CacheAssetFields(QuestLinePrototype questLinePrototype)
        {
            _id = questLinePrototype.Id;
            _assetName = questLinePrototype.AssetName;
            _title = questLinePrototype.Title;
            _description = questLinePrototype.Description;
            _sprite = questLinePrototype.Sprite;
            _questIds = questLinePrototype.QuestIds;
        }

        private QuestLineData CreateDefaultData()
        {
            return new QuestLineData
            {
                Id = Id,
                State = Status.Inactive
            };
        }
    }
}
