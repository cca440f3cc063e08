/*
 * Keeps at most _maxActiveItems children of the scroll content switched on, then refreshes the
 * arrow buttons inherited from ScrollViewSystem.
 */
using System.Linq;
using UnityEngine;

public class ClassSchemeScrollViewSystem : ScrollViewSystem
{
    private void ActivateVisualForButtons()
    {
        ActivateControls();
        _leftButton.gameObject.SetActive(true);
        _rightButton.gameObject.SetActive(true);
    }

    public void UpdateData()
    {
        // Both lists are rebuilt from the children's current active state, so earlier list
        // contents do not carry over.
        _inactiveItems.Clear();
        _activeItems.Clear();

        for (int i = 0; i < _content.transform.childCount; i++)
        {
            GameObject itemGO = _content.transform.GetChild(i).gameObject;
            if (itemGO.activeSelf)
                _activeItems.Add(itemGO);
            else
                _inactiveItems.Add(itemGO);
        }

        // Добавление Item в _items
        if (_activeItems.Count < _maxActiveItems)
        {
            // toAdd is fixed before the loop; for example, with max 4, 1 active and 2 inactive
            // items, both inactive items are activated and the loop stops at 3 active once the
            // inactive list is empty.
            for (int i = 0, toAdd = _maxActiveItems - _activeItems.Count; i < toAdd && _inactiveItems.Count > 0; i++)
            {
                var firstInactiveItem = _inactiveItems.First();
                _activeItems.Add(firstInactiveItem);
                _inactiveItems.Remove(firstInactiveItem);
                firstInactiveItem.SetActive(true);
            }
        }

        // Удаление Item из items
        if (_activeItems.Count > _maxActiveItems)
        {
            // Works from the end; with max 3 and 5 active items, the items at indexes 4 and 3 are
            // switched off, and item 3 ends up first in _inactiveItems.
            for (int i = _activeItems.Count - 1; i >= _maxActiveItems; i--)
            {
                GameObject item = _activeItems[i];
                _activeItems.Remove(item);
                _inactiveItems.Insert(0, item);
                item.SetActive(false);
            }
        }

        // The buttons are switched on before CheckIfNeededToDisableButtons runs, so any disabling
        // that check does is not undone here.
        ActivateVisualForButtons();
        CheckIfNeededToDisableButtons();
    }
}
