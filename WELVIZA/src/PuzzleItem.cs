/*
 * A puzzle fragment slot. Its own Image draws the outline and its first child's Image shows the
 * fragment. SwitchOutlineStatus swaps between the outline sprite and the sprite the Image had at
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzleItem : MonoBehaviour
{
    [SerializeField] private bool _isSetNativeSize;
    [SerializeField] private Sprite _outline;

    private Image _fragmentImage;
    private Image _outlineImage;
    private Sprite _idle;
    
    public bool IsSetNativeSize => _isSetNativeSize;
    
    public void Awake()
    {
        // This requires at least one child, and the first child must carry an Image.
        _fragmentImage = transform.GetChild(0).GetComponent<Image>();
        _outlineImage = GetComponent<Image>();
        _idle = _outlineImage.sprite;
    }

    public void SetNativeSizeForImage()
    {
        if (IsSetNativeSize)
        {
            _fragmentImage.SetNativeSize();
        }
    }

    public void SwitchOutlineStatus(bool status)
    {
        _outlineImage.sprite = status ? _outline : _idle;
    }

    public Image GetFragmentImage()
    {
        return _fragmentImage;
    }
}
