/*
 * Lazily loads the saved room data, creating an empty room when none exists; SetFurniture appends
 * a placed piece and saves at once.
 */
using WELVIZA.Preservation;
using SolroLix.Extensions;

namespace WELVIZA.MasterGame
{
	public class PlayerRoomDataController
	{
		private SaveDataController<PlayerRoomData> _data;

		public PlayerRoomData Data
		{
			get
			{
				if (_data.IsNullOrDefault())
					_data = new SaveDataController<PlayerRoomData>(PlayerRoomData.UniqId, CreateDefaultData);

				return _data.GetData();
			}
		}

		public void SetFurniture(FurnitureData data)
		{
			Data.Furnitures.Add(data);
			_data.SaveData();
		}

		private PlayerRoomData CreateDefaultData()
		{
			return new PlayerRoomData();
		}

		/// <summary>
		/// Data must have been read first, because the getter is what creates _data.
		/// </summary>
		public void SaveData()
		{
			_data.SaveData();
		}
	}
}
