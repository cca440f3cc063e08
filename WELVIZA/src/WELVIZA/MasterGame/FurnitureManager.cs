/*
 * Runs the furniture shop and placement flow for the player room. When a SelectFurnitureWnd opens,
 * it hides the player, stops camera follow and fills the window with shop entries. Choosing an
 * entry spawns the prefab and a FurniturePlaceHelper. The helper's apply callback records the
 * piece in the saved room data and the inventory, and its cancel callback destroys it. Closing the
 * window, or switching to any group other than NONE, cancels a pending placement. Room data comes
 * from PlayerRoomDataController, and each change is saved at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.Architecture;
using WELVIZA.MasterGame.Furniture;
using WELVIZA.Messages;
using WELVIZA.Windows;
using SolroLix.Extensions;
using SolroLix.Helpers;
using Object = UnityEngine.Object;

namespace WELVIZA.MasterGame
{
	public class FurnitureManager : BaseMonoBehaviour
	{
		[SerializeField] private FurnitureReferencesSO _references;
		[SerializeField] private FurnitureController _controller;
		[SerializeField] private FurniturePlaceHelper _placeHelper;
		[SerializeField] private Collider2D _groundLimit;

		[SerializeField] private List<PlaceTypeData> _placeTypeDatas = new List<PlaceTypeData>();

		private readonly PlayerRoomDataController _dataController = new PlayerRoomDataController();
		
		/// <summary>
		/// Camera-follow setting saved on entering furniture mode; null means nothing is waiting to
		/// be restored.
		/// </summary>
		private bool? _previousCameraFollowForPlayer;

		private IDisposable _windowOpenedListener;
		private IDisposable _windowClosedListener;
		private SelectFurnitureWnd _selectFurnitureWnd;
		
		/// <summary>
		/// True only while the window reports group NONE; leaving furniture mode forces it to
		/// false.
		/// </summary>
		public bool CanEditFurniture { get; private set; }
		public FurniturePrototype CurrentFurniture { get; private set; }

		private void Start()
		{
			// Reading Data loads the saved room, or creates an empty one.
			Initialize(_dataController.Data);
		}

		private void Initialize(PlayerRoomData data)
		{
			_windowOpenedListener = MessageUtility.Subscribe<WindowOpenedMessage>(OnMessage);
			
			_controller.Initialize(data, this);
		}

		private void OnDisable()
		{
			_windowOpenedListener?.Dispose();
			_windowOpenedListener = null;
			
			SwitchCameraModeToScrollByMouse(false);
		}

		private void OnMessage(WindowOpenedMessage message)
		{
			OpenShopWnd(message.Window);
		}

		private void RemoveFurniture(int furnitureDataId)
		{
			var data = _dataController.Data.Furnitures.FirstOrDefault(d => d.Id == furnitureDataId);
			RemoveFurniture(data);
		}

		private void RemoveFurniture(FurnitureData data)
		{
			if (data.IsNullOrDefault())
				return;

			// Removing a placed piece returns one to the inventory before the piece is dropped
			// from the controller and the saved list.
			FurnitureInventory.AddInventoryAmount(data.FurnitureId, 1);
			_controller.RemoveFurniture(data);
			_dataController.Data.Furnitures.Remove(data);
			_dataController.SaveData();
		}

		private void SetFurnitureMode(bool value)
		{
			Movement.Player.Instance?.HidePlayer(value);

			// &= can only clear the flag: entering the mode keeps the current value and leaving
			// sets it false, so it turns true only through OnGroupChanged.
			CanEditFurniture &= value;

			SwitchCameraModeToScrollByMouse(value);
		}

		private void SwitchCameraModeToScrollByMouse(bool value)
		{
			if (value)
			{
				// Saved before follow is forced off, so that leaving the mode can restore the
				// player's setting.
				_previousCameraFollowForPlayer = Game.Settings.CAMERA_FOLLOW_FOR_PLAYER;
				Game.Settings.ChangeCAMERA_FOLLOW_FOR_PLAYER(false);
				return;
			}

			if (_previousCameraFollowForPlayer != null)
			{
				Game.Settings.ChangeCAMERA_FOLLOW_FOR_PLAYER(_previousCameraFollowForPlayer.Value);
				_previousCameraFollowForPlayer = null;
			}
		}

		public IEnumerable<FurniturePrototype> GetAvailableFurniture()
		{
			return _references.Prototypes;
		}

		/// <summary>
		/// Removes the saved entry for furnitureDataId, refunding one to the inventory, then starts
		/// a fresh placement for the same holder.
		/// </summary>
		public void RePlaceFurniture(FurnitureConfigHolder holder, int furnitureDataId)
		{
			RemoveFurniture(furnitureDataId);
			PlaceFurniture(holder);
		}

		protected override void OnEditorValidate()
		{
			base.OnEditorValidate();

			var dirty = false;
			// Makes sure the list holds one entry per FurniturePlaceType value, adding any missing
			// entries and saving the asset.
			foreach (FurniturePlaceType placeType in Enum.GetValues(typeof(FurniturePlaceType)))
			{
				var data = _placeTypeDatas.FirstOrDefault(d => d.PlaceType == placeType);
				if (data.IsNullOrDefault())
				{
					dirty = true;
					_placeTypeDatas.Add(new PlaceTypeData
					{
						PlaceType = placeType
					});
				}
			}

			if (dirty)
				SaveChanges();

			if (_placeTypeDatas.Any(d => d.Collider.IsNullOrDefault()))
				Debug.LogError($"[{GetType()}] Collider NOW set", this);
		}

		private FurniturePlaceHelper PlaceFurniture(FurnitureConfigHolder furniture)
		{
			var furnitureTransform = furniture.gameObject.transform;
			
			var bounds = furniture.Renderer.bounds;
			// Bottom edge of the renderer's bounds: center y 2 and extents y 0.5 give 1.5, so the
			// helper sits at the piece's base.
			var height = bounds.center.y - bounds.extents.y;
			var position = new Vector3(furnitureTransform.position.x, height, furnitureTransform.position.z);
			
			var go = Instantiate(_placeHelper.gameObject, position, Quaternion.identity, furnitureTransform);

			FurniturePlaceHelper placer = go.AddComponentOnce<FurniturePlaceHelper>();

			CurrentFurniture = furniture.Prototype;
			var limit = GetLimitByType(furniture.Prototype.GetPlaceType());
			
			placer.Initialize(furniture, OnApply, OnCancel, limit);

			// Requires _selectFurnitureWnd to be set, as it is between OpenShopWnd and
			// CloseWindow; OnDone undoes both subscriptions.
			_windowClosedListener = MessageUtility.Subscribe<WindowClosedMessage>(OnWindowClosed);
			_selectFurnitureWnd.onGroupChanged += OnGroupFurniture;
			return placer;

			void OnWindowClosed(WindowClosedMessage message)
			{
				CancelOnTargetWindowClosed(message.Window);
			}

			void OnApply()
			{
				OnDone();
				FurnitureInventory.AddInventoryAmount( furniture.Prototype, -1);
				// Stores the local x and y, but takes z from the limit collider's transform, which
				// also becomes the renderer's sorting order.
				var data = GenerateDataForFurniturePlacing(furniture.Prototype, furnitureTransform.localPosition,  limit.transform.position.z);
				furniture.FurnitureDataId = data.Id;
				_controller.AddFurniture(data, furniture);
				_dataController.SetFurniture(data);
				furniture.Renderer.sortingOrder = (int) limit.transform.position.z;
			}

			void OnCancel()
			{
				OnDone();
				Object.Destroy(furniture.gameObject);
			}

			void OnDone()
			{
				_windowClosedListener?.Dispose();
				_windowClosedListener = null;
				
				// CloseWindow may already have cleared the window reference, in which case there
				// is nothing to unsubscribe from.
				if (!_selectFurnitureWnd.IsNullOrDefault())
					_selectFurnitureWnd.onGroupChanged -= OnGroupFurniture;

				CurrentFurniture = null;
				placer.Close();
			}

			void CancelOnTargetWindowClosed(BaseWindow window)
			{
				if (!IsTargetWindow(window, out _))
					return;

				OnCancel();
			}

			// Picking any real group during placement cancels it; NONE keeps it.
			void OnGroupFurniture(FurnitureGroup group)
			{
				if(group == FurnitureGroup.NONE)
					return;
				
				OnCancel();
			}
		}

		private Collider2D GetLimitByType(FurniturePlaceType placeType)
		{
			// Falls back to _groundLimit when the matching entry has no collider assigned.
			return _placeTypeDatas.FirstOrDefault(d => d.PlaceType == placeType).Collider ?? _groundLimit;
		}

		private FurnitureData GenerateDataForFurniturePlacing(IGameAsset prototype, Vector3 position, float zPosition)
		{
			// The Id is the hash of the current UTC tick count, so it depends on the moment of
			// placement and is not sequential.
			return new FurnitureData
			{
				Id = DateTime.UtcNow.Ticks.GetHashCode(),
				FurnitureId = prototype.Id,
				Position = new Vector3(position.x, position.y, zPosition)
			};
		}

		private bool IsTargetWindow(UnityEngine.Object window, out SelectFurnitureWnd selectFurnitureWnd)
		{
			selectFurnitureWnd = null;
			
			// The parameter is a UnityEngine.Object, so this == also treats a destroyed window as
			// null.
			if (window == null)
				return false;

			if (window is not SelectFurnitureWnd selectWindow)
				return false;

			selectFurnitureWnd = selectWindow;
			return true;
		}

		private void OpenShopWnd(BaseWindow window)
		{
			if (!IsTargetWindow(window, out var selectFurnitureWnd))
				return;

			_selectFurnitureWnd = selectFurnitureWnd;

			SetFurnitureMode(true);
			selectFurnitureWnd.onClosed += CloseWindow;
			selectFurnitureWnd.onGroupChanged += OnGroupChanged;

			var shopData = CreateShopData();

			selectFurnitureWnd.Initialize(shopData, OnFurnitureSelected);
		}

		private void CloseWindow(BaseWindow window)
		{
			if (!IsTargetWindow(window, out var selectFurnitureWnd))
				return;

			_selectFurnitureWnd = null;

			SetFurnitureMode(false);
			selectFurnitureWnd.onClosed -= CloseWindow;
			selectFurnitureWnd.onGroupChanged -= OnGroupChanged;
		}

		private void OnGroupChanged(FurnitureGroup group)
		{
			CanEditFurniture = group == FurnitureGroup.NONE;
		}

		private IEnumerable<FurnitureShopData> CreateShopData()
		{
			List<FurnitureShopData> shopData = new List<FurnitureShopData>();

			var furnitures = GetAvailableFurniture();
			foreach (var furniture in furnitures)
			{
				// A piece counts as available when the inventory holds at least one under its
				// unlock quest line id; Amount is how many of the piece itself are owned.
				var unlockAmount = FurnitureInventory.GetInventoryAmount(furniture.UnlockQuestLinePrototypeId);
				var data = new FurnitureShopData
				{
					Config = furniture, IsAvailable = unlockAmount > 0,
					HasEnoughtMoney = Currencies.CurrenciesManager.Instance.CanSpend(furniture.Currency, furniture.Price),
					Amount = FurnitureInventory.GetInventoryAmount(furniture)
				};
				shopData.Add(data);
			}

			return shopData;
		}

		private void OnFurnitureSelected(FurniturePrototype prototype)
		{
			var go = Instantiate(prototype.Prefab, _controller.transform);
			var furniture = go.AddComponentOnce<FurnitureConfigHolder>();
			furniture.Prototype = prototype;
			furniture.SetManager(this);
			
			var placer = PlaceFurniture(furniture);
			
			// Integer division: a 1920x1080 screen gives (960, 540).
			var screenCenter = new Vector2(Screen.width / 2, Screen.height / 2);
			placer.MoveObjectToScreenPosition(screenCenter);
		}
	}
}
