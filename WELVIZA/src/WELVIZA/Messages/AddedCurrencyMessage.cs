/*
 * Immutable message pairing a currency prototype with an int amount; the broker delivers it only
 * to listeners of exactly this type.
 */
using WELVIZA.Currencies;

namespace WELVIZA.Messages
{
	public readonly struct AddedCurrencyMessage : IMessage
	{
		public readonly CurrencyPrototype CurrencyPrototype;
		public readonly int Value;
		
		public AddedCurrencyMessage(CurrencyPrototype currencyPrototype, int value)
		{
			this.CurrencyPrototype = currencyPrototype;
			this.Value = value;
		}
	}
}
