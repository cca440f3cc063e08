using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A puzzle place that takes the fragment showing its right sprite.
/// </summary>
public interface IPivot
{
    void Init();
    void Activate();
    Sprite GetRightSprite();
    GameObject GetGameObject();
    LayoutGroup GetLayoutGroup();
    Sprite GetPopUpSprite();
}
