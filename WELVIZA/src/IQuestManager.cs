/// <summary>
/// The quest line runner.
/// </summary>
public interface IQuestManager
{
}
