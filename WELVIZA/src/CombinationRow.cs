/*
 * Manages one row of combination fragments and tracks a single selected fragment. Each time the
 * selection changes, it sends the manager the change in the running sum of selected numbers. Init
 * gives every fragment its number and remembers which fragment holds the right answer, so its
 * pulsar can be shown as a hint.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.Architecture;
using SolroLix.Extensions;

public class CombinationRow : BaseMonoBehaviour
{
    [Header("Auto-serialized fields")]
    [SerializeField] private List<CombinationFragment> _fragments = new List<CombinationFragment>();
    [SerializeField] private CombinationFragment _selectedFragment = default;

    [SerializeField] [Space]
    [Header("Auto-serialized if it is a child object of the manager")]
    private CombinationManager _manager = default;

    private CombinationFragment _rightFragment = default;
    
    public void Awake()
    {
        // Subscribing here depends on _fragments already being filled, which OnEditorValidate does
        // from the children.
        foreach (CombinationFragment fragment in _fragments)
        {
            fragment.onFragmentClick += SetNewFragmentClick;
        }
    }

    public void Init(List<int> fragmentNumbers, int rightNumber)
    {
        if (_fragments.Count != fragmentNumbers.Count)
        {
            Debug.LogWarning($"CombinationRow: fragment.count{_fragments.Count} and fragmentNumbers.count{fragmentNumbers.Count} don't match. check this");
            return;
        }
        
        for (int i = 0; i < _fragments.Count; i++)
        {
            _fragments[i].Init(fragmentNumbers[i]);
            // If several fragments carry the right number, the last one is kept; if none does,
            // _rightFragment stays unset.
            if (fragmentNumbers[i] == rightNumber)
            {
                _rightFragment = _fragments[i];
            }
        }
    }
    
    public void RevertFragment()
    {
        // The number is read before the fragment is reverted, because reverting raises
        // onFragmentClick, and SetNewFragmentClick then clears _selectedFragment.
        int revertObjectNumber = _selectedFragment.IsNullOrDefault() ? 0 : -_selectedFragment.GetNumber();
        
        _selectedFragment?.RevertFragment();
        
        _manager?.UpdateSumSelectedObjects(revertObjectNumber);
        
        _selectedFragment = null;
    }

    private void SetNewFragmentClick(CombinationFragment fragment)
    {
        // The change sent is the new number minus the old: with 3 selected, clicking 5 sends -3 +
        // 5 = 2 and selects 5, and clicking 5 again sends -5 and leaves nothing selected.
        int markChangeSelectedObjects = _selectedFragment.IsNullOrDefault() ? 0 : -_selectedFragment.GetNumber();
        
        if (fragment == _selectedFragment)
        {
            _selectedFragment = null;
        }
        else
        {
            markChangeSelectedObjects += fragment.GetNumber();
            _selectedFragment = fragment;
        }
        
        _manager?.UpdateSumSelectedObjects(markChangeSelectedObjects);
    }

    public void SetActiveRightFragment(bool isActive)
    {
        _rightFragment.SetActivePulsar(isActive);
    }

    public bool IsSelectedObjectNotNull()
    {
        return _selectedFragment != null;
    }
    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        if (!_fragments.Any()) _fragments.AddRange(GetComponentsInChildren<CombinationFragment>());
        if (_manager.IsNullOrDefault()) _manager = GetComponentInParent<CombinationManager>();
    }
}
