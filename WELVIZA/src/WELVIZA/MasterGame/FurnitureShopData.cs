/*
 * One shop row: a prototype plus ownership, unlock and affordability flags that shift its
 * Priority.
 */
using System;
using SolroLix.Extensions;

namespace WELVIZA.MasterGame
{
	[Serializable]
	public class FurnitureShopData : IPriority
	{
		public int Amount;
		public bool IsAvailable;
		public bool HasEnoughtMoney;
		public FurniturePrototype Config;

		public int Priority
		{
			get
			{
				var priority = 0;
				// Only the first matching case applies: base 5 when owned gives -9995, and base 5
				// when unlocked but unaffordable gives 4-digit -995.
				if (Amount > 0)
					priority = -10000;
				else if (IsAvailable && HasEnoughtMoney)
					priority = -3000;
				else if (IsAvailable)
					priority = -1000;

				return Config.Priority + priority;
			}
		}
	}
}
