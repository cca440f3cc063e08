/*
 * Holds the list of CollectionPrototype assets that CollectionManager reads.
 */
using System.Linq;
using UnityEngine;
using WELVIZA.Architecture;

[CreateAssetMenu(fileName = "CollectionReferencesSO", menuName = "ReferencesCollection/CollectionReferencesSO")]
public class CollectionReferencesSO : ScriptableObject
{
    [SerializeField] private CollectionPrototype[] _collections;

    public CollectionPrototype[] Collections => _collections;

    public void FindAllCollections()
    {
        // Replaces the whole array with every CollectionPrototype that AssetsEditorUtility finds,
        // then marks this asset dirty and saves it.
        _collections = AssetsEditorUtility.FindAndLoadAssets<CollectionPrototype>().ToArray();
        AssetsEditorUtility.DirtyAndSave(this);
    }

    public void AddCollection(CollectionPrototype prototype)
    {
        // Copies into a list and back to grow the array; duplicates are not checked.
        var list = _collections.ToList();
        list.Add(prototype);
        _collections = list.ToArray();
    }
}
