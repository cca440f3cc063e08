/*
 * Each time its camera renders, puts the camera's active texture into a UI RawImage.
 */
using SolroLix.Extensions;
using UnityEngine;

public class TextureFromCamera : MonoBehaviour
{
	[SerializeField] private Camera _camera = null;
	[SerializeField] private UnityEngine.UI.RawImage _image = null;
	
	void Start()
	{
		if (_camera.IsNullOrDefault() || _image.IsNullOrDefault())
		{
			// Disabling the component skips later OnPostRender calls, so the unset references are
			// never used.
			this.enabled = false;
		}
	}

	/// <summary>
	/// Unity calls OnPostRender only on scripts attached to a camera.
	/// </summary>
	private void OnPostRender()
	{
		_image.texture = _camera.activeTexture;
	}
}
