/*
 * Keeps a full-fragment image hidden until all of its part images are enabled. After each
 * DragnDropIsEndedMessage it checks the parts. Once every part is enabled, it hides the parts and
 * shows the full image instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Architecture;
using WELVIZA.Messages;

[RequireComponent(typeof(Image))]

public class PuzzleFragmentFromParts : BaseMonoBehaviour
{
    [SerializeField] private Image _image;
    [SerializeField]private List<Image> _imagesToMakeFullFragment = new List<Image>();
    
    private IDisposable _disposable;

    protected override void OnEditorValidate()
    {
        _image = GetComponent<Image>();
        // This keeps the full image hidden in the editor as well as at runtime.
        _image.enabled = false;
    }

    private void Awake()
    {
        _image = GetComponent<Image>();
        _image.enabled = false;
    }

    private void OnEnable()
    {
        _disposable = MessageUtility.Subscribe<DragnDropIsEndedMessage>(OnMessage);
    }

    /// <summary>
    /// The subscription is released only when the object is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        _disposable?.Dispose();
        _disposable = null;
    }
    
    private void OnMessage(DragnDropIsEndedMessage message)
    {
        CheckIfFullImageIsReady(message.Fragment);
    }

    void CheckIfFullImageIsReady(GameObject go)
    {
        // TrueForAll is true for an empty list, so with no parts the full image appears on the
        // first message. The fragment passed in is not used in this check.
        if (_imagesToMakeFullFragment.TrueForAll(img => img.enabled))
        {
            ActivateFullImage();
        }
    }

    void ActivateFullImage()
    {
        foreach (var image in _imagesToMakeFullFragment)
        {
            // The parts are hidden before the full image is shown, so they end up replaced by the
            // full image.
            image.enabled = false;
        }
        
        _image.enabled = true;
    }
}
