/*
 * Saved currency balances hold one amount entry per currency kind. Every instance has the same Id,
 * hashed from a constant name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SolroLix.Preservation;

namespace WELVIZA.Currencies
{
	[Serializable]
	public class CurrencyAmountData
	{
		public Currency Currency;
		public int Amount;
	}

	[Serializable]
	public class CurrenciesData : IUniqueUnit
	{
		public int Id => UniqId;

		public static int UniqId => Animator.StringToHash("CurrenciesData");
		public List<CurrencyAmountData> Currencies = new List<CurrencyAmountData>();
	}
}
