/*
 * Controls a text block whose parent object carries the block's image. Init clears the text,
 * caches the nearest parent LayoutGroup and can swap the parent image's sprite. Activate fills in
 * the text and the image sprite, then shows the parent and moves it to the end of its siblings. An
 * AfterLaunchMiniGameMessage hides the parent again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using WELVIZA.Messages;

[RequireComponent(typeof(TextMeshProUGUI))]

public class DynamicPivotForImageWTextBlock : MonoBehaviour, IPivot
{
    [SerializeField] private Sprite _rightImage;
    [SerializeField] private Image _layoutImage;
    [SerializeField] private string _rightText;
    [SerializeField] private Sprite _popUpSprite;
    [SerializeField] private Sprite _secondSprite;
    TMP_Text _textMeshPro;
    /// <summary>
    /// This is not serialized and is assigned only in Init, so GetLayoutGroup returns null before
    /// Init runs.
    /// </summary>
    private LayoutGroup _layoutGroupParent;

    private IDisposable _disposable;
    
    private void OnEnable()
    {
        // Deactivate disables the parent, which disables this object too, so OnDisable drops the
        // subscription. A later Activate re-enables the parent, and this runs again.
        _disposable = MessageUtility.Subscribe<AfterLaunchMiniGameMessage>(OnMessage);
    }

    private void OnDisable()
    {
        _disposable?.Dispose();
        _disposable = null;
    }
    
    private void OnMessage(AfterLaunchMiniGameMessage message)
    {
        Deactivate();
    }

    public void Init()
    {
        _layoutGroupParent = GetComponentInParent<LayoutGroup>();
        _textMeshPro = GetComponent<TMP_Text>();
        _textMeshPro.text = "";
        
        // This object's Graphic is already its TextMeshProUGUI, so the search skips it and finds
        // the nearest ancestor Image.
        if (_secondSprite != null)
            GetComponentInParent<Image>().sprite = _secondSprite;
    }

    public void Activate()
    {
        _textMeshPro.text = _rightText;
        _layoutImage.sprite = _rightImage;
        transform.parent.gameObject.SetActive(true);
        // As the last sibling, the block is drawn over its siblings and placed last in the
        // parent's layout order.
        transform.parent.SetAsLastSibling();
    }

    private void Deactivate()
    {
        transform.parent.gameObject.SetActive(false);
    }

    public Sprite GetRightSprite()
    {
        return _rightImage;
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

    public string RightText()
    {
        return _rightText;
    }
}
