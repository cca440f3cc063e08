/*
 * Button for one story entry: Initialize stores the data, wires the click and shows the state
 * object matching its State. Available, AvailableToComplete and Completed entries load the scene
 * given by SceneId; the rest only log an error.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace WELVIZA.MasterGame
{
	public class StoryCompanyController : MonoBehaviour
	{
		[SerializeField] private Button _clickButton;

		[SerializeField]
		private List<StateView> _stateViews = new List<StateView>
		{
			new() {GameObject = null, State = StoryCompanyState.Unavailable},
			new() {GameObject = null, State = StoryCompanyState.Locked},
			new() {GameObject = null, State = StoryCompanyState.AvailableToComplete},
			new() {GameObject = null, State = StoryCompanyState.Available},
			new() {GameObject = null, State = StoryCompanyState.Completed},
		};

		private StoryCompanyData _data;

		public void Initialize(StoryCompanyData data)
		{
			_data = data;
			// Each call adds another click listener.
			_clickButton.onClick.AddListener(OnButtonClick);

			UpdateState();
		}

		private void OnButtonClick()
		{
			switch (_data.State)
			{
				case StoryCompanyState.Available:
				case StoryCompanyState.AvailableToComplete:
				case StoryCompanyState.Completed:
					SceneManager.Instance.LoadScene(_data.SceneId);
					return;
				case StoryCompanyState.NONE:
				case StoryCompanyState.Unavailable:
				case StoryCompanyState.Locked:
					Debug.LogError($"Location unavailable!! State[{_data.State}]");
					break;
				default:
					return;
			}
		}

		private void UpdateState()
		{
			foreach (var view in _stateViews)
			{
				// Each view is active only when its State equals the data's.
				view.GameObject?.SetActive(_data.State == view.State);
			}
		}
	}
}
