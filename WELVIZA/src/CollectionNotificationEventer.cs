/*
 * Forwards calls to the CollectionPanelUI found among its children, passing the panel's newItem;
 * that lookup happens in Start, so calls made earlier find no panel.
 */
using UnityEngine;

public class CollectionNotificationEventer : MonoBehaviour
{
    private CollectionPanelUI pane;


    private void Start()
    {
        pane = GetComponentInChildren<CollectionPanelUI>();
    }

    public void UpdatePane()
    {
        // Destroys this whole GameObject, panel included.
        Destroy(gameObject);
    }

    public void TurnOnVFX()
    {
        pane.LightUp(pane.newItem);
    }

    public void DeleteVfx()
    {
        pane.DeleteAllSpawnedVfx();
    }

    public void FireUpdateCount()
    {
        pane.UpdateCount(pane.newItem);
    }
}
