using System.Collections.Generic;

/// <summary>
/// The player's profile for this session: the server's player id, the names and the chosen interests.
/// Created on first use, so it is there before any scene object wakes.
/// </summary>
public class PlayerProfile
{
    private static PlayerProfile _instance;

    public static PlayerProfile Instance => _instance ??= new PlayerProfile();

    public int PlayerId { get; set; }
    public string Name { get; private set; }
    public string Surname { get; private set; }
    public string Nickname { get; private set; }
    public List<int> Interests { get; } = new List<int>();

    public void SetName(string name, string surname, string nickname)
    {
        Name = name;
        Surname = surname;
        Nickname = nickname;
    }

    public void SetInterests(List<int> hobbyIds)
    {
        Interests.Clear();
        Interests.AddRange(hobbyIds);
    }
}
