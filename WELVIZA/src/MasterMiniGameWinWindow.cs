/*
 * Result window for a won mini game. It shows the coins and points it is given. Its single button
 * closes the window and then runs the given callback. When an animator is assigned, it is
 * triggered to play the opening animation.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WELVIZA.Windows;
using SolroLix.Extensions;

public class MasterMiniGameWinWindow : BaseWindow
{
    [SerializeField]
    private Button _button;

    [SerializeField]
    private TMP_Text _textPoints;
    
    [SerializeField]
    private TMP_Text _textGold;

    [SerializeField]
    private Animator _animator;

    private const string START_ANIMATION_NAME = "open";

    public void Initialize(UnityAction call, int coins, int points)
    {
        _button.onClick.AddListener(Close);
        _button.onClick.AddListener(call);
        _textGold.text = coins.ToString();
        _textPoints.text = points.ToString();
        
        if(_animator.IsNullOrDefault())
            return;

        _animator.SetTrigger(START_ANIMATION_NAME);
    }
    
    
}
