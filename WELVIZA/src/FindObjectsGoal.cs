/*
 * A clickable hidden object that carries a shadow sprite. Its own Image sprite is the picture that
 * fills the matching slot once the object is found.
 */
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Architecture;

[RequireComponent(typeof(Button), typeof(Image))]
public class FindObjectsGoal : BaseMonoBehaviour
{
    [SerializeField]
    private Sprite _shadow;

    [SerializeField]
    private Button _button;

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        if (_button == null)
        {
            _button = GetComponent<Button>();
        }
    }

    public void Init()
    {
        // This listener is added after FindObjectsManager's own listener, so that one runs first.
        // Destroy itself takes effect at the end of the frame.
        _button.onClick.AddListener(() => { Destroy(this.gameObject); });
    }

    public Sprite GetShadow()
    {
        return _shadow;
    }

    public Sprite GetItemSprite()
    {
        return GetComponent<Image>().sprite;
    }

    public Button GetButton()
    {
        return _button;
    }

}
