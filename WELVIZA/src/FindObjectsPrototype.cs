/*
 * A prototype type for the find-objects game that adds nothing to MiniGamePrototype.
 */
using UnityEngine;

public class FindObjectsPrototype : MiniGamePrototype
{
}
