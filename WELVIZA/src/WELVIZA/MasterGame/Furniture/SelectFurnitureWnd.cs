using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.Currencies;
using WELVIZA.Messages;
using WELVIZA.Windows;

namespace WELVIZA.MasterGame.Furniture
{
	/// <summary>
	/// Furniture shop: lists the pieces by priority, filters them by group (NONE shows all), buys
	/// available pieces and hands an owned piece to the caller for placing.
	/// </summary>
	public class SelectFurnitureWnd : BaseWindow
	{
		[SerializeField] private FurnitureShopElement _elementPrefab;

		private readonly List<FurnitureShopElement> _elements = new List<FurnitureShopElement>();
		private Action<FurniturePrototype> _onSelected;
		private FurnitureGroup _group;

		public event Action<FurnitureGroup> onGroupChanged;

		public void Initialize(IEnumerable<FurnitureShopData> items, Action<FurniturePrototype> onSelected)
		{
			_onSelected = onSelected;
			_elementPrefab.gameObject.SetActive(false);
			foreach (var element in _elements)
				Destroy(element.gameObject);
			_elements.Clear();

			foreach (var item in items.OrderBy(i => i.Priority))
			{
				var element = Instantiate(_elementPrefab, _elementPrefab.transform.parent);
				element.Initialize(item, OnElementClick);
				_elements.Add(element);
			}

			SetFilteredGroup(FurnitureGroup.NONE);
		}

		public void SetFilteredGroup(FurnitureGroup group)
		{
			_group = group;
			onGroupChanged?.Invoke(group);
		}

		/// <summary>
		/// Amounts and money change outside the window (placing, rewards), so every entry is
		/// refreshed each frame.
		/// </summary>
		private void Update()
		{
			foreach (var element in _elements)
			{
				var data = element.Data;
				data.Amount = FurnitureInventory.GetInventoryAmount(data.Config);
				data.HasEnoughtMoney = CurrenciesManager.Instance.CanSpend(data.Config.Currency, data.Config.Price);
				element.gameObject.SetActive(_group == FurnitureGroup.NONE || data.Config.GetGroup() == _group);
				element.SetState(GetState(data));
			}
		}

		private static ShopElementState GetState(FurnitureShopData data)
		{
			if (data.Amount > 0)
				return ShopElementState.Exist;
			if (!data.IsAvailable)
				return ShopElementState.Lock;

			return data.HasEnoughtMoney ? ShopElementState.CanBuy : ShopElementState.CanNotBuy_NotEnought;
		}

		/// <summary>
		/// An owned piece goes to placing; an affordable one is bought into the inventory.
		/// </summary>
		private void OnElementClick(FurnitureShopData data)
		{
			switch (GetState(data))
			{
				case ShopElementState.Exist:
					_onSelected?.Invoke(data.Config);
					break;
				case ShopElementState.CanBuy:
					CurrenciesManager.Instance.Spend(data.Config.Currency, data.Config.Price);
					FurnitureInventory.AddInventoryAmount(data.Config, 1);
					new FurniturePrototypeBuyMessage(data.Config).Publish();
					break;
			}
		}
	}
}
