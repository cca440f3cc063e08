/*
 * Looks up a probability in a table. The row is the last opened epoch, with one list for each of
 * the first four epochs. The column is the selected epoch's position in _listEpochs, and that
 * position plus one is also returned as the Age.
 */
using System.Collections.Generic;
using UnityEngine;
using WELVIZA.Architecture;
using WELVIZA.Encyclopedia;
using WELVIZA.QuestSystem;

public class SOProbabilityWord : BaseScriptableObject
{
    [SerializeField]
    List<int> _epoch1;
    [SerializeField]
    List<int> _epoch2;
    [SerializeField]
    List<int> _epoch3;
    [SerializeField]
    List<int> _epoch4;

    [SerializeField]
    List<EpochPrototype> _listEpochs;

    /// <summary>
    /// Each epoch list needs at least as many entries as _listEpochs has, or the column index goes
    /// out of range. With ids [10, 20, 30, 40], last 20 and selected 30, the row is _epoch2, the
    /// column is 2 and the age is (Age)3.
    /// </summary>
    public int GetProbability(int idLastOpenEpoch, int idSelectEpoch, out Age age)
    {
        int lastEpoch = _listEpochs.FindIndex(match: epoch => epoch.Id == idLastOpenEpoch);
        int selectEpoch = _listEpochs.FindIndex(match: epoch => epoch.Id == idSelectEpoch);
        // The age is set before the unknown-id check, so an unknown selected id gives (Age)0.
        age = (Age)(selectEpoch + 1);
        var probability = 0;
        // An unknown selected id has no column and gives probability 0.
        if (selectEpoch < 0) return probability;
        switch (lastEpoch)
        {
            case 0:
                probability = _epoch1[selectEpoch];
                break;
            case 1:
                probability = _epoch2[selectEpoch];
                break;
            case 2:
                probability = _epoch3[selectEpoch];
                break;
            case 3:
                probability = _epoch4[selectEpoch];
                break;
            // An unknown last id or a last epoch beyond the fourth falls through here and gives
            // probability 0.
            default:
                break;
        }
        return probability;
    }
}
