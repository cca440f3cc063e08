/*
 * Holds the table of number rows for a combination mini game and, in the editor, checks that one
 * number from each row can add up to _requiredAmount. A backtracking search fills a shared list
 * row by row, and on success it replaces _rightCombination with the result; otherwise a warning is
 * logged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SolroLix.Extensions;

public class CombinationPrototype : MiniGamePrototype
{
    [SerializeField] private List<TableString> _tableStrings = new List<TableString>();
    [SerializeField] private List<int> _rightCombination = new List<int>();
    
    [Header("CombinationPrototype settings")]
    [SerializeField] private int _requiredAmount = default;
    
    public List<int> GetRightCombination() => _rightCombination;
    public int GetRequiredAmount() => _requiredAmount;
    public List<TableString> GetTableStrings() => _tableStrings;

    private bool IsRequireAmount()
    {
        if (_tableStrings.Count == 0) return false;
        List<int> rightCombination = GetRightCombination(_requiredAmount, 0);

        if (rightCombination.IsNullOrDefault()) return false;

        _rightCombination = rightCombination;
        
        return true;
    }

    private List<int> GetRightCombination(int requiredAmount, int stringNumber, List<int> rightCombination = null)
    {
        rightCombination ??= new List<int>();
        int countLineElements = _tableStrings[stringNumber].tableString.Count;

        for (int i = 0; i < countLineElements; i++)
        {
            int number = _tableStrings[stringNumber].tableString[i];
                     
            // Skips numbers too large to leave at least 1 for each later row: with 3 rows and a
            // required 10, row 0 accepts at most 10 - 3 + 1 = 8.
            if (number > requiredAmount - _tableStrings.Count + (stringNumber + 1)) continue;
            
            // A number that uses up the whole remainder counts only in the last row, because
            // earlier rows must leave something for the rows below.
            if (requiredAmount - number == 0)
            {
                if (_tableStrings.Count - 1 == stringNumber)
                {
                     rightCombination.Add(number);
                     return rightCombination;
                }
            }
            else if (_tableStrings.Count - 1 != stringNumber)
            {
                rightCombination.Add(number);  
                GetRightCombination(requiredAmount - number, stringNumber + 1, rightCombination);
            }
            
            // With rows [3,7] and [2,5] and a required 9, picking 3 leaves 6, which neither 2 nor
            // 5 matches, so 3 is removed. Picking 7 leaves 2, the last row adds it, and the full
            // list [7,2] is returned.
            if (rightCombination.Count == _tableStrings.Count) return rightCombination;
        }
        // Backtracks: no pick in this row worked, so the parent's pick is removed. At the top row
        // there is none: no combination exists.
        if (stringNumber == 0) return null;
        rightCombination.RemoveAt(rightCombination.Count - 1);
        return rightCombination;
    }

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        if (!IsRequireAmount()) Debug.LogWarning("RequiredAmount wrong");
    }

    [System.Serializable]
    public struct TableString
    {
        public string name;
        public List<int> tableString;
    }
}
