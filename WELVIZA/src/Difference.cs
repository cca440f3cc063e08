/*
 * Pairs a left and a right coloring fragment into one difference. A tap on either fragment counts
 * as finding it, and revealing it shows both fragments with the same 0.5 argument.
 */
using UnityEngine;

[System.Serializable]
public class Difference
{
    [SerializeField] private ColoringFragment _leftFragment;
    [SerializeField] private ColoringFragment _rightFragment;

    public ColoringFragment[] GetFragments()
    {
        return new ColoringFragment[] {_leftFragment, _rightFragment};
    }

    public bool IsCurrentFragment(ColoringFragment fragment)
    {
        return fragment == _leftFragment || fragment == _rightFragment;
    }

    public void SetVisible()
    {
        _leftFragment.SetVisible(true, 0.5f);
        _rightFragment.SetVisible(true, 0.5f);
    }
}
