/*
 * Base for world objects that react to a click. It gives the IClickable interface the object's
 * world position and GameObject, takes the interact sound from the asset model unless a subclass
 * overrides it, and leaves click handling and the animation flag to subclasses.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public abstract class ClickableWorldObjectAsset<T> : WorldObjectAsset<T>, IClickable
    where T : WorldObjectAssetPrototype
{
    protected GameObject _tutorialArrow;
    
    public abstract void OnClick();
    public abstract bool HasInteractAnimation();
    public virtual AudioClip GetInteractSound() => AssetModel.InteractSoundEffect;

    Vector3 IClickable.GetWorldPosition() => transform.position;
    
    GameObject IClickable.GetItemGo() => gameObject;

    public void SetTutorialArrow(GameObject arrow) => _tutorialArrow = arrow;

    /// <summary>
    /// Destroys the arrow given to SetTutorialArrow; the field keeps the destroyed reference
    /// afterwards.
    /// </summary>
    public void RemoveTutorialArrow() => Destroy(_tutorialArrow);
}

//Для объектов, которые только атмосферые, не имеют своих данных. 
public abstract class ClickableWorldObjectAsset : ClickableWorldObjectAsset<WorldObjectAssetPrototype>
{
    
}
