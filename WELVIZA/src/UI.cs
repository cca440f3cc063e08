using UnityEngine;
using SolroLix.Helpers;

/// <summary>
/// The in-game HUD. Dialogue commands scale parentGo between the two scales; while hidden the HUD
/// takes no clicks.
/// </summary>
public class UI : SingletonMonoBehaviour<UI>
{
    public Transform parentGo;
    public Vector3 enableScale = Vector3.one;
    public Vector3 disableScale = Vector3.zero;

    [SerializeField] private CanvasGroup _canvasGroup;

    public void OnEnableUI()
    {
        _canvasGroup.blocksRaycasts = true;
    }

    public void OnDisableUI()
    {
        _canvasGroup.blocksRaycasts = false;
    }
}
