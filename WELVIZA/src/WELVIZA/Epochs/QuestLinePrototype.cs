/*
 * Holds a quest line's ordered quest groups, its reward data and a flat list of task ids. The
 * static OnStateChanged event is shared by every quest line. QuestLine raises it on completion,
 * and each EpochController listens to it. In the editor, validation rebuilds QuestIds from the
 * task prototypes found in the groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.Architecture.Addressables;
using WELVIZA.QuestSystem;

namespace WELVIZA.Epochs
{
    public class QuestLinePrototype : GameAssetPrototype, IQuestCollection<QuestGroupPrototype>, IRewarder
    {
        /// <summary>
        /// Static, so one handler list serves all quest lines; subscribers must filter by the id
        /// passed in.
        /// </summary>
        public static Action<int, Status> OnStateChanged;
        
        [SerializeField] private List<QuestGroupPrototype> _questGroups = new List<QuestGroupPrototype>();
        [SerializeField] private List<int> _questIds = new List<int>();
        [SerializeField] private GameAssetPrototype _reward;
        [SerializeField] private int _rewardAmount;
        [SerializeField] private Sprite _rewardSprite;
        [SerializeField] private IconGameAssetReward _mainReward;
        [SerializeField] private List<RewardIcon> rewardsList = new();
        
        /// <summary>
        /// Builds a new single-item array on each call, holding only the main reward's asset and
        /// count.
        /// </summary>
        public IEnumerable<IReward> GetReward()
        {
            return new IReward[]
            {
                new ItemReward(){_asset = _mainReward.GameAssetPrototype, _current = _mainReward.Count}
            };
        }

        public IconGameAssetReward MainReward => _mainReward;

        public IEnumerable<RewardIcon> RewardsList => rewardsList;
        public List<int> QuestIds => _questIds;

        public IList<QuestGroupPrototype> GetCollection()
        {
            return _questGroups;
        }

        /// <summary>
        /// The non-generic view returns the same groups as game assets; OfType drops any that are
        /// not GameAssetPrototype.
        /// </summary>
        IEnumerable<IGameAsset> IQuestCollection.GetCollection()
        {
            return GetCollection().OfType<GameAssetPrototype>();
        }

        #region Editor

        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();
            CalculateTotalQuests();
        }

        /// <summary>
        /// Clears and refills the list on each validation, so the ids always match the current
        /// groups and no old ids remain.
        /// </summary>
        private void CalculateTotalQuests()
        {
            _questIds.Clear();
            var taskPrototypes = new List<TaskPrototype>();
            QuestExtensions.GrabOnlyTyped(_questGroups, ref taskPrototypes);
            _questIds.AddRange(taskPrototypes.Select(q=>q.Id));
        }

        #endregion
    }
}
