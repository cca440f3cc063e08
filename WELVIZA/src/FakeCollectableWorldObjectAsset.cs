/*
 * A world object that destroys itself on a mouse click. Whenever its model is applied, it also
 * reshapes its polygon collider into the rectangle of the sprite's local bounds, so the clickable
 * area matches the drawn sprite.
 */
using UnityEngine;
using UnityEngine.Serialization;

[RequireComponent(typeof(PolygonCollider2D))]
public class FakeCollectableWorldObjectAsset : WorldObjectAsset
{
    protected override void UpdateGameObjectByModel()
    {
        base.UpdateGameObjectByModel();
        AssignColliderToRenderer();
    }

    private void OnMouseDown() => Destroy(gameObject);

    /// <summary>
    /// If either the collider or the renderer is missing, the collider is left unchanged. Otherwise
    /// its corners are set in local space in the order bottom-left, top-left, top-right,
    /// bottom-right.
    /// </summary>
    private void AssignColliderToRenderer()
    {
        if (!TryGetComponent (out PolygonCollider2D collider))
            return;
        
        if (!TryGetComponent(out SpriteRenderer renderer))
            return;

        Bounds bounds = renderer.localBounds;
        Vector2[] points = new Vector2[]
        {
            new Vector2(bounds.min.x, bounds.min.y),
            new Vector2(bounds.min.x, bounds.max.y),
            new Vector2(bounds.max.x, bounds.max.y),
            new Vector2(bounds.max.x, bounds.min.y)
        };

        collider.points = points;
    }
}
