/*
 * Location scene asset that also holds a list of hidden quest prototypes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;



[CreateAssetMenu(fileName = "LocationScene", menuName = "GameScene/LocationScene")]
public class LocationSceneSO : GameSceneSO
{
    [SerializeField]
    private List<HiddenQuestPrototype> _listOfHiddenQuestPrototypes = new List<HiddenQuestPrototype>();

    /// <summary>
    /// Returns the live list rather than a copy, so changes made through it alter the asset's data.
    /// </summary>
    public List<HiddenQuestPrototype> ListOfHiddenQuestPrototypes { get => _listOfHiddenQuestPrototypes; }
}
