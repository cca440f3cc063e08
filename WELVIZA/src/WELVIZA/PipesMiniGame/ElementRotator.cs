/*
 * Turns a UI pipe element in 90-degree steps with a smooth animation. Steps come from pointer
 * down, and from a random scramble of five to nine steps each time the component is enabled. Each
 * step computes its target from the last queued target and enqueues it. A single coroutine drains
 * the queue, animating one target after another.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using WELVIZA.Architecture;

namespace WELVIZA.PipesMiniGame
{
	using Random = UnityEngine.Random;

	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(Element))]
	public class ElementRotator : BaseMonoBehaviour, IPointerDownHandler
	{
		/// <summary>
		/// Steps run 0, -90, -180, -270, then wrap to 0 when -360 is reached, so _currentRotation.z
		/// is expected to stay a multiple of -90 in that range.
		/// </summary>
		public const float DEFAULT_ROTATION_ANGLE = -90f;
		public const float ROTATION_ANGLE_MAX = -360f;

		private const int MIN_INITIAL_ROTATIONS_COUNT = 5;
		/// <summary>
		/// Random.Range with ints excludes the max, so a scramble makes 5 to 9 steps.
		/// </summary>
		private const int MAX_INITIAL_ROTATIONS_COUNT = 10;

		private const float ROTATION_TIME = 0.5f;

		[Header("Component")]
		[SerializeField]
		private RectTransform _rectTransform;
		/// <summary>
		/// Logical target of the newest queued step, not the displayed angle, so taps during an
		/// animation stack from the final position.
		/// </summary>
		[SerializeField]
		private Vector3 _currentRotation;
		[SerializeField]
		private AudioClip _clickSound;
		[SerializeField]
		private AudioClip _initialRotationSound;

		[Header("Data")]
		[SerializeField]
		private float _rotationTime = ROTATION_TIME;

		private bool _inRotation;
		private readonly Queue<Vector3> _targetRotations = new();
		private readonly WaitForEndOfFrame _wait = new();
		private readonly Vector3 _maxRotationAngle = new(0f, 0f, ROTATION_ANGLE_MAX);

		private void OnEnable()
		{
			InitialRotation();
		}

		/// <summary>
		/// Switching the object off stops the running queue runner, so a later Rotate starts a new one.
		/// </summary>
		private void OnDisable()
		{
			if (!gameObject.activeInHierarchy)
			{
				_inRotation = false;
			}
		}

		private void InitialRotation()
		{
			int rotatesCount = Random.Range(MIN_INITIAL_ROTATIONS_COUNT, MAX_INITIAL_ROTATIONS_COUNT);
			PipeGamePlay.PlaySound(_initialRotationSound);

			for (int i = 0; i < rotatesCount; i++)
			{
				Rotate();
			}
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			PipeGamePlay.PlaySound(_clickSound);
			Rotate();
		}

		private void Rotate()
		{
			_currentRotation = GetNextRotation();
			_targetRotations.Enqueue(_currentRotation);
			StartCoroutine(RotationQueue());
		}

		private IEnumerator RotationQueue()
		{
			// Only one runner drains the queue; later StartCoroutine calls exit here, and the
			// running loop picks up their targets.
			if (_inRotation == true)
			{
				yield break;
			}

			_inRotation = true;

			while (_targetRotations.Count > 0)
			{
				yield return Rotation(_targetRotations.Dequeue());
			}

			_inRotation = false;
		}

		private IEnumerator Rotation(Vector3 value)
		{
			float elapsedTime = 0f;
			// Starts from the angle currently shown, so a step continues from wherever the
			// previous animation left the transform.
			Quaternion startRotation = Quaternion.Euler(_rectTransform.localEulerAngles);
			Quaternion targetRotation = Quaternion.Euler(value);

			while (elapsedTime <= _rotationTime)
			{
				_rectTransform.localEulerAngles = Quaternion.Lerp(startRotation, targetRotation, elapsedTime / _rotationTime).eulerAngles;
				elapsedTime += Time.deltaTime;
				yield return _wait;
			}
		}

		/// <summary>
		/// Example: z of -180 gives -270; -270 gives -360, which is replaced by 0.
		/// </summary>
		private Vector3 GetNextRotation()
		{
			var result = new Vector3(0f, 0f, _currentRotation.z + DEFAULT_ROTATION_ANGLE);

			if (result == _maxRotationAngle)
			{
				result = Vector3.zero;
			}

			return result;
		}
	}
}
