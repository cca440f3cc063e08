/*
 * Contract for thrown items: how each reacts to touching an enemy or a gold box.
 */
using UnityEngine;
 
public abstract class InteractWithItem : MonoBehaviour
{
    public abstract void InteractWithGoldBox(Collider goldBox);
    public abstract void InteractWithCharacter(Collider character);
}
