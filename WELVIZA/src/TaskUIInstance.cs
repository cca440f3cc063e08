/*
 * UI component whose ImageChapter and Title properties read and write the serialized Image sprite
 * and TextMeshPro text directly. Nothing is cached, so both fields must be assigned before the
 * properties are used.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TaskUIInstance : MonoBehaviour
{
    [SerializeField]
    private Image _imageChapter;

    [SerializeField]
    private TextMeshProUGUI _title;

    public Sprite ImageChapter
    {
        get
        {
            return _imageChapter.sprite;
        }
        set
        {
            _imageChapter.sprite = value;
        }
    }

    public string Title
    {
        get
        {
            return _title.text;
        }
        set
        {
            _title.text = value;
        }
    }
}
