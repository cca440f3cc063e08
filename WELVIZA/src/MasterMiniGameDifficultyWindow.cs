using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Windows;

/// <summary>
/// One button per difficulty, in the order of the prototype's difficulty list. Only open levels
/// can be pressed; a press closes the window and starts the game at that level.
/// </summary>
public class MasterMiniGameDifficultyWindow : BaseWindow
{
    [SerializeField]
    private List<Button> _difficultyButtons = new List<Button>();

    public void Initialize(Action<int> startGame, Func<int, bool> isLevelOpen)
    {
        base.Initialize();
        for (int i = 0; i < _difficultyButtons.Count; i++)
        {
            int index = i;
            var button = _difficultyButtons[i];
            button.interactable = isLevelOpen(index);
            button.onClick.AddListener(Close);
            button.onClick.AddListener(() => startGame(index));
        }
    }
}
