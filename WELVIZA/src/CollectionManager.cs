/*
 * Serves the CollectionPrototype assets listed in a CollectionReferencesSO, either all of them or
 * filtered through each prototype's IsAssociatedWithAge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.Architecture;
using WELVIZA.Encyclopedia;
using SolroLix.Helpers;

public class CollectionManager : SingletonMonoBehaviour<CollectionManager>
{
    /// <summary>
    /// Holds every value of the Age enum, so the values are read through Enum.GetValues only once
    /// per manager.
    /// </summary>
    private readonly Lazy<IEnumerable<Age>>
    _ageEnumValues = new Lazy<IEnumerable<Age>>((Age[])Enum.GetValues(typeof(Age)));

    [SerializeField] private CollectionReferencesSO _referencesSO;

    // Достает все коллекции из CollectionReferencesSO
    public IEnumerable<CollectionPrototype> GetAllCollections()
    {
        return _referencesSO.Collections;
    }

    /// <summary>
    /// Keeps collections for which IsAssociatedWithAge returns true when given the full set of Age
    /// values.
    /// </summary>
    public IEnumerable<CollectionPrototype> GetAllAssociatedCollections()
    {
        var ageValues = _ageEnumValues.Value;

        return _referencesSO.Collections
            .Where(collection => collection.IsAssociatedWithAge(ageValues));
    }

    public IEnumerable<CollectionPrototype> GetCollectionsByAge(Age age)
    {
        return _referencesSO.Collections
            .Where(prototype => prototype.IsAssociatedWithAge(age));
    }

    /// <summary>
    /// Always returns the constant 0.
    /// </summary>
    public int GetHobbyCollectionsID()
    {
        return 0;
    }
}
