using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#pragma warning disable 0649
/// <summary>
/// One number must be picked in every row so that the picks add up to the prototype's required
/// amount. A full set of picks with another sum is a wrong attempt and every row is reverted.
/// </summary>
public class CombinationManager : MiniGameManagerExtended
{
    [SerializeField] private List<CombinationRow> _rows = new List<CombinationRow>();

    private int _sumSelectedObjects;
    private int _requiredAmount;
    private bool _isReverting;

    protected override void Init(MiniGamePrototype miniGamePrototype)
    {
        base.Init(miniGamePrototype);
        if (miniGamePrototype is not CombinationPrototype prototype)
        {
            Debug.LogWarning($"MiniGamePrototype ({miniGamePrototype.name}, {miniGamePrototype.Id}) is not {nameof(CombinationPrototype)}. Check TaskMiniGame!");
            return;
        }

        _requiredAmount = prototype.GetRequiredAmount();
        // Row i shows the i-th table string; its right number is the i-th pick of the solution.
        for (int i = 0; i < _rows.Count; i++)
        {
            _rows[i].Init(prototype.GetTableStrings()[i].tableString, prototype.GetRightCombination()[i]);
        }
    }

    /// <summary>
    /// Rows report every change of their pick as a delta; the sum is checked once every row has a
    /// pick. The rows' own reports while reverting are only counted.
    /// </summary>
    public void UpdateSumSelectedObjects(int delta)
    {
        _sumSelectedObjects += delta;
        if (_isReverting || !_rows.All(row => row.IsSelectedObjectNotNull()))
            return;

        if (_sumSelectedObjects == _requiredAmount)
        {
            OnGameCompleted?.Invoke();
            return;
        }

        OnWrongAttempt?.Invoke();
        _isReverting = true;
        _rows.ForEach(row => row.RevertFragment());
        _isReverting = false;
    }

    /// <summary>
    /// The hint lights the right number of every row until a pick changes.
    /// </summary>
    protected override IEnumerator StartHint()
    {
        yield return base.StartHint();
        _rows.ForEach(row => row.SetActiveRightFragment(true));
        ActiveHint();
    }

    protected override void CloseHint()
    {
        base.CloseHint();
        _rows.ForEach(row => row.SetActiveRightFragment(false));
    }

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        if (!_rows.Any()) _rows.AddRange(GetComponentsInChildren<CombinationRow>());
    }
}
