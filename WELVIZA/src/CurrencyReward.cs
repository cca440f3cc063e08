using System;
using WELVIZA.Currencies;

/// <summary>
/// An amount of one currency.
/// </summary>
[Serializable]
public class CurrencyReward : IReward
{
    public Currency _type;
    public int _current;

    public object GameAsset => _type;
    public int Count => _current;
}
