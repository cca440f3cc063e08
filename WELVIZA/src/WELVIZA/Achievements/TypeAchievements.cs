namespace WELVIZA.Achievements
{
    /// <summary>
    /// Asset categories an achievement can count; TypeAchievementDataController maps each to a type.
    /// </summary>
    public enum TypeAchievements
    {
        EpochPrototype,
        QuestLinePrototype,
        TaskPrototype,
        CurrencyPrototype,
        FurniturePrototype,
        WordArticleSO
    }
}
