/*
 * Builds a vertical list of task rows under this object. InitTaskPref spawns one row prefab, fills
 * its TaskUIViewer by status and moves the next spawn point down. ClearTaskList destroys the rows
 * and resets that point.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.QuestSystem;

public class QuestUIViewer : MonoBehaviour
{
    public TextMeshProUGUI title;
    public GameObject taskUIPref;

    public List<GameObject> taskList = new List<GameObject>();

    /// <summary>
    /// Spawn offset from this transform; it starts 50 units up and falls after each row.
    /// </summary>
    Vector3 _prefPosition = new Vector3(0, 50, 0);
    public void SetQuestUITitle(string questDescription)
    {
        title.text = questDescription;
    }

    public void InitTaskPref(string title, string description, Sprite icon, Status status, int current, int need)
    {
        var instantiatedObj = Instantiate(taskUIPref, transform.position + _prefPosition,Quaternion.identity);
        taskList.Add(instantiatedObj);
        instantiatedObj.transform.SetParent(gameObject.transform);
        instantiatedObj.GetComponent<TaskUIViewer>().taskTitle.text = title;
        instantiatedObj.GetComponent<TaskUIViewer>().taskDescription.text = description;

        instantiatedObj.GetComponent<TaskUIViewer>().icon.sprite = icon;

        // Active hides the check mark and shows "current/need", e.g. 3 and 5 give "3/5". Completed
        // shows the check mark and blanks the count. Any other status leaves the prefab's
        // defaults.
        switch (status)
        {
            case Status.Active:
                instantiatedObj.GetComponentInChildren<TaskUIViewer>().checkImage.gameObject.SetActive(false);
                instantiatedObj.GetComponent<TaskUIViewer>().needCurrentAmount.text = current.ToString() + "/" + need.ToString();

                break;
                case Status.Completed:
                instantiatedObj.GetComponentInChildren<TaskUIViewer>().checkImage.gameObject.SetActive(true);
                instantiatedObj.GetComponent<TaskUIViewer>().needCurrentAmount.text = "";

                break;
        }

        // The next row moves down by half this row's height plus 10; a row 80 high moves the
        // offset from y 50 to y 0.
        _prefPosition -= new Vector3(0,instantiatedObj.GetComponent<RectTransform>().rect.height/2+10,0);
    }

    public void ClearTaskList()
    {
        for (int i = 0; i < taskList.Count; i++)
        {
            Destroy(taskList[i]);
        }

        taskList.Clear();
        // Must match the field's starting value so a rebuilt list starts where the first one did.
        _prefPosition = new Vector3(0, 50, 0);
    }
}
