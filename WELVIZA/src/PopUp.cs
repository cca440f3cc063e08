/*
 * Clicking this UI element shows the pop-up image for three seconds, but only when that image has
 * a sprite.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PopUp : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private Image popUpObject;

    private readonly YieldInstruction _waitShowingPopup = new WaitForSeconds(3);

    private Coroutine _popRoutine;

    private bool _hasPopUp => popUpObject.sprite != null;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!_hasPopUp) return;
        // A click while the pop-up is showing is ignored, so it does not restart the three
        // seconds.
        if (_popRoutine != null) return;

        _popRoutine = StartCoroutine(ShowPopup());
    }

    public void SetSprite(Sprite sprite)
    {
        popUpObject.sprite = sprite;
    }

    IEnumerator ShowPopup()
    {
        popUpObject.enabled = true;
        yield return _waitShowingPopup;
        popUpObject.enabled = false;
        _popRoutine = null;
    }
}
