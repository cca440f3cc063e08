/*
 * Room button gated by an epoch's status. It reads the EpochController for _epochDepence, turns
 * its status into a StoryCompanyState and shows the matching state object. Clicking a locked room
 * opens the progress window. Once that window reports opening, it receives the room data and a
 * callback that opens the epoch selector. Clicking an available room loads the target scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Architecture;
using WELVIZA.Epochs;
using WELVIZA.Messages;
using WELVIZA.QuestSystem;
using WELVIZA.Windows;
using SolroLix.Helpers;

namespace WELVIZA.MasterGame
{
	public class SchoolRoomView : BaseMonoBehaviour
	{
		[SerializeField] private Button _clickButton;
		[SerializeField] private WindowPrototype _progressWindow;
		[SerializeField] private WindowPrototype _epochSelectorWindow;
		[SerializeField] private GameSceneSO _tagretScene;
		[SerializeField] private EpochPrototype _epochDepence;
		[SerializeField] private bool _spyEnemy;
		[SerializeField] private SchoolRoomData _roomData;
		
		[SerializeField]
		private List<StateView> _stateViews = new List<StateView>
		{
			new() {GameObject = null, State = StoryCompanyState.Unavailable},
			new() {GameObject = null, State = StoryCompanyState.Locked},
			new() {GameObject = null, State = StoryCompanyState.AvailableToComplete},
			new() {GameObject = null, State = StoryCompanyState.Available},
			new() {GameObject = null, State = StoryCompanyState.Completed},
		};

		private EpochController _epochController;
		private IDisposable _disposable;

		private void Start()
		{
			_clickButton.onClick.AddListener(OnButtonClick);

			// Must run before UpdateState, which reads this controller's status.
			_epochController = IEpochManager.Instance.GetControllerById(_epochDepence.Id);
			
			UpdateState();
		}

		private void UpdateState()
		{
			var state = GetCurrentState();
			foreach (var view in _stateViews)
			{
				// Only the view whose State matches is shown; all others are hidden.
				view.GameObject.SetActive(state == view.State);
			}
		}
		
		private void OnButtonClick()
		{
			var state = GetCurrentState();
			switch (state)
			{
				case StoryCompanyState.NONE:
				case StoryCompanyState.Unavailable:
				case StoryCompanyState.Locked:
					ShowProgressWindow();
					break;
				case StoryCompanyState.Available:
				case StoryCompanyState.AvailableToComplete:
					SceneManager.Instance.LoadScene(_tagretScene);
					break;
				case StoryCompanyState.Completed:
				default: return;
			}
		}

		private void ShowProgressWindow()
		{
			Debug.LogError($"Location unavailable!! State[{GetCurrentState()}]");
			// Dropping any earlier subscription stops repeated clicks from stacking handlers.
			// Subscribing before Publish means the opened message is caught even if the window
			// opens during the call.
			_disposable?.Dispose();
			_disposable = MessageUtility.Subscribe<WindowOpenedMessage>(OnMessage);
			new CallOpenWindowCommandMessage(_progressWindow).Publish();
		}
		
		private void OnMessage(WindowOpenedMessage message)
		{
			// Other windows opening are ignored, and the subscription stays alive until the
			// progress window appears.
			if (message.Window is not EpochProgressWindow progressWindow)
				return;

			_disposable?.Dispose();
			_disposable = null;
			
			progressWindow.Initialize(_roomData, _epochDepence, OpenEpochWindow);
		}
		
		private void OpenEpochWindow()
		{
			new CallOpenWindowCommandMessage(_epochSelectorWindow).Publish();
		}

		private StoryCompanyState GetCurrentState()
		{
			switch (_epochController.Status)
			{
				case Status.Disable:
				case Status.Inactive:
				case Status.Ready:
				case Status.Active:
				{
					// Each unfinished status maps to Unavailable when _spyEnemy is set and to
					// Locked otherwise; only Completed makes the room Available, and an unlisted
					// status throws.
					if (_spyEnemy)
						return StoryCompanyState.Unavailable;
					
					return StoryCompanyState.Locked;
				}
				case Status.Completed:
					return StoryCompanyState.Available;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
