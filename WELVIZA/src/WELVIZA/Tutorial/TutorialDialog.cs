/*
 * Instantiates a dialog prefab and waits for an EndDialogMessage. The first such message disposes
 * the subscription, switches the dialog scene's blackout back on and destroys both the dialog and
 * this component. Complete asks the dialog's stop command, if present on its root, to end it
 * early.
 */
using System;
using Fungus;
using UnityEngine;
using WELVIZA.Dialogs;
using WELVIZA.Messages;
using SolroLix.Helpers;

namespace WELVIZA.Tutorial
{
	public class TutorialDialog : MonoBehaviour
	{
		private GameObject _dialogGameObject;
		private IDisposable _disposable;

		public TutorialDialog Initialize(GameObject dialogPrefab)
		{
			_dialogGameObject = Instantiate(dialogPrefab);

			_disposable = MessageUtility.Subscribe<EndDialogMessage>(OnMessage);

			return this;
		}

		public void SetClickMode(ClickMode clickMode)
		{
			_dialogGameObject.GetComponentInChildren<DialogInput>()?.SetClickMode(clickMode);
		}

		public GameObject DialogGameObject => _dialogGameObject;

		public void Complete()
		{
			_dialogGameObject.GetComponent<StopDialogFungusCommand>()?.OnEnter();
		}

		private void OnMessage(EndDialogMessage message)
		{
			_disposable?.Dispose();
			_disposable = null;
			SingletonMonoBehaviour<DialogScene>.Instance.SetActiveBlackout(true);
			Destroy(_dialogGameObject);
			Destroy(this);
		}
	}
}
