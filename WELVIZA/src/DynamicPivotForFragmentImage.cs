/*
 * Controls a puzzle fragment's image, which stays hidden until it is activated. Awake calls Init,
 * which hides the Image and fires _onInit. Activate then shows the image, hides every image in
 * _firstImages and fires _onActivate. The getters give other code, through IPivot, the expected
 * sprite, the pop-up sprite, the layout group and this object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WELVIZA.Architecture;

[RequireComponent(typeof(Image))]

public class DynamicPivotForFragmentImage : BaseMonoBehaviour, IPivot
{
    [SerializeField]private Sprite _sprite;
    [SerializeField]private Sprite _popUpSprite;
    [SerializeField]private List<Image> _firstImages = new List<Image>();
    [SerializeField]private LayoutGroup _layoutGroupParent;

    private Image _image;
    public UnityEvent _onInit;
    public UnityEvent _onActivate;

    private void Awake()
    {
        Init();
    }

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();

        // Iterating over a ToList copy lets null entries be removed from the field itself;
        // removing while enumerating the field directly would throw.
        foreach(Image image in _firstImages.ToList())
        {
            if (image == null) _firstImages.Remove(image);
        }
    }

    public void Init()
    {
        _image = GetComponent<Image>();
        _image.enabled = false;
        _onInit?.Invoke();
    }

    public virtual void Activate()
    {
        _image.enabled = true;
        
        // With an empty list the image is still shown, but _onActivate is not invoked.
        if (_firstImages == null || _firstImages.Count == 0)
        {
            return;
        }
        
        DisablePlugImages();
        _onActivate?.Invoke();
    }

    private void DisablePlugImages()
    {
        foreach (Image image in _firstImages)
        {
            image.enabled = false;
        }
    }

    public Sprite GetRightSprite()
    {
        // This falls back to the Image's own sprite. _image is set only in Init, so this must run
        // after Awake.
        if (_sprite == null)
        {
            return _image.sprite;
        }
        
        return _sprite;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public LayoutGroup GetLayoutGroup()
    {
        return _layoutGroupParent;
    }

    public Sprite GetPopUpSprite()
    {
        return _popUpSprite;
    } 
}
