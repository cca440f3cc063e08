/*
 * Shows one slot in the list of objects to find. Init puts the goal's shadow sprite into the item
 * image and keeps it as the key the manager matches on. Complete swaps the background to the found
 * sprite and the item image to the real item.
 */
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Architecture;

[RequireComponent(typeof(Image))]
public class FindObjectItem : BaseMonoBehaviour
{
    [SerializeField]
    private Image _backgroundImage;

    [SerializeField]
    private Image _itemImage;

    [SerializeField] private Sprite _foundItemSprite;

    private Sprite _shadow;

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();

        // Unity's '==' also counts a reference to a destroyed object as unassigned, so it is refilled.
        if (_backgroundImage == null)
        {
            _backgroundImage = GetComponent<Image>();
        }
        if (_itemImage == null)
        {
            // Expects the item image on the first child; a transform with no children makes
            // GetChild throw.
            _itemImage = gameObject.transform.GetChild(0).GetComponent<Image>();
        }
    }

    public void Init(Sprite shadow)
    {
        SetFragmentSprite(shadow);

        _shadow = shadow;
    }

    public void Complete(Sprite rightItem)
    {
        _backgroundImage.sprite = _foundItemSprite;
        SetFragmentSprite(rightItem);
    }
    
    private void SetFragmentSprite(Sprite fragmentSprite)
    {
        _itemImage.sprite = fragmentSprite;
    }

    public Sprite GetShadow()
    {
        return _shadow;
    }
}
