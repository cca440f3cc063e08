/*
 * Puzzle-specific settings on top of MiniGamePrototype. It holds a sample image, the item scale,
 * the x and y offsets, two helper speeches for wrong moves and a list of wrong fragment sprites.
 * It holds data only.
 */
using System.Collections.Generic;
using UnityEngine;


public class PuzzlePrototype : MiniGamePrototype
{
    [Space(10)]
    [Header("Puzzle settings")]
    
    public Sprite SamplePuzzle;
    
    [Space(5)]
    public float itemScale;
    [Space(5)]

    public float offsetX;
    public float offsetY;

    [Tooltip("this speech for wrong place")]
    public WELVIZA.Helper.HelperSpeechSO wrongSpeech;

    [Tooltip("this speech for wrong fragments")]
    public WELVIZA.Helper.HelperSpeechSO wrongFragmentSpeech;


    [Space(5)]
    public List<Sprite> wrongFragments = new List<Sprite>();
}
