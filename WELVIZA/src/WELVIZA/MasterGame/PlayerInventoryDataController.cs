/*
 * Lazily loads the saved player inventory on first Data access, and creates a default inventory
 * with one entry of amount 1 when nothing is saved.
 */
using System.Collections.Generic;
using WELVIZA.Preservation;
using SolroLix.Extensions;

namespace WELVIZA.MasterGame
{
	public class PlayerInventoryDataController
	{
		private SaveDataController<PlayerInventoryData> _data;

		public PlayerInventoryData Data
		{
			get
			{
				if (_data.IsNullOrDefault())
					_data = new SaveDataController<PlayerInventoryData>(PlayerInventoryData.UniqId, CreateDefaultData);

				return _data.GetData();
			}
		}

		private PlayerInventoryData CreateDefaultData()
		{
			return new PlayerInventoryData
			{
				FurnitureInventory = new List<FurnitureInventoryData>
				{
					new()
					{
						FurnitureId = -10001,
						Amount = 1
					}
				}
			};
		}

		/// <summary>
		/// _data is created only by the Data getter, so Data must be read before saving.
		/// </summary>
		public void SaveData()
		{
			_data.SaveData();
		}
	}
}
