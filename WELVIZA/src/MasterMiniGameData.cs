using System;
using SolroLix.Preservation;

/// <summary>
/// Saved progress of one master mini-game: the highest difficulty won, -1 before the first win.
/// </summary>
[Serializable]
public class MasterMiniGameData : IUniqueUnit
{
    public int UniqId;
    public int DifficultyIndex = -1;

    public int Id => UniqId;
}
