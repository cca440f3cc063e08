using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.Currencies;

/// <summary>
/// Difficulty settings for a word-grid game.
/// </summary>
public class SODifficulty : BaseDifficultySO, IRewarder
{
    /// <summary>
    /// Holds the grid size, the word count and maximum word length, whether the words are shown, a
    /// time limit, two point coefficients and a reward prototype.
    /// </summary>
    [SerializeField]
    private int _countLines;
    [SerializeField]
    private int _countColumns;
    [SerializeField]
    private int _countWords;
    [SerializeField]
    private int _maxLengthWord;
    [SerializeField]
    private bool _isShowWords;
    [SerializeField]
    private int _timeInSec;
    [SerializeField]
    private double _k1ForPoints;
    [SerializeField]
    private double _k2ForPoints;

    [SerializeField]
    RewardPrototype _rewardPrototype;

    
    
    public int CountLines => _countLines;
    public int CountColumns => _countColumns;
    public int MaxLengthWord => _maxLengthWord;
    public bool IsShowWords => _isShowWords;
    public int TimeInSec => _timeInSec;
    public int CountWords => _countWords;
    public double K1 => _k1ForPoints;
    public double K2 => _k2ForPoints;

    /// <summary>
    /// Counts the coin rewards. The editor check warns when the word count exceeds the line count,
    /// when the word length exceeds the column count, or when the reward has no coins.
    /// </summary>
    public int CountCoins
    {
        get
        {
            var amount = 0;
            // The running value of Aggregate is ignored; each coin reward is added to the captured
            // amount, which starts at 0 on every read. For rewards of 10 coins, 5 of another
            // currency and 15 coins, the result is 25.
            return GetReward().OfType<CurrencyReward>()
                .Where(r => r._type == Currency.Coins)
                .Aggregate(amount, (_, current) => amount += current.Count);
        }
    }
    public IEnumerable<IReward> GetReward()
    {
        // A missing prototype, or a null result from it, yields an empty sequence, so CountCoins
        // is 0.
        return _rewardPrototype?.GetReward() ?? Enumerable.Empty<IReward>();
    }

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        if (_countWords > _countLines)
            Debug.LogError(message: "_сountWords should be <= _countLines");

        if (_maxLengthWord > _countColumns)
            Debug.LogError(message: "_maxLengthWord should be <= _countColumns");
        
        // All is true on an empty sequence, so having no currency rewards at all also logs this
        // error.
        if (GetReward().OfType<CurrencyReward>().All(r => r._type != Currency.Coins))
            Debug.LogError(message: "_reward filled out incorrectly");
        
    }

}
