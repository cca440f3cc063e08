/*
 * Victory panel for mini-games. The canvas starts hidden, and the first StartMiniGameMessage swaps
 * the listener to StartWinPanelMiniGamesMessage, which shows the canvas with a victory sound. The
 * panel's button publishes EndMiniGameMessage. Both listeners are released on disable.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Architecture;
using WELVIZA.Messages;
using WELVIZA.Sounds;

[RequireComponent(typeof(Canvas))]
public class VictoryPanel : BaseMonoBehaviour
{
    [SerializeField] private Button _button;
    [SerializeField] private Canvas _canvas;
    [SerializeField] private TMP_Text _text;
    
    private IDisposable _startMiniGameListener;
    private IDisposable _startWinPanelMiniGameListener;

    private void Start()
    {
        TurnOffView();

        _button.onClick.AddListener(() => new EndMiniGameMessage().Publish());
        // This is subscribed in Start, not OnEnable, so a panel that is disabled and enabled again
        // does not listen again.
        _startMiniGameListener = MessageUtility.Subscribe<StartMiniGameMessage>((message) => OnMessage(message));
    }

    private void UnSubscribe()
    {
        _startMiniGameListener?.Dispose();
        _startMiniGameListener = null;
        
        _startWinPanelMiniGameListener?.Dispose();
        _startWinPanelMiniGameListener = null;
    }

    private void OnMessage(StartMiniGameMessage message)
    {
        // This listener is one-shot: after the first mini-game starts, only the win message is
        // awaited.
        _startMiniGameListener?.Dispose();
        _startMiniGameListener = null;

        // The win listener stays subscribed after it fires, so each later win message calls
        // TurnOnView again.
        _startWinPanelMiniGameListener = MessageUtility.Subscribe<StartWinPanelMiniGamesMessage>((winMessage) => OnMessage(winMessage));
    }

    private void OnMessage(StartWinPanelMiniGamesMessage message)
    {
        TurnOnView();
    }

    private void OnDisable()
    {
        UnSubscribe();
    }

    private void TurnOffView()
    {
        TurnCanvas(false);
    }

    private void TurnOnView()
    {
        ISoundManager.Instance.PlayOneShot("minigame_victory_panel_show", SoundType.Dialogue);
        TurnCanvas(true);
    }

    private void TurnCanvas(bool value)
    {
        // Toggles only the Canvas component, so the GameObject and its listeners stay active.
        _canvas.enabled = value;
    }

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        // `is null` tests only the C# reference, while `== null` below also catches destroyed or
        // missing Unity objects. So the lookup runs only when the field is unset, and the error
        // logs only when the lookup still fails.
        if (_canvas is null)
        {
            _canvas = GetComponent<Canvas>();
        }

        if (_canvas == null)
        {
           Debug.LogError($"Cant find [{typeof(Canvas)}]", this);
        }
        
        if (_button is null)
        {
            _button = GetComponentInChildren<Button>();
        }

        if (_button == null)
        {
            Debug.LogError($"Cant find [{typeof(Button)}]", this);
        }

        if (_text is null)
        {
            _text = GetComponentInChildren<TMP_Text>();
        }

        if (_text == null)
        {
            Debug.LogError($"Cant find [{typeof(TMP_Text)}]", this);
        }
    }
}
