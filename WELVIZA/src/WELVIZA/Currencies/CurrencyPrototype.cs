using UnityEngine;

namespace WELVIZA.Currencies
{
    /// <summary>
    /// Data asset of one currency: its icon and the currency kind it stands for.
    /// </summary>
    [CreateAssetMenu(fileName = "CurrencyPrototype", menuName = "GameAssets/Currency")]
    public class CurrencyPrototype : GameAssetPrototype
    {
        [SerializeField] private Currency _currencyType;

        public Currency GetCurrencyType()
        {
            return _currencyType;
        }
    }
}
