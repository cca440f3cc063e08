/*
 * Data rules for category achievements: a progress counter that completes at the target, and a
 * match whenever an asset's runtime type belongs to the category chosen on the prototype.
 */
using System;
using System.Collections.Generic;
using WELVIZA.Currencies;
using WELVIZA.Encyclopedia;
using WELVIZA.Epochs;
using WELVIZA.MasterGame;
using WELVIZA.QuestSystem;

namespace WELVIZA.Achievements
{
    public class TypeAchievementDataController : IAchievementDataController<AchievementData>
    {
        /// <summary>
        /// Maps each of the six supported categories to the asset type it accepts; it is protected,
        /// so a subclass can add or replace entries.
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
            // Example: progress 9 plus count 2 against target 10 gives 11 and sets Completed.
            // Progress past the target is kept, and panels clamp it only for display.
            achievData.Progress += count;

            if (achievData.Progress >= targetValue)
            {
                achievData.Status = StatusAchievement.Completed;
            }

            return achievData;
        }

        public bool CheckTypeAchievement(AchievementPrototype achievPrototype, IGameAsset prototype)
        {
            if (achievPrototype is not AchievementByTypePrototype achievCollectForTypeSO) 
                return false;

            // The indexer throws for categories missing from the map; subclasses of a mapped type
            // match too.
            return _dictionaryTypeAchievements[achievCollectForTypeSO.TypePrototype].IsInstanceOfType(prototype);
        }
    }
}
