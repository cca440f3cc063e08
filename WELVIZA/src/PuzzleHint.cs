/*
 * Moves a hint marker from one object to another. Initialize stores two parents and places the
 * hint on the first, and it must run before any drag message, because the second stage reads
 * _secondParent. When a drag starts, the dragged fragment is compared with the second parent's
 * pivot. If they match, the hint moves to the second parent; otherwise it destroys itself. A
 * DestroyHintMessage also destroys it.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Messages;

public class PuzzleHint : MonoBehaviour
{
    private IDisposable[] _disposables;

    private GameObject _firstParent;
    private GameObject _secondParent;

    private void OnEnable()
    {
        _disposables = new[]
        {
            MessageUtility.Subscribe<DragnDropIsStartedMessage>(OnMessage),
            MessageUtility.Subscribe<DestroyHintMessage>(OnMessage),
        };
    }

    private void OnDisable()
    {
        _disposables?.Dispose();
        _disposables = null;
    }

    private void OnMessage(DragnDropIsStartedMessage message)
    {
        RunSecondStage(message.Fragment);
    }

    private void OnMessage(DestroyHintMessage message)
    {
        DestroyHint();
    }

    private void RunFirstStage()
    {
        SetParentAndPosition(_firstParent);
    }

    private void RunSecondStage(GameObject puzzle)
    {
        // Text-block pivots match on the text of the fragment's first TMP_Text child. All other
        // pivots match on the pivot's right sprite against the first Image the fragment holds,
        // including one on the fragment's own root.
        if (_secondParent.GetComponent<IPivot>() is DynamicPivotForImageWTextBlock)
        {
            if ((_secondParent.GetComponent<IPivot>() as DynamicPivotForImageWTextBlock).RightText() != puzzle.GetComponentInChildren<TMP_Text>().text)
            {
                DestroyHint();
                return;
            }
        }
        else if (_secondParent.GetComponent<IPivot>().GetRightSprite() != puzzle.GetComponentInChildren<Image>().sprite)
        {
            DestroyHint();
            return;
        }
        SetParentAndPosition(_secondParent);
    }

    private void SetParentAndPosition(GameObject parent)
    {
        var canvas = parent.GetComponentInParent<Canvas>();

        // Parenting and then zeroing the local position puts the hint on the parent's pivot.
        transform.SetParent(parent.transform);
        transform.localPosition = Vector3.zero;
        // SetParent keeps the world position by default, so the hint stays where it was placed but
        // is no longer under that parent.
        transform.SetParent(canvas.transform);
    }

    private void DestroyHint()
    {
        Destroy(gameObject);
    }

    public void Initialize(GameObject firstParent, GameObject secondParent)
    {
        _firstParent = firstParent;
        _secondParent = secondParent;
        RunFirstStage();
    }
}
