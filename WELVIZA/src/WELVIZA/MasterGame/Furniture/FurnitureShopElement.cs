/*
 * Shows one furniture shop entry. Initialize copies the piece's config into the icon and texts and
 * sends button clicks back with its data. SetState, which needs Initialize first, refreshes the
 * owned amount and the state view.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Architecture;

namespace WELVIZA.MasterGame.Furniture
{
	/// <summary>
	/// One entry of the furniture shop: icon, title, price, owned amount and lock text, with one
	/// object shown per ShopElementState.
	/// </summary>
	public class FurnitureShopElement : BaseMonoBehaviour
	{
		[SerializeField] private Button _button;
		[SerializeField] private Image _icon;
		[SerializeField] private TMP_Text _title;
		[SerializeField] private TMP_Text _price;
		[SerializeField] private TMP_Text _amount;
		[SerializeField] private TMP_Text _unAvailableDescription;
		/// <summary>
		/// After SetState only the view keyed by that state is active; a state with no entry leaves
		/// every view hidden.
		/// </summary>
		[SerializeField] private SerializedDictionary<ShopElementState, GameObject> _states;

		public FurnitureShopData Data { get; private set; }

		public void Initialize(FurnitureShopData data, Action<FurnitureShopData> onClick)
		{
			Data = data;
			_icon.sprite = data.Config.Sprite;
			_title.text = data.Config.Title;
			_price.text = data.Config.Price.ToString();
			_unAvailableDescription.text = data.Config.UnAvailableDescription;
			_button.onClick.AddListener(() => onClick(data));
		}

		public void SetState(ShopElementState state)
		{
			// The amount is read on every call because the window updates Data.Amount after
			// Initialize.
			_amount.text = Data.Amount.ToString();
			foreach (var (key, view) in _states)
				view.SetActive(key == state);
		}
	}
}
