/*
 * Drag handle for a puzzle fragment. Starting a drag outlines the parent PuzzleItem and moves this
 * object under the canvas. RevertFragmentFromPanel puts it back at the centre of its original
 * parent and removes the outline.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PuzzleDragDrop : BaseDragDrop, IBeginDragHandler
{
    private GameObject _startParent;
    private PuzzleItem _item;

    public Transform GetParentTransform => _startParent.transform;

    protected override void Awake()
    {
        base.Awake();
        _item = GetComponentInParent<PuzzleItem>();
    }

    private void Start()
    {
        // This is recorded in Start, after every Awake, so later reparenting during drags does not
        // change it.
        _startParent = gameObject.transform.parent.gameObject;
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);

        _item?.SwitchOutlineStatus(true);

        gameObject.transform.SetParent(_canvas.gameObject.transform);
    }

    public void RevertFragmentFromPanel()
    {
        gameObject.transform.SetParent(_startParent.transform);
        // A zero local position centres the fragment on the original parent's pivot.
        gameObject.transform.localPosition = Vector2.zero;

        _item?.SwitchOutlineStatus(false);
    }
    

    public void Destroying()
    {
        // This removes both the original parent object and the fragment itself.
        Destroy(_startParent);
        Destroy(gameObject);
    }

    public GameObject GetStartParent()
    {
        return _startParent;
    }
}
