using System.Collections.Generic;

/// <summary>
/// Anything that hands out rewards.
/// </summary>
public interface IRewarder
{
    IEnumerable<IReward> GetReward();
}
