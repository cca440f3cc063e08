using System.Collections.Generic;
using WELVIZA.Windows.StudentSeating;

/// <summary>
/// Server reply listing the classmates in one epoch.
/// </summary>
public class PlayersWithEpochData
{
    public List<ClassMate> players { get; set; }
}
