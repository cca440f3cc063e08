/*
 * A hint placed over a given transform and destroyed when any of the given buttons is clicked.
 * Placement sets the local position to zero under the target, then reparents to the canvas. The
 * hint keeps that world position but draws under the canvas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Messages;

public class MakeWordHint : MonoBehaviour
{
    private List<Button> blankButtons;
    
    public void Initialize(Transform hintParent, List<Button> buttons)
    {
        SetParentAndPosition(hintParent);
        blankButtons = buttons;
        foreach (var button in blankButtons)
        {
            button.onClick.AddListener(DestroyHint);
        }
    }

    /// <summary>
    /// Unhooks itself from every button first, so later clicks don't reach the destroyed hint.
    /// </summary>
    private void DestroyHint()
    {
        foreach (var button in blankButtons)
        {
            button.onClick.RemoveListener(DestroyHint);
        }
        default(DestroyHintMessage).Publish();
        Destroy(gameObject);
    }

    private void SetParentAndPosition(Transform parent)
    {
        var canvas = parent.GetComponentInParent<Canvas>();
        transform.SetParent(parent);
        transform.localPosition = Vector3.zero;
        transform.SetParent(canvas.transform);
        transform.localScale = Vector3.one;
    }
}
