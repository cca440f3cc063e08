/*
 * Keeps an element's Image in step with its Element. When values are validated in the editor, it
 * fills in missing references, lays out the RectTransform by element type and picks the sprite.
 * Rotatable pipes get their sprite from PipeGamePlay by pipe shape, and other types keep the
 * inspector sprite. Alpha can be set at runtime and is restored to full on enable.
 */
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Architecture;
using SolroLix.Extensions;

namespace WELVIZA.PipesMiniGame
{
	[RequireComponent(typeof(Image))]
	[ExecuteInEditMode]
	public class ElementUI : BaseMonoBehaviour
	{
		[Header("Components")]
		[SerializeField]
		private RectTransform _rt;
		[SerializeField]
		private Image _image;
		[SerializeField]
		private PipeGamePlay _pipeGamePlay;
		[SerializeField]
		private Element _element;

		[SerializeField]
		private ElementType _elementType;

		[Header("Data")]
		[SerializeField]
		private Sprite _sprite;

		private void OnEnable()
		{
			// Undoes the fade to zero that the final path visualization applies to garbage
			// elements.
			SetImageAlpha(1f);
		}

		private void RectTransformSettings()
		{
			// Garbage keeps the sprite's native size with the pivot at the bottom edge; every
			// other type takes the StretchAll preset with zero offset.
			if (_elementType == ElementType.Garbage)
			{
				_rt.pivot = new Vector2(_rt.pivot.x, 0f);
				_image.SetNativeSize();
				return;
			}

			_rt.SetAnchor(AnchorPresets.StretchAll);
			_rt.SetOffset(0);
		}

		private void ImageSettings()
		{
			UpdateImage();
			_image.sprite = _sprite ? _sprite : _image.sprite;
		}

		public void UpdateImage()
		{
			var type = _element.ElementType;

			if (type == ElementType.RotatablePipe)
			{
				_sprite = _pipeGamePlay?.GetPipeSprite(_element.Pipe.Shape);
			}

			_elementType = type;
			// A missing sprite, such as when no PipeGamePlay was found, leaves the Image's current
			// sprite in place.
			_image.sprite = _sprite ? _sprite : _image.sprite;
		}

		public void SetImageAlpha(float value01)
		{
			value01 = Mathf.Clamp01(value01);

			// Skips the color write when alpha already matches.
			if (_image.color.a == value01)
			{
				return;
			}

			_image.color = new Color(_image.color.r, _image.color.g, _image.color.b, value01);
		}

		protected override void OnEditorValidate()
		{
			base.OnEditorValidate();

			// Looks in parents first, then falls back to a search of the scene.
			if (_pipeGamePlay.IsNullOrDefault())
			{
				_pipeGamePlay = GetComponentInParent<PipeGamePlay>();

				if (_pipeGamePlay.IsNullOrDefault())
				{
					_pipeGamePlay = FindObjectOfType<PipeGamePlay>();
				}
			}
			if (_element.IsNullOrDefault())
			{
				_element = GetComponentInParent<Element>();
			}
			if (_image.IsNullOrDefault())
			{
				_image = GetComponent<Image>();
			}
			if (_rt.IsNullOrDefault())
			{
				_rt = GetComponent<RectTransform>();
			}

			// The type must be read before RectTransformSettings, which branches on it.
			_elementType = _element.ElementType;
			RectTransformSettings();
			ImageSettings();
		}
	}
}
