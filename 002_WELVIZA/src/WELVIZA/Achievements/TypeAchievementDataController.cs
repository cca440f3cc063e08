using System;
using System.Collections.Generic;
using WELVIZA.Architecture.PlayerMapsLandscapes;
using WELVIZA.Currencies;
using WELVIZA.Encyclopedia;
using WELVIZA.Epochs;
using WELVIZA.MasterGame;
using WELVIZA.MiniGames.GardenBrick.Items.Boosters;
using WELVIZA.MiniGames.GardenBrick.LevelsCreator;
using WELVIZA.MiniGames.TetrisCore.Save;
using WELVIZA.Points.DateTimeBonuses;
using WELVIZA.QuestSystem;

namespace WELVIZA.Achievements
{
    /// <summary>
    /// Counts progress toward any asset whose runtime type matches the configured category.
    /// </summary>
    public class TypeAchievementDataController : IAchievementDataController<AchievementData>
    {
        /// <summary>
        /// Maps each category to one exact type; categories not listed here cannot be checked.
        /// </summary>
        protected Dictionary<TypeAchievements, Type> _dictionaryTypeAchievements = new Dictionary<TypeAchievements, System.Type>
        {
            { TypeAchievements.EpochPrototype, typeof(EpochPrototype) },
            { TypeAchievements.QuestLinePrototype, typeof(QuestLinePrototype) },
            { TypeAchievements.TaskPrototype, typeof(TaskPrototype) },
            { TypeAchievements.CurrencyPrototype, typeof(CurrencyPrototype) },
            { TypeAchievements.FurniturePrototype, typeof(FurniturePrototype) },
            { TypeAchievements.WordArticleSO, typeof(WordArticleSO) },
        };

        public AchievementData NewData(int id)
        {
            return new AchievementData { Id = id, Progress = 0, Status = StatusAchievement.Ready };
        }

        public AchievementData UpdateData(AchievementData achievData, int count, int targetValue)
        {
            achievData.Progress += count;

            if (achievData.Progress >= targetValue)
            {
                achievData.Status = StatusAchievement.Completed;
            }

            return achievData;
        }

        public bool CheckTypeAchievement(AchievementPrototype achievPrototype, IGameAsset prorotype)
        {
            if (achievPrototype is not AchievementByTypePrototype achievCollectForTypeSO) 
                return false;

            // The indexer throws for categories missing from the map, and the exact type
            // comparison means subclasses of a mapped type do not match.
            return _dictionaryTypeAchievements[achievCollectForTypeSO.TypePrototype] == prorotype.GetType();
        }
    }
}
