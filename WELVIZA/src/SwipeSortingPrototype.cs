using System.Collections.Generic;
using UnityEngine;
using WELVIZA.Helper;
using WELVIZA.Minigames.SwipeSorting;

/// <summary>
/// Settings for swipe sorting: the sprites that belong and the trash ones, how many of each are
/// shown, the item prefab and the time limit.
/// </summary>
public class SwipeSortingPrototype : MiniGamePrototype
{
    [Header("SwipeSorting settings")]
    [SerializeField] private List<Sprite> _rightItems = new List<Sprite>();
    [SerializeField] private List<Sprite> _trashItems = new List<Sprite>();
    [SerializeField] private int _totalNumberOfRightItems;
    [SerializeField] private int _totalNumberOfTrashItems;
    [SerializeField] private SwipeSortingItem _itemPrefab;
    [SerializeField] private HelperSpeechSO _rightSwipeSpeech;
    [Tooltip("Seconds")]
    [SerializeField] private float _gameTime;

    public List<Sprite> RightItems => _rightItems;
    public List<Sprite> TrashItems => _trashItems;
    public int TotalNumberOfRightItems => _totalNumberOfRightItems;
    public int TotalNumberOfTrashItems => _totalNumberOfTrashItems;
    public SwipeSortingItem ItemPrefab => _itemPrefab;
    public HelperSpeechSO RightSwipeSpeech => _rightSwipeSpeech;
    public float GameTime => _gameTime;
}
