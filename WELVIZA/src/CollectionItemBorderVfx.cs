/*
 * Destroys its own object once the parent Canvas found on wake-up becomes disabled.
 */
using UnityEngine;

public class CollectionItemBorderVfx : MonoBehaviour
{
	private Canvas parentCanvas;

	private void Awake()
	{
		parentCanvas = GetComponentInParent<Canvas>();
	}

	private void Update()
	{
		if (!parentCanvas.enabled)
		{
			Object.Destroy(base.gameObject);
		}
	}
}
