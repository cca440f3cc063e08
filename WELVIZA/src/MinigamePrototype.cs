/*
 * Inspector data shared by mini-games: attempt count, skip button position, congratulation text,
 * hint timer, helper icon and speeches.
 */
using System.Collections.Generic;
using UnityEngine;

using WELVIZA.Helper;
using WELVIZA.Minigames;

public class MiniGamePrototype : GameAssetPrototype, IGameAsset
{
    public int attemptQuantity;
    public PositionSkipButton positionSkipButton;

    [Space(5)]
    [TextArea]
    public string congratulationText;

    [Space(5)]
    public int hintTimer = 0;

    [Space(5)]
    [Header("Custom Helper Icon")]
    public Sprite helperIcon;

    [Space(10)]
    [Header("Speeches")]
    public HelperSpeechSO hintSpeech;
    [Tooltip("this speech for wrong action")]
    public HelperSpeechSO wrongActionSpeech;
    /// <summary>
    /// speeches holds Speech entries and helpSpeeches holds speech assets; both start empty rather
    /// than null on new instances.
    /// </summary>
    public List<Speech> speeches = new List<Speech>();
    public List<HelperSpeechSO> helpSpeeches = new List<HelperSpeechSO>();
}
