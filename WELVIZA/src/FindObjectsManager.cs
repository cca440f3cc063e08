/*
 * Runs a find-the-objects round. Init creates one item slot per goal among its children, each
 * keyed by the goal's shadow sprite, and hooks each goal's button. A goal click fills the first
 * slot with that shadow, removes the slot, and completes the game when no slots are left.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FindObjectsManager : MiniGameManagerExtended
{
    [SerializeField]
    private FindObjectItem _itemPrefab;

    [SerializeField]
    private GameObject _panelForItems;

    private List<FindObjectsGoal> _goals = new List<FindObjectsGoal>();
    private List<FindObjectItem> _items = new List<FindObjectItem>();

    protected override void Init(MiniGamePrototype miniGamePrototype)
    {
        base.Init(miniGamePrototype);

        _items.Clear();
        _goals.Clear();
        _goals.AddRange(GetComponentsInChildren<FindObjectsGoal>());

        foreach (var goal in _goals)
        {
            var item = Instantiate(_itemPrefab.gameObject, _panelForItems.transform).GetComponent<FindObjectItem>();
            item.Init(goal.GetShadow());
            goal.GetButton().onClick.AddListener(() => { GoalClick(goal.GetShadow(), goal.GetItemSprite()); });
            goal.Init();
            _items.Add(item);
        }
    }

    private void GoalClick(Sprite shadow, Sprite item)
    {
        // Slots match by the shadow sprite reference, so goals that share a shadow fill their
        // slots in list order. A click that finds no slot does nothing.
        var foundItem = _items.FirstOrDefault(slot => slot.GetShadow() == shadow);
        if (foundItem != null)
        {
            foundItem.Complete(item);
            _items.Remove(foundItem);
            if (_items.Count == 0)
            {
                OnGameCompleted?.Invoke();
            }
        }
    }
}
