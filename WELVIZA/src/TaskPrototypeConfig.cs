/*
 * Empty game asset prototype type with no members of its own.
 */
using UnityEngine;

public class TaskPrototypeConfig : GameAssetPrototype
{

}
