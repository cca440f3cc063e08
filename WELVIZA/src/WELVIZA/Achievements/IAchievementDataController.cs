namespace WELVIZA.Achievements
{
    /// <summary>
    /// Creates and advances the saved data of one kind of achievement.
    /// </summary>
    public interface IAchievementDataController<T> where T : AchievementData
    {
        T NewData(int id);
        T UpdateData(T achievData, int count, int targetValue);
        bool CheckTypeAchievement(AchievementPrototype achievPrototype, IGameAsset prototype);
    }
}
