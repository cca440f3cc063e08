/*
 * Difficulty asset for the memory game that holds two reward coefficients, the number of pairs, a
 * time value and the row and column counts of the card grid.
 */
using UnityEngine;

public class MemoryDifficulty : BaseDifficultySO
{
    [Tooltip("Сoefficient to calculate the reward")]
    [SerializeField] private double _k1;
    [Tooltip("Сoefficient to calculate the reward")]
    [SerializeField] private double _k2;
    [SerializeField] private int _numberOfPairs;
    [SerializeField] private int _time;
    [SerializeField] private int _numberOfRowsItems;
    [SerializeField] private int _numberOfColumnsItems;

    public double K1 => _k1;
    public double K2 => _k2;
    public int NumberOfPairs => _numberOfPairs;
    public int Time => _time;
    public int NumberOfRowsItems => _numberOfRowsItems;
    public int NumberOfColumnsItems => _numberOfColumnsItems;
    
    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        
        // The grid must hold both cards of every pair: 3 rows by 4 columns fits 6 pairs, and a
        // mismatch only logs an error.
        if (_numberOfRowsItems * _numberOfColumnsItems != _numberOfPairs * 2)
        {
            Debug.LogError($"_numberOfRowsItems * _numberOfColumnsItems in {name} does not match the number of items");
        }
    }
}
