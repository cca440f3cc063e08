/*
 * Defines one age as an asset that holds its quest lines as addressable references, a minimum
 * status, an order used as its priority, and an Age value. Its progress is the sum of the current
 * and max values of each referenced quest line. Editor validation moves quest lines from the
 * hidden serialized list into the reference list by GUID, skipping any that are already
 * referenced, then empties the hidden list and saves. RecacheQuestLines asks each reference to
 * refresh its cached fields and then saves.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.Architecture.Addressables;
using WELVIZA.Encyclopedia;

namespace WELVIZA.QuestSystem
{
    //Creates Age in project menu
    [CreateAssetMenu(menuName = "AgePrototype", fileName = "AgePrototype")]
    public class EpochPrototype : GameAssetPrototype, IQuestCollection<QuestLineAssetReference>, IHasProgress, IPriority
    {
        [SerializeField] private Status _minStatus;

        /// <summary>
        /// Hidden in the inspector; OnEditorValidate empties it after turning its entries into
        /// references.
        /// </summary>
        [SerializeField, HideInInspector] private List<Epochs.QuestLinePrototype> _questLines =
            new List<Epochs.QuestLinePrototype>();

        [SerializeField] private List<QuestLineAssetReference> _questLinesReferences = new List<QuestLineAssetReference>();

        /// <summary>
        /// Defaults to int.MaxValue, so an epoch whose order was never set reports the highest
        /// Priority number.
        /// </summary>
        [SerializeField] private int _order = int.MaxValue;
        [SerializeField] private Age _age; // Name of the age

        public int Priority => _order;
        public Age Age => _age;

        public IList<QuestLineAssetReference> GetQuestLines()
        {
            return _questLinesReferences;
        }

        /// <summary>
        /// Both interface views return the same list; the non-generic one exposes it as IGameAsset
        /// items.
        /// </summary>
        IList<QuestLineAssetReference> IQuestCollection<QuestLineAssetReference>.GetCollection()
        {
            return GetQuestLines();
        }

        IEnumerable<IGameAsset> IQuestCollection.GetCollection()
        {
            return GetQuestLines();
        }

        public Status GetMinStatus()
        {
            return _minStatus;
        }

        public ProgressData GetProgress()
        {
            // Select is lazy, so each reference's GetProgress runs during the loop below.
            var progressDataList = _questLinesReferences.Select(p => p.GetProgress());

            float currentProgress = 0f;
            float maxProgress = 0f;

            // Example: quest lines at 3/5 and 0/4 give Current 3 and Max 9; with no references,
            // both stay 0.
            foreach (var p in progressDataList)
            {
                currentProgress += p.Current;
                maxProgress += p.Max;
            }

            return new ProgressData
            {
                Current = currentProgress,
                Max = maxProgress
            };
        }

        public void RecacheQuestLines()
        {
            foreach (var reference in _questLinesReferences)
            {
                reference.CacheAssetFields();
            }

            SaveChanges();
        }

        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();
            if (_questLines.Count > 0)
            {
                foreach (var questLine in _questLines)
                {
                    // Matching by GUID means running validation again adds no duplicate
                    // references.
                    bool exists = _questLinesReferences.Any(reference => reference.AssetGUID == questLine.Guid);

                    if (!exists)
                    {
                        _questLinesReferences.Add(new QuestLineAssetReference(questLine.Guid));
                    }
                }

                // Clearing and saving happen only when the hidden list had entries, so validation
                // with an empty list changes nothing.
                _questLines.Clear();
                SaveChanges();
            }
        }
    }
}
