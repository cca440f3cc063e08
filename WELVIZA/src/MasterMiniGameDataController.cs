using WELVIZA.Networking.Helpers;
using WELVIZA.Preservation;

/// <summary>
/// Keeps a master mini-game's difficulty progress in its own save slot and posts its scores to
/// the game's leaderboard.
/// </summary>
public class MasterMiniGameDataController
{
    private SaveDataController<MasterMiniGameData> _data;
    private string _leaderBoardGameName;

    /// <summary>
    /// The highest difficulty won so far; -1 until the first win.
    /// </summary>
    public int DifficultyIndex => _data.GetData().DifficultyIndex;

    public void Initialize(int uniqId, string leaderBoardGameName)
    {
        _leaderBoardGameName = leaderBoardGameName;
        _data = new SaveDataController<MasterMiniGameData>(uniqId, () => new MasterMiniGameData { UniqId = uniqId });
    }

    /// <summary>
    /// Posts the points, and saves the difficulty only when it is above the saved one.
    /// </summary>
    public void Save(int points, int difficultyIndex)
    {
        new LeaderBoardRequestHelper().SetLeaderBoardScore(_leaderBoardGameName, points, null, null);

        var data = _data.GetData();
        if (difficultyIndex <= data.DifficultyIndex)
            return;

        data.DifficultyIndex = difficultyIndex;
        _data.SaveData();
    }
}
