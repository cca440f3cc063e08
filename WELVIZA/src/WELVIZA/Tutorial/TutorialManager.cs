/*
 * Runs a list of tutorial steps and stores progress per tutorial id in one shared save record.
 * ShowTutorial closes any running step and skips steps already saved as done; otherwise it shows
 * the next step through a new TutorialController. CompleteTutorial finishes a step, either by a
 * direct call or by a mouse click when a callback was given. It saves the step index and invokes
 * the callback. Initialize must come first, since it creates the save controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.Architecture;
using WELVIZA.Preservation;
using TutorialData = WELVIZA.Tutorial.TutorialData;
using SolroLix.Preservation;
using SolroLix.Extensions;

namespace WELVIZA.Tutorial
{
	public class TutorialManager : BaseMonoBehaviour
	{
		#region Private Fields

		private Action _onCompletedTutorial;

		[SerializeField] private List<TutorialStep> _tutorialSteps;

		private SaveDataController<TutorialSaveData> _saveDataController;

		private int _id = 0;
		/// <summary>
		/// Index of the last completed step as read from the save; -1 means none.
		/// </summary>
		private int _countComplete = -1;
		/// <summary>
		/// Index of the next step ShowTutorial will handle in this session.
		/// </summary>
		private int _count = 0;
		private TutorialController _controller;

		#endregion


		#region Overrided Methods

		protected override void OnEditorValidate()
		{
			base.OnEditorValidate();

			if (_tutorialSteps.Count == 0)
			{
				Debug.LogError($"Tutorial Steps must be filled");
			}

			foreach (var tutorialStep in _tutorialSteps)
			{
				if (tutorialStep.DialogPrefab == null
					&& tutorialStep.TutorialObjectNames.Count == 0)
				{
					Debug.LogError($"Field DialogPrefab or TutorialObjectNames must be filled in");
				}
			}
		}
		#endregion


		#region Interface implementations

		public TutorialManager Initialize(int id)
		{
			_id = id;
			_saveDataController = new SaveDataController<TutorialSaveData>(UniqId, CreateDefaultData);

			_countComplete = _saveDataController.GetData().TutorialDatas
				.FirstOrDefault(td => td.Id == _id)?.CountComplete ?? -1;

			return this;
		}

		public void ShowTutorial(Action onCompletedTutorial = null)
		{
			// A step still on screen is completed first, which saves it and runs its callback.
			CompleteTutorial();

			if (_count == _tutorialSteps.Count)
			{
				return;
			}

			// Example: with 1 saved, the calls for steps 0 and 1 only advance and invoke the
			// callback at once; step 2 is shown.
			if (_count <= _countComplete)
			{
				_count++;
				onCompletedTutorial?.Invoke();
				return;
			}

			// A null callback also keeps Update from completing this step on a click.
			_onCompletedTutorial = onCompletedTutorial;

			var tutorialStep = _tutorialSteps[_count];
			// The query is lazy. TutorialController.Initialize enumerates it several times,
			// rerunning GameObject.Find each time, and names that find nothing are dropped.
			var tutorialObjects = tutorialStep.TutorialObjectNames
				.Select((string name) =>
				{
					return GameObject.Find(name)?.transform;
				})
				.Where((Transform t) => !t.IsNullOrDefault());

			_controller = gameObject.AddComponent<TutorialController>();
			_controller.Initialize(tutorialObjects, tutorialStep.DialogPrefab);
		}

		public void ShowTutorialStep(int stepNumber)
		{
			// Closes a shown step without saving it or advancing _count.
			_controller?.Complete();
			_controller = null;
			// A click does not complete this step: the callback of an earlier step is dropped.
			_onCompletedTutorial = null;

			if (IsCompletedTutorialStep(stepNumber))
			{
				return;
			}

			if (stepNumber < 0 || stepNumber >= _tutorialSteps.Count)
			{
				return;
			}

			var tutorialStep = _tutorialSteps[stepNumber];
			var tutorialObjects = tutorialStep.TutorialObjectNames
				.Select((string name) => GameObject.Find(name)?.transform)
				.Where((Transform t) => !t.IsNullOrDefault());

			// CompleteTutorial called later saves and advances _count, not stepNumber.
			_controller = gameObject.AddComponent<TutorialController>();
			_controller.Initialize(tutorialObjects, tutorialStep.DialogPrefab);
		}

		public void CompleteTutorial()
		{
			if (_controller == null)
			{
				return;
			}

			_controller.Complete();
			_controller = null;

			// Saved before the increment, so the stored value is the index of the step just
			// finished; finishing step 0 stores 0 and _count becomes 1.
			SaveCompletedTutorial();

			_count++;
			_onCompletedTutorial?.Invoke();
		}

		public void SkipTutorial()
		{
			// Stores the last index, the value IsCompletedTutorial checks for; a step on screen
			// stays open.
			_count = _tutorialSteps.Count - 1;
			SaveCompletedTutorial();
		}

		public bool IsCompletedTutorial()
		{
			var countComplete = _saveDataController.GetData().TutorialDatas
				.FirstOrDefault(td => td.Id == _id)?.CountComplete ?? -1;

			// Reads the save afresh; with three steps it is true only when 2 is stored.
			return _tutorialSteps.Count - 1 == countComplete;
		}

		public bool IsCompletedTutorialStep(int stepIndex)
		{
			var countComplete = _saveDataController.GetData().TutorialDatas
                .FirstOrDefault(td => td.Id == _id)?.CountComplete ?? -1;

			return stepIndex <= countComplete;
		}

		private void SaveCompletedTutorial()
		{
			var tutorialDatas = _saveDataController.GetData().TutorialDatas;
			// Updates this id's entry or adds one, then writes the whole record.
			var tutorialData = tutorialDatas.FirstOrDefault(td => td.Id == _id);
			if (tutorialData == null)
			{
				tutorialData = new TutorialData() { Id = _id, CountComplete = _count };
				tutorialDatas.Add(tutorialData);
			}
			else
			{
				tutorialData.CountComplete = _count;
			}

			_saveDataController.SaveData();
		}
		private TutorialSaveData CreateDefaultData()
		{
			return new TutorialSaveData() { UniqId = UniqId };
		}

		/// <summary>
		/// Hash of a constant name, so every TutorialManager reads and writes the same save record,
		/// separated only by _id.
		/// </summary>
		private int UniqId => Animator.StringToHash(nameof(TutorialManager));

		#endregion
		private void Update()
		{
			// Reacts only to a press of the primary button, and only while a step with a callback
			// is shown.
			if (_onCompletedTutorial != null && Input.GetMouseButtonDown(0))
			{
				CompleteTutorial();
			}
		}
	}
}
