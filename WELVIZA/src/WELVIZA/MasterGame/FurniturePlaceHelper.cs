using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WELVIZA.Architecture;
using WELVIZA.MasterGame.Furniture;

namespace WELVIZA.MasterGame
{
	/// <summary>
	/// Sits at the foot of a piece being placed: dragging it moves the piece inside the limit
	/// collider, and its buttons apply or cancel the placement.
	/// </summary>
	public class FurniturePlaceHelper : BaseMonoBehaviour, IDragHandler
	{
		[SerializeField] private Button _applyButton;
		[SerializeField] private Button _cancelButton;

		private FurnitureConfigHolder _furniture;
		private Collider2D _limit;

		public void Initialize(FurnitureConfigHolder furniture, Action onApply, Action onCancel, Collider2D limit)
		{
			_furniture = furniture;
			_limit = limit;
			_applyButton.onClick.AddListener(onApply.Invoke);
			_cancelButton.onClick.AddListener(onCancel.Invoke);
		}

		public void OnDrag(PointerEventData eventData)
		{
			MoveObjectToScreenPosition(eventData.position);
		}

		/// <summary>
		/// Moves the piece so that this helper, its foot, is under the screen point, then pulls the
		/// piece back inside the limit.
		/// </summary>
		public void MoveObjectToScreenPosition(Vector2 screenPos)
		{
			var furnitureTransform = _furniture.transform;
			var position = UnityEngine.Camera.main.ScreenToWorldPoint(screenPos) - (transform.position - furnitureTransform.position);
			position.z = furnitureTransform.position.z;
			furnitureTransform.position = BoundsExtensions2D.CalculatePositionInLimit(position, _furniture.PlaceBounds, _limit);
		}

		public void Close()
		{
			Destroy(gameObject);
		}
	}
}
