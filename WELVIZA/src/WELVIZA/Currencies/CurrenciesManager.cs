using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.Messages;
using WELVIZA.Preservation;
using SolroLix.Helpers;

namespace WELVIZA.Currencies
{
	/// <summary>
	/// Keeps the player's amount of each currency in saved data; adding publishes
	/// AddedCurrencyMessage with the currency's prototype.
	/// </summary>
	public class CurrenciesManager : SingletonMonoBehaviour<CurrenciesManager>
	{
		[SerializeField] private List<CurrencyPrototype> _prototypes = new List<CurrencyPrototype>();

		private readonly SaveDataController<CurrenciesData> _data =
			new SaveDataController<CurrenciesData>(CurrenciesData.UniqId, () => new CurrenciesData());

		public bool CanSpend(Currency currency, int amount)
		{
			return GetData(currency).Amount >= amount;
		}

		/// <summary>
		/// Takes the amount only when there is enough; returns whether it was taken.
		/// </summary>
		public bool Spend(Currency currency, int amount)
		{
			if (!CanSpend(currency, amount))
				return false;

			GetData(currency).Amount -= amount;
			_data.SaveData();
			return true;
		}

		public void AddToCurrency(Currency currency, int value)
		{
			GetData(currency).Amount += value;
			_data.SaveData();

			var prototype = _prototypes.FirstOrDefault(p => p.GetCurrencyType() == currency);
			if (prototype != null)
				new AddedCurrencyMessage(prototype, value).Publish();
		}

		private CurrencyAmountData GetData(Currency currency)
		{
			var currencies = _data.GetData().Currencies;
			var data = currencies.FirstOrDefault(d => d.Currency == currency);
			if (data == null)
			{
				data = new CurrencyAmountData { Currency = currency };
				currencies.Add(data);
			}

			return data;
		}
	}
}
