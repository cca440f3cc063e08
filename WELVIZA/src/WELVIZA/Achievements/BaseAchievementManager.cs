/*
 * Singleton that turns game events into achievement progress and stores achievement status. While
 * enabled it listens for six message types and the encyclopedia unlock event, and maps each to its
 * prototype asset. It passes that asset to every controller in _controllers with a count of 1, or
 * with the currency amount for AddedCurrencyMessage. StatusUpdate moves a saved record one step
 * through Ready, Completed and Rewarded and saves it, while GetSaveData and GetListAchievements
 * expose the records and prototypes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.VisualScripting;
using UnityEngine;
using WELVIZA.Encyclopedia;
using WELVIZA.Messages;
using WELVIZA.Preservation;
using SolroLix.Extensions;
using SolroLix.Helpers;

namespace WELVIZA.Achievements
{
    public partial class BaseAchievementManager<T,TSaveDataAchievements> : SingletonMonoBehaviour<T> 
        where T: MonoBehaviour
        where TSaveDataAchievements: SaveDataAchievements, new()
    {
        [SerializeField] protected int _id;
        [SerializeField] protected AchievementsReferencesSO _references;

        protected SaveDataController<TSaveDataAchievements> _saveDataController;
        protected List<IAchievementController> _controllers = new List<IAchievementController>();
        /// <summary>
        /// Subscription handles kept so OnDisable can drop all message subscriptions at once.
        /// </summary>
        private IDisposable[] _disposables;
        
        private void OnEnable()
        {
            _disposables = new[]
            {
                MessageUtility.Subscribe<TaskCompleteMessage>(OnMessage),
                MessageUtility.Subscribe<EpochCompleteMessage>(OnMessage),
                MessageUtility.Subscribe<QuestLineCompleteMessage>(OnMessage),
                MessageUtility.Subscribe<FurniturePrototypeBuyMessage>(OnMessage),
                MessageUtility.Subscribe<AddedCurrencyMessage>(OnMessage),
                MessageUtility.Subscribe<EndMasterGameMiniGameMessage>(OnMessage),
            };
            
            // Static event; it is unsubscribed in OnDisable so a disabled or destroyed manager
            // stops receiving unlocks.
            EncyclopediaManager.OnNewArticleUnlocked += TryGiveAchievement;
        }

        private void OnDisable()
        {
            _disposables?.Dispose();
            _disposables = null;
            
            EncyclopediaManager.OnNewArticleUnlocked -= TryGiveAchievement;
        }

        private void OnMessage(TaskCompleteMessage message)
        {
            TryGiveAchievement(message.Task.GetPrototype());
        }
        
        private void OnMessage(EpochCompleteMessage message)
        {
            TryGiveAchievement(message.EpochPrototype);
        }
        
        private void OnMessage(QuestLineCompleteMessage message)
        {
            TryGiveAchievement(message.QuestLinePrototype);
        }
        
        private void OnMessage(FurniturePrototypeBuyMessage message)
        {
            TryGiveAchievement(message.FurniturePrototype);
        }

        private void OnMessage(AddedCurrencyMessage message)
        {
            TryGiveAchievement(message.CurrencyPrototype, message.Value);
        }
        
        private void OnMessage(EndMasterGameMiniGameMessage message)
        {
            TryGiveAchievement(message.MiniGamePrototype);
        }

        /// <summary>
        /// Events without an amount count as one unit of progress.
        /// </summary>
        private void TryGiveAchievement(IGameAsset prototype)
        {
            TryGiveAchievement(prototype, 1);
        }
        
        private void TryGiveAchievement(IGameAsset prototype, int count)
        {
            // OnEnable runs before Start, so events arriving before Start find _controllers empty
            // and change nothing.
            foreach (var controller in _controllers)
            {
                controller.TryGiveAchievement(prototype, count);
            }
        }

        public void StatusUpdate(AchievementPrototype achievementPrototype)
        {
            var achievData = _saveDataController.GetData().List.FirstOrDefault(d => d.Id == achievementPrototype.Id);
            // No record means the achievement never progressed, so there is nothing to advance or
            // save.
            if (achievData.IsNullOrDefault())
            {
                return;
            }

            // Ready becomes Completed and Completed becomes Rewarded, so two calls on a Ready
            // record end at Rewarded; any other status returns before saving.
            switch (achievData.Status)
            {
                case StatusAchievement.Ready:
                {
                    achievData.Status = StatusAchievement.Completed;
                    break;
                }
                case StatusAchievement.Completed:
                {
                    achievData.Status = StatusAchievement.Rewarded;
                    break;
                }
                default:
                {
                    return;
                }
            }

            _saveDataController.SaveData();
        }

        public Dictionary<int, AchievementData> GetSaveData()
        {
            var result = new Dictionary<int, AchievementData>();

            var list = _saveDataController.GetData().List.Select(data=>new KeyValuePair<int, AchievementData>(data.Id,data));

            result.AddRange(list);

            return result;
        }
        
        public IEnumerable<AchievementPrototype> GetListAchievements()
        {
            return _controllers.SelectMany(controller => controller.GetListAchievements());
        }
        
        private void OnValidate()
        {
            if (_id == 0)
            {
                // A zero id is replaced by a hash of the concrete type name, e.g.
                // AchievementManager, giving a save key without manual setup.
                _id = Animator.StringToHash(GetType().Name);
            }
        }
    }
}
