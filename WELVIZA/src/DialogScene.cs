/*
 * Scene-wide singleton exposing anchor transforms for dialog placement and a blackout object whose
 * Image can be switched on and off; on enable it publishes SetStatusInitialGameObjectsMessage with
 * false and then with true.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Messages;
using SolroLix.Helpers;
public class DialogScene : SingletonMonoBehaviour<DialogScene>
{
    public Transform parent, left, leftBack, offscreenLeft,
        right, rightBack, offscreenRight, smallLeft, smallRight;
    public GameObject blackout;

    public void SetActiveBlackout(bool isActive)
    {
        blackout.GetComponent<Image>().enabled = isActive;
    }
    private void OnEnable()
    {
        new SetStatusInitialGameObjectsMessage(false).Publish();
        new SetStatusInitialGameObjectsMessage(true).Publish();
    }
}
