/// <summary>
/// Character gender; stored as an int in the customization save, so the values must not change.
/// </summary>
public enum Gender
{
    Male = 0,
    Female = 1
}
