/*
 * Adds a shrink-out to the image pivot: after the base activation, the object scales down to zero
 * over _timeToHide seconds and is then deactivated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DynamicPivotForFragmentImageDestroy : DynamicPivotForFragmentImage
{
    [SerializeField]private float _timeToHide = 0.5f;

    public override void Activate()
    {
        base.Activate();
        StartCoroutine(ScaleChange());
    }

    IEnumerator ScaleChange()
    {
        float elapsedTime = 0;
        WaitForSeconds wait = new WaitForSeconds(0.02f);
        Vector3 startScale = transform.localScale;

        while (elapsedTime < _timeToHide)
        {
            // With the default 0.5 s this is about 25 steps of 0.02 s. Vector3.Lerp clamps its
            // factor at 1, so the last step reaches zero scale.
            elapsedTime += 0.02f;
                
            transform.localScale = Vector3.Lerp(startScale, Vector3.zero,(elapsedTime / _timeToHide));

            yield return wait;
        }
        gameObject.SetActive(false);
    }
}
