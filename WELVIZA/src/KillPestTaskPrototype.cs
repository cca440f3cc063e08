/// <summary>
/// Task prototype of removing NeedAmount pests.
/// </summary>
public class KillPestTaskPrototype : TaskPrototype
{
}
