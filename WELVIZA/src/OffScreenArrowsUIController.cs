using UnityEngine;

/// <summary>
/// The two screen-edge arrows that point at tracked objects outside the camera view.
/// </summary>
public class OffScreenArrowsUIController : MonoBehaviour
{
    [SerializeField] private GameObject _leftArrow;
    [SerializeField] private GameObject _rightArrow;

    public void SetActiveLeftArrow(bool value)
    {
        _leftArrow.SetActive(value);
    }

    public void SetActiveRightArrow(bool value)
    {
        _rightArrow.SetActive(value);
    }

    public void HideArrows()
    {
        SetActiveLeftArrow(false);
        SetActiveRightArrow(false);
    }
}
