/*
 * Fades a white image in from transparent when the mini-game win-panel message arrives, listening
 * only while the component is enabled.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Architecture;
using WELVIZA.Messages;

[RequireComponent(typeof(Image))]
public class VictoryImage : BaseMonoBehaviour
{
    [SerializeField] private float _duration;
    [SerializeField] private Image _image;

    private IDisposable _disposable;
    
    private void OnEnable()
    {
        _disposable = MessageUtility.Subscribe<StartWinPanelMiniGamesMessage>((message) => OnMessage(message));
    }

    private void OnDisable()
    {
        _disposable?.Dispose();
        _disposable = null;
    }

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();

        // Fills the image reference from this object when it is unset.
        if (_image is null)
        {
            _image = GetComponent<Image>();
        }
    }
    
    private void Start()
    {
        _image.color = new Color(1f, 1f, 1f, 0f);
    }

    private void OnMessage(StartWinPanelMiniGamesMessage message)
    {
        StartCoroutine(OpenRoutine());
    }

    private IEnumerator OpenRoutine()
    {
        while (_image.color.a < 1)
        {
            // Each step moves the colour by deltaTime/_duration toward opaque white, so the fade
            // slows as it nears the target. With _duration 1 at 60 fps, each step covers about
            // 1.7% of the remaining gap. A _duration of zero gives an infinite t, which Lerp
            // clamps to 1, so the image jumps to opaque in one step.
            _image.color = Color.Lerp(_image.color, new Color(1f, 1f, 1f, 1f), Time.deltaTime / _duration);
            // Waits about one frame's duration between steps.
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }
}
