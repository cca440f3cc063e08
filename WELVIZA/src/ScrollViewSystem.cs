/*
 * Shows a sliding window over _content's children. Start shows the first _maxActiveItems children.
 * Each button press hides the child at one end of the shown run and shows the neighbour just past
 * the other end. Collect then rebuilds the active and inactive lists and the button states.
 * Children are read again from the transform on each call, so the order is their sibling order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SolroLix.Extensions;

/// <summary>
/// Shows at most _maxActiveItems children of _content at a time; the left and right buttons move that
/// window over the children by one.
/// </summary>
public class ScrollViewSystem : MonoBehaviour
{
    [SerializeField] protected Button _leftButton;
    [SerializeField] protected Button _rightButton;
    [SerializeField] protected GameObject _content;
    [SerializeField] protected int _maxActiveItems = 4;

    protected readonly List<GameObject> _activeItems = new List<GameObject>();
    protected readonly List<GameObject> _inactiveItems = new List<GameObject>();

    public IEnumerable<GameObject> GetActiveItems() => _activeItems;

    /// <summary>
    /// Starts with the first _maxActiveItems children shown.
    /// </summary>
    private void Start()
    {
        var children = GetChildren();
        for (var i = 0; i < children.Count; i++)
        {
            // With fewer children than _maxActiveItems, all of them are shown, and Collect then
            // disables both buttons.
            children[i].SetActive(i < _maxActiveItems);
        }
        ActivateControls();
        Collect(children);
    }

    protected void ActivateControls()
    {
        _leftButton.AddOnButtonClickSafe(() => Scroll(-1));
        _rightButton.AddOnButtonClickSafe(() => Scroll(1));
    }

    protected void CheckIfNeededToDisableButtons()
    {
        var children = GetChildren();
        // Left works only while the first shown child is not child 0, and right only while the
        // last shown child is not the final child. With nothing shown, both are off.
        _leftButton.interactable = _activeItems.Count > 0 && children.IndexOf(_activeItems.First()) > 0;
        _rightButton.interactable = _activeItems.Count > 0 && children.IndexOf(_activeItems.Last()) < children.Count - 1;
    }

    private void Scroll(int step)
    {
        var children = GetChildren();
        var active = children.Where(c => c.activeSelf).ToList();
        if (active.Count == 0) return;

        var first = children.IndexOf(active.First());
        var last = children.IndexOf(active.Last());
        // With 6 children and indices 0 to 3 shown, step 1 gives show 4 and hides 0, leaving 1 to
        // 4 shown. Step -1 from first 0 gives -1, which returns without changes.
        var show = step > 0 ? last + 1 : first - 1;
        if (show < 0 || show >= children.Count) return;

        children[step > 0 ? first : last].SetActive(false);
        children[show].SetActive(true);
        Collect(children);
    }

    private void Collect(List<GameObject> children)
    {
        _activeItems.Clear();
        _inactiveItems.Clear();
        _activeItems.AddRange(children.Where(c => c.activeSelf));
        _inactiveItems.AddRange(children.Where(c => !c.activeSelf));
        CheckIfNeededToDisableButtons();
    }

    private List<GameObject> GetChildren()
    {
        var children = new List<GameObject>();
        foreach (Transform child in _content.transform)
        {
            children.Add(child.gameObject);
        }
        return children;
    }
}
