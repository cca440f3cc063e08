using UnityEngine;

/// <summary>
/// A world object the player walks to and then clicks.
/// </summary>
public interface IClickable
{
    Vector3 GetWorldPosition();
    GameObject GetItemGo();
    bool HasInteractAnimation();
    AudioClip GetInteractSound();
    void OnClick();
}
