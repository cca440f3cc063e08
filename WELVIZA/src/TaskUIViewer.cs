/*
 * References for one task row's icon, title, description, count text and check mark, which
 * QuestUIViewer fills in when it spawns the row.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TaskUIViewer : MonoBehaviour
{
    [SerializeField]
    public Image icon;

    [SerializeField]
    public TextMeshProUGUI taskTitle;
    [SerializeField]
    public TextMeshProUGUI taskDescription;
    [SerializeField]
    public TextMeshProUGUI needCurrentAmount;

    [SerializeField]
    public Image checkImage;
}
