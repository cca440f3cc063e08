/*
 * Highlights scene objects for a tutorial step by moving them under a translucent full-screen
 * layer, optionally with a dialog above. While an object is away, a renamed clone holds its place
 * in the original parent. Initialize builds the layer, then the dialog, then moves the objects.
 * Complete returns each object to its clone's slot and destroys the clones, ends the dialog,
 * destroys the layer and removes this component. The three lists are parallel: entry i of each
 * belongs to the same object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Camera;
using WELVIZA.Dialogs;
using WELVIZA.Messages;
using SolroLix.Extensions;
using SolroLix.Helpers;

namespace WELVIZA.Tutorial
{
	public class TutorialController : MonoBehaviour
	{
		private readonly Color BLACKLAYER_COLOR = new Color(0, 0, 0, 0.27484f);

		private const string BLACKLAYER_NAME = "TutorialBlackLayer";
		private const int SIBLING_INDEX = 100;
		private const int SORTING_ORDER = 610;

		private List<Transform> _transforms = new List<Transform>();
		private List<Transform> _parentTransforms = new List<Transform>();
		private List<GameObject> _clonedGameObjects = new List<GameObject>();
		public List<GameObject > GetClonedGameObjects => _clonedGameObjects;


		private TutorialDialog _tutorialDialog;
		private GameObject _blackLayer; // overlap

		public void Initialize(
			IEnumerable<Transform> tutorialObjectTransforms,
			GameObject dialogPrefab)
		{
			if (!tutorialObjectTransforms.IsNullOrDefault() && tutorialObjectTransforms.Any())
			{
				// The layer goes under the root of the first object only, and every object is then
				// moved under that one layer.
				_blackLayer = CreateBlackLayer(tutorialObjectTransforms.First().root);
			}

			// Must run after the layer is created: CreateTutorialDialog only switches off the
			// dialog scene's blackout when a layer exists.
			if (!dialogPrefab.IsNullOrDefault())
			{
				CreateTutorialDialog(dialogPrefab);
			}

			foreach (var tutorialObject in tutorialObjectTransforms)
			{
				CreateTutorialObject(tutorialObject, _blackLayer.transform);
			}
		}

		private void CreateTutorialObject(Transform tutorialObjectTransform, Transform parentTransform)
		{
			_transforms.Add(tutorialObjectTransform);
			_parentTransforms.Add(tutorialObjectTransform.parent);
			// The clone keeps world position and the original's sibling index, so the parent's
			// other children keep their order while the original is away.
			var clone = Instantiate(tutorialObjectTransform.gameObject, tutorialObjectTransform.parent, true);
			clone.name = "Tutorial_" + clone.name;
			clone.transform.SetSiblingIndex(tutorialObjectTransform.GetSiblingIndex());
			_clonedGameObjects.Add(clone);

			// worldPositionStays keeps the object where it was on screen while it is drawn as a
			// child of the layer.
			tutorialObjectTransform.SetParent(parentTransform, true);
		}

		public void Complete()
		{
			for (var i = 0; i < _parentTransforms.Count; i++)
			{
				try
				{
					_transforms[i].SetParent(_parentTransforms[i], true);
					// The clone's index is read before the clone is destroyed, putting the
					// original back into the slot it held.
					_transforms[i].SetSiblingIndex(_clonedGameObjects[i].transform.GetSiblingIndex());
					_clonedGameObjects[i].SetActive(false);
				}
				finally
				{
					// Runs even if restoring throws, so no clone is left behind.
					Destroy(_clonedGameObjects[i]);
				}
			}

			if (!_tutorialDialog.IsNullOrDefault())
			{
				_tutorialDialog.Complete();
			}

			if (!_blackLayer.IsNullOrDefault())
			{
				Destroy(_blackLayer);
			}

			// end my life
			Destroy(this);
		}

		private GameObject CreateBlackLayer(Transform parentTransform)
		{
			// устанавливаем на самый верхний уровень. Иннициализируем атрибуты.
			var result = new GameObject(BLACKLAYER_NAME);

			var tForm = result.transform;
			tForm.SetParent(parentTransform);
			tForm.SetSiblingIndex(SIBLING_INDEX);

			tForm.localScale = Vector3.one;

			var rect = result.AddComponentOnce<RectTransform>();
			rect.anchorMin = Vector2.zero;
			rect.anchorMax = Vector2.one;
			rect.anchoredPosition = Vector2.zero;

			var img = result.AddComponentOnce<Image>();
			// Black with alpha about 0.27, a translucent shade over everything drawn before it.
			img.color = BLACKLAYER_COLOR;

			// если у изображения тени нет холста, то он добавляется. Для успешного переопределения сортировки.
			if (img.canvas.IsNullOrDefault() && !CameraController.Ref.IsNullOrDefault())
			{
				var canvas = img.gameObject.AddComponent<Canvas>();
				// The canvas renders through the camera controller's main camera; without a
				// controller no canvas is added.
				canvas.renderMode = RenderMode.ScreenSpaceCamera;
				canvas.worldCamera = CameraController.Ref.mainCamera;
			}

			return result;
		}

		private void CreateTutorialDialog(GameObject dialogPrefab)
		{
			if (!_blackLayer.IsNullOrDefault())
			{
				// TutorialDialog switches the blackout back on when its dialog ends.
				SingletonMonoBehaviour<DialogScene>.Instance.SetActiveBlackout(false);
			}

			_tutorialDialog = gameObject.AddComponent<TutorialDialog>().Initialize(dialogPrefab);
			// override sorting of actors
			_tutorialDialog.DialogGameObject.GetComponentInChildren<Canvas>().sortingOrder = SORTING_ORDER;

			// remove dialod`s panel raycast
			_tutorialDialog.DialogGameObject.GetComponentInChildren<GraphicRaycaster>().enabled = false;

			// Clicks do not advance the dialog; TutorialManager's Update completes the step on a
			// click instead.
			_tutorialDialog.SetClickMode(Fungus.ClickMode.Disabled);
		}
	}
}
