/*
 * Shows the share of fragments delivered so far, as an image fill and a percentage. The total is
 * the child count of _rightFragmentsPanel, read on each enable. Each PuzzleItemDeliveredMessage
 * adds one delivery and restarts a coroutine that animates both displays from the value shown to
 * the new ratio.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using WELVIZA.Architecture;
using WELVIZA.Messages;

public class PuzzleProgress : BaseMonoBehaviour
{
    /// <summary>
    /// This is the child name used in the editor to find the fill image when none is assigned.
    /// </summary>
    private const string FILL_IMAGE_PATH = "Fill";
    
    [SerializeField] private Image _fillImage;
    [SerializeField] private TMP_Text _text;
    private float _fillTime = 1;
    [SerializeField] private Transform _rightFragmentsPanel;

    private float _rightFragments;
    private float _rightFragmentsDelivered;
    private float _currentProgress;

    /// <summary>
    /// The division is in floats: 3 of 4 gives 0.75, and an empty panel gives an infinite ratio
    /// rather than an exception.
    /// </summary>
    private float TargetProgress => _rightFragmentsDelivered / _rightFragments;

    private System.IDisposable _disposable;
    private Coroutine _updateValue;

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();

        if (_fillImage == null)
        {
            _fillImage = transform.Find(FILL_IMAGE_PATH).GetComponent<Image>();
        }
        if (_text == null)
        {
            _text = GetComponentInChildren<TMP_Text>();
        }
    }

    private void OnEnable()
    {
        _fillImage.fillAmount = 0;
        _text.text = ProgressText();
        
        _disposable = MessageUtility.Subscribe<PuzzleItemDeliveredMessage>(OnMessage);

        // The total is read at enable, so children added to the panel later are not counted. The
        // delivered count is not reset here.
        _rightFragments = _rightFragmentsPanel.childCount;
    }

    private void OnDisable()
    {
        _disposable?.Dispose();
        _disposable = null;
    }

    private void OnMessage(PuzzleItemDeliveredMessage message)
    {
        SetValue(message.Target);
    }

    private void SetValue(GameObject target)
    {
        _rightFragmentsDelivered += 1;
        
        // The running animation is stopped, so the new one lerps on from where it was.
        if (_updateValue != null) StopCoroutine(_updateValue);
        _updateValue = StartCoroutine(UpdateValue());
    }

    private string ProgressText()
    {
        // The value is truncated, not rounded: 0.756 shows as 75%.
        return ((int)(_currentProgress * 100)).ToString() + "%";
    }

    IEnumerator UpdateValue()
    {
        float elapsedTime = 0;
        WaitForSeconds wait = new WaitForSeconds(0.02f);
        
        // The start value is copied so the lerp has a fixed start while _currentProgress changes
        // each step.
        float currentProgress = _currentProgress;

        // Lerps from the value at start to the target over _fillTime in 0.02 s steps; with 1 s
        // that is 50 steps.
        while (elapsedTime < _fillTime)
        {
            elapsedTime += 0.02f;

            // Mathf.Lerp clamps its factor at 1, so the last step lands exactly on the target.
            _currentProgress = Mathf.Lerp(currentProgress, TargetProgress, (elapsedTime / _fillTime));

            _fillImage.fillAmount = _currentProgress;
            _text.text = ProgressText();
                    
            yield return wait;
        }

        yield return null;
    }
}
