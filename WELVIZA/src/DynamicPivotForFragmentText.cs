/*
 * Text pivot for a fragment: Activate writes the configured _rightText into the TextMeshProUGUI
 * component. The getters return the serialized sprite, the layout group and the pop-up sprite that
 * other code reads through IPivot.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]

public class DynamicPivotForFragmentText : MonoBehaviour, IPivot
{
    [SerializeField]private Sprite _rightImage;
    [SerializeField]private string _rightText;
    [SerializeField]private LayoutGroup _layoutGroupParent;
    [SerializeField]public Sprite _popUpSprite;

    TextMeshProUGUI _textMeshPro;

    private void Awake()
    {
        Init();
    }

    public void Init()
    {
        // This is set only here, which Awake calls, so Activate before Awake would hit a null
        // field.
        _textMeshPro = GetComponent<TextMeshProUGUI>();
    }

    public void Activate()
    {
        _textMeshPro.text = _rightText;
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
}
