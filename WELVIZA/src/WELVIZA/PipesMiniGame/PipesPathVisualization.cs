/*
 * Plays the closing sequence of the pipes minigame when Play is called. Garbage elements fade out
 * one by one. A particle trail then moves along the points under _pointsParent in hierarchy order.
 * A poof effect follows, and after the longer of its sound and particle duration,
 * OnFinalVisualizationEnd is raised. Missing sound clips are filled from PipeGamePlay during
 * editor validation.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using WELVIZA.Architecture;
using SolroLix.Extensions;

namespace WELVIZA.PipesMiniGame
{
	public class PipesPathVisualization : BaseMonoBehaviour
	{
		[FormerlySerializedAs("_trail")][SerializeField]
		private RectTransform _trailTransform;
		[SerializeField]
		private Transform _pointsParent;
		[SerializeField]
		private ParticleSystem _trail;
		[SerializeField]
		private ParticleSystem _poof;
		[SerializeField]
		private AudioClip _poofSound;
		[SerializeField]
		private AudioClip _trailSound;
		[SerializeField]
		private AudioClip _hideGarbageElement;
		[SerializeField]
		private List<ElementUI> _garbage = new();
		[SerializeField]
		private List<RectTransform> _points = new();
		[SerializeField]
		private float _speed = 5f;

		public UnityAction OnFinalVisualizationEnd;

		protected override void OnEditorValidate()
		{
			base.OnEditorValidate();

			_points = _pointsParent?.GetComponentsInChildren<RectTransform>().ToList();

			if (_points.Count > 0)
			{
				// GetComponentsInChildren lists the parent's own RectTransform first, so it is
				// dropped and only the child points remain, in hierarchy order.
				_points.RemoveAt(0);
			}

			if (_points.Count > 0)
			{
				// Parks the trail on the first point, where the path starts.
				_trailTransform.anchoredPosition = _points[0].anchoredPosition;
			}

			if (_poofSound.IsNullOrDefault())
			{
				_poofSound = FindObjectOfType<PipeGamePlay>()?.FinalPoof;
			}

			if (_trailSound.IsNullOrDefault())
			{
				_trailSound = FindObjectOfType<PipeGamePlay>()?.FinalPathVisualization;
			}

			if (_hideGarbageElement.IsNullOrDefault())
			{
				_hideGarbageElement = FindObjectOfType<PipeGamePlay>()?.FinalHideGarbageElement;
			}
		}

		private void OnEnable()
		{
			// Replaces the inspector list with the UI of every active Element of type
			// RotatableGarbage in the scene.
			_garbage = FindObjectsOfType<Element>()
							.Where(i => i.ElementType == ElementType.RotatableGarbage)
							.Select(i => i.ElementUI)
							.ToList();
		}

		public void Play() => StartCoroutine(HideGarbageRotators());

		private IEnumerator HideGarbageRotators()
		{
			// Scaled-time delay per element: four garbage elements take 0.8 seconds before the
			// trail starts.
			float time = 0.2f;

			foreach (var item in _garbage)
			{
				PipeGamePlay.PlaySound(_hideGarbageElement);
				item.SetImageAlpha(0f);

				yield return new WaitForSeconds(time);
			}

			yield return PathRepeat();
		}

		private IEnumerator PathRepeat()
		{
			PipeGamePlay.PlaySound(_trailSound);
			_trail.Play(true);

			// N points give N-1 segments; with fewer than two points the trail does not move and
			// the poof follows at once.
			for (int i = 0; i < _points.Count - 1; i++)
			{
				Vector2 point = _points[i].anchoredPosition;
				Vector2 point2 = _points[i + 1].anchoredPosition;
				float distance = Vector2.Distance(point, point2);

				float currentTime = 0f;
				// Segment time is distance over speed: points 50 units apart at speed 5 take 10
				// seconds.
				float time = distance / _speed;

				// The loop runs until the time is up; Lerp clamps at 1, so the last step puts the trail on
				// point2, give or take rounding.
				while (currentTime < time)
				{
					currentTime += Time.deltaTime;
					_trailTransform.anchoredPosition = Vector2.Lerp(point, point2, currentTime / time);
					print($"{_trailTransform.anchoredPosition},{point2}");
					yield return null;
				}
			}

			yield return new WaitForSeconds(PlayPoofEffect());

			OnFinalVisualizationEnd?.Invoke();
		}

		private float PlayPoofEffect()
		{
			PipeGamePlay.PlaySound(_poofSound);
			_poof?.Play(true);
			float effectTime = 0f;

			if (!_poofSound.IsNullOrDefault() && !_poof.IsNullOrDefault())
			{
				// Waits for the longer effect: a 1.5 s sound with a 1 s particle duration gives
				// 1.5; with neither present, 0.
				effectTime = _poofSound.length > _poof.main.duration ? _poofSound.length : _poof.main.duration;
			}
			else if (!_poofSound.IsNullOrDefault())
			{
				effectTime = _poofSound.length;
			}
			else if (!_poof.IsNullOrDefault())
			{
				effectTime = _poof.main.duration;
			}

			return effectTime;
		}
	}
}
