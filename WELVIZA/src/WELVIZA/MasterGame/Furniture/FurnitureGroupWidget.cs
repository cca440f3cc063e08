/*
 * Tab button for one furniture group: clicking it asks the select window to filter by that group,
 * and each group change the window reports shows either this widget's active visual or its
 * inactive one.
 */
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Architecture;

namespace WELVIZA.MasterGame.Furniture
{
	public class FurnitureGroupWidget : BaseMonoBehaviour
	{
		[SerializeField] private SelectFurnitureWnd _window; 
		[SerializeField] private FurnitureGroup _furnitureGroup;
		[SerializeField] private Button _button;
		[SerializeField] private GameObject _activeState;
		[SerializeField] private GameObject _inactiveState;
		
		private void Awake()
		{
			_button.onClick.AddListener(OnButtonClick);
			_window.onGroupChanged += OnGroupChanged;
		}

		private void OnGroupChanged(FurnitureGroup group)
		{
			_activeState.SetActive(group == _furnitureGroup);
			_inactiveState.SetActive(group != _furnitureGroup);
		}

		private void OnButtonClick()
		{
			_window.SetFilteredGroup(_furnitureGroup);
		}
	}
}
