/*
 * Runs the pipes minigame on top of MiniGameManagerExtended. Init turns the rotators off, collects
 * every Pipe under this object, hooks Check to their connection changes and starts a one-minute
 * timer for the continue button; the game-started event turns the rotators back on. When a pipe
 * flips and all pipes report connected, the rotators are turned off and the path visualization
 * plays, and its end event raises game completion. It also hands out sprites by shape and plays
 * effect clips for the other pipe components.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using WELVIZA.Sounds;
using SolroLix.Extensions;

namespace WELVIZA.PipesMiniGame
{
	public class PipeGamePlay : MiniGameManagerExtended
	{
		[SerializeField]
		private List<Pipe> _rightElements;
		[SerializeField]
		private SerializedDictionary<Shapes, Sprite> _sprites;
		[SerializeField]
		private List<Sprite> _garbageSprites;
		[SerializeField]
		private PipesPathVisualization _finalVisualization;

		[field: Header("Sounds")]
		[field: SerializeField]
		public AudioClip ElementClick { get; private set; }
		[field: SerializeField]
		public AudioClip InitialPipesRotation { get; private set; }
		[field: SerializeField]
		public AudioClip FinalPathVisualization { get; private set; }
		[field: SerializeField]
		public AudioClip FinalPoof { get; private set; }
		[field: SerializeField]
		public AudioClip FinalHideGarbageElement { get; private set; }

		[Header("System")]
		[SerializeField]
		private List<ElementRotator> _rotators;

		[System.NonSerialized]
		private bool _allElementsConnected;

		/// <summary>
		/// Each read builds a new copy of _sprites, so callers cannot change the serialized map.
		/// </summary>
		public Dictionary<Shapes, Sprite> SpriteCollection => new(_sprites);

		protected override void OnEnable()
		{
			base.OnEnable();
			Subscribe();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			Unsubscribe();
		}

		private void Subscribe()
		{
			OnGameStarted += EnableItems;
			OnGameCompleted += DisableItems;

			if (!_finalVisualization.IsNullOrDefault())
			{
				_finalVisualization.OnFinalVisualizationEnd += Complete;
			}

			SubscribeOnRightElements();
		}

		private void Unsubscribe()
		{
			OnGameStarted -= EnableItems;
			OnGameCompleted -= DisableItems;

			if (!_finalVisualization.IsNullOrDefault())
			{
				_finalVisualization.OnFinalVisualizationEnd -= Complete;
			}

			UnSubscribeOnRightElements();
		}

		protected override void Init(MiniGamePrototype miniGamePrototype)
		{
			DisableItems();

			// Unhooking first avoids a second Check handler on pipes that OnEnable already hooked.
			UnSubscribeOnRightElements();
			FindRightElements();
			SubscribeOnRightElements();

			// The realtime wait ignores Time.timeScale, so the button appears after 60 real
			// seconds even with the time scale at zero.
			StartCoroutine(ActiveContinueButton());

			base.Init(miniGamePrototype);
		}

		public Sprite GetPipeSprite(Shapes shape)
		{
			// Falls back to a random sprite from the map when the shape has no entry.
			bool success = SpriteCollection.ContainsKey(shape) == true;
			return success ? SpriteCollection[shape] : GetRandomElementSprite();
		}

		public Sprite GetRandomElementSprite()
		{
			var sprite = SpriteCollection.GetRandom();

			return sprite.Value;
		}

		public Sprite GetRandomGarbageSprite()
		{
			return _garbageSprites.GetRandom();
		}

		private void Check()
		{
			// Runs on every connection flip; the result holds only when every pipe is connected.
			_allElementsConnected = _rightElements.All(i => i.IsConnected == true);

			if (_allElementsConnected == false)
			{
				return;
			}

			// The rotators are disabled before the visualization, so pipes cannot be turned while
			// it plays.
			DisableItems();
			_finalVisualization.Play();
		}

		private void Complete()
		{
			OnGameCompleted?.Invoke();
		}

		private void FindRightElements()
		{
			var pipeElements = new List<Pipe>();

			pipeElements.AddRange(transform.GetComponentsInChildren<Pipe>());
			_rightElements = pipeElements;
		}

		private void SubscribeOnRightElements()
		{
			foreach (var item in _rightElements)
			{
				item.OnConnectionChanged += Check;
			}
		}

		private void UnSubscribeOnRightElements()
		{
			foreach (var item in _rightElements)
			{
				item.OnConnectionChanged -= Check;
			}
		}

		private void EnableItems()
		{
			foreach (var item in _rotators.Where(rotator => !rotator.IsNullOrDefault()))
			{
				item.enabled = true;
			}
		}

		private void DisableItems()
		{
			foreach (var item in _rotators.Where(rotator => !rotator.IsNullOrDefault()))
			{
				item.enabled = false;
			}
		}

		private IEnumerator ActiveContinueButton()
		{
			yield return new WaitForSecondsRealtime(60f);

			OpenContinueButton();
		}

		protected override void OnEditorValidate()
		{
			base.OnEditorValidate();

			// Refreshes the rotator list from the children on each validation.
			var rotators = GetComponentsInChildren<ElementRotator>();
			_rotators = rotators.ToList();

			if (_finalVisualization.IsNullOrDefault())
			{
				_finalVisualization = FindObjectOfType<PipesPathVisualization>();
			}
		}

		public static void PlaySound(AudioClip clip)
		{
			// Null clips are skipped; with no ISoundManager instance, nothing plays.
			if (!clip.IsNullOrDefault())
			{
				ISoundManager.Instance?.PlayOneShot(clip, SoundType.Effects);
			}
		}
	}
}
