/*
 * Exposes a task's title and icon as properties that read and write the serialized TextMeshPro
 * label and UI image directly.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ActiveTaskViewer : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _title;
    [SerializeField] private Image _icon;
    
    public string Title
    {
        get => _title.text;
        set => _title.text = value;
    }

    public Sprite Icon
    {
        get => _icon.sprite;
        set => _icon.sprite = value;
    }
}
