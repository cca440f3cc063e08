/// <summary>
/// Task prototype of collecting items of a collection.
/// </summary>
public class CollectTaskPrototype : BaseCollectTaskPrototype
{
}
