/*
 * Scrolls a text horizontally when it is wider than its rect. It copies the text object as its own
 * child, placed offset to the right. It then slides the original to minus offset over 4 seconds of
 * real time, snaps it back to zero and waits 15 seconds, in a loop. The copy moves with its parent
 * and ends where the original started, so the snap back is not visible.
 */
using System;
using System.Collections;
using UnityEngine;

public class TextScrollingAnimation : MonoBehaviour
{
    private const float MoveTime = 4;
    private const float WaitingTime = 15;

    private readonly YieldInstruction _wait = new WaitForEndOfFrame();

    private RectTransform _rect;

    private bool isMoving = true;

    private Coroutine _coroutine;

    public void StartAnimation(GameObject _objAnimation, float offset)
    {
        var text = _objAnimation.GetComponent<TMPro.TMP_Text>();
        _rect = _objAnimation.GetComponent<RectTransform>();
        
        // A text that fits gets no copy and no coroutine.
        if (text.preferredWidth <= _rect.rect.width)
            return;
        
        // The copy is parented to the original so that it moves with it.
        var copy = Instantiate(_objAnimation, _objAnimation.transform);
        copy.GetComponent<RectTransform>().anchoredPosition = Vector2.right * offset;
        Vector2 targetPosition = new Vector2(-offset, 0);
        _coroutine = StartCoroutine(AnimateObj(_objAnimation, targetPosition));
        
    }

    private IEnumerator Move(GameObject go, Vector2 startPosition, Vector2 finishPosition, float duration)
    {
        yield return Animate(duration,
            progress => { _rect.anchoredPosition = Vector2.Lerp(startPosition, finishPosition, progress); }
        );
    }

    private IEnumerator Animate(float duration, Action<float> callback)
    {
        // Real time is used, so the slide ignores Time.timeScale. The 15 s wait uses
        // WaitForSeconds, which does follow the time scale.
        float startStamp = Time.realtimeSinceStartup;
        float endStamp = startStamp + duration;
        while (Time.realtimeSinceStartup < endStamp)
        {
            // Progress goes from 0 toward 1: for a duration of 4, one second in gives 0.25. The
            // loop stops before reaching exactly 1, and the snap to zero follows.
            var progress = (Time.realtimeSinceStartup - startStamp) / (endStamp - startStamp);
            callback?.Invoke(progress);
            yield return _wait;
        }
    }

    private IEnumerator AnimateObj(GameObject go, Vector2 targetPosition)
    {
        while (isMoving)
        {
            // With an offset of 0 the target equals the start, so the slide is skipped and only
            // the wait repeats.
            if (targetPosition != _rect.anchoredPosition)
            {
                yield return Move(go, _rect.anchoredPosition, targetPosition, MoveTime);
            }

            _rect.anchoredPosition = Vector2.zero;
            yield return new WaitForSeconds(WaitingTime);
        }
    }

    private void OnDestroy()
    {
        if( _coroutine != null )
            StopCoroutine( _coroutine );
    }
}
