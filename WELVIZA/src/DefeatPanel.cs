/*
 * Shows the defeat choices by switching this object's children on and off. Replay publishes
 * ReplayMiniGameMessage and hides the panel, while continue publishes EndMiniGameMessage. The
 * continue button is revealed by ActivateContinueButtonMessage, which is listened to only while
 * this component is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Messages;

public class DefeatPanel : MonoBehaviour
{
    [SerializeField] private Button _replayGameButton;
    [SerializeField] private Button _continueButton;

    private IDisposable _continueButtonListener;

    private void OnEnable()
    {
        _continueButtonListener = MessageUtility.Subscribe<ActivateContinueButtonMessage>(OnMessage);
    }

    private void OnDisable()
    {
        _continueButtonListener?.Dispose();
        _continueButtonListener = null;
    }

    /// <summary>
    /// The wrong attempts have run out: the continue button is offered alone, and the game goes
    /// on until it is pressed.
    /// </summary>
    private void OnMessage(ActivateContinueButtonMessage message)
    {
        _continueButton.gameObject.SetActive(true);
    }

    private void Start()
    {
        // Clearing first leaves each button with just the one listener added below in code.
        _continueButton.onClick.RemoveAllListeners();
        _replayGameButton.onClick.RemoveAllListeners();
        
        _replayGameButton.onClick.AddListener(() =>
        {
            ReplayMiniGameMessage message = default;
            message.Publish();
            ClosePanel();
        });
        
        _continueButton.onClick.AddListener(() =>
        {
            EndMiniGameMessage message = default;
            message.Publish();
        });
    }

    public void OpenPanel() => SetActivePanel(true);
    
    private void ClosePanel() => SetActivePanel(false);

    /// <summary>
    /// Only the children are toggled, so this component stays enabled and keeps its message
    /// subscription while the panel is hidden.
    /// </summary>
    private void SetActivePanel(bool isActive)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(isActive);
        }
    }
}
