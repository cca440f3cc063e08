/*
 * Message popup that destroys its own object two seconds after Awake.
 */
using TMPro;
using UnityEngine;

public class TaskCompleteMessageUI : MonoBehaviour
{
    public TextMeshProUGUI messageText;

    public void Awake()
    {
        Destroy(gameObject, 2);
    }
}
