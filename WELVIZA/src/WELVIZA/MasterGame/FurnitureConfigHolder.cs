/*
 * Links a furniture object to its prototype, its saved data id and a FurnitureManager. A click on
 * the object's collider asks the manager to re-place this piece, but only while the manager allows
 * editing and no piece is currently selected. In the editor, validation fills in missing collider
 * and renderer references and reshapes the polygon collider into the rectangle covering the sprite
 * renderer's bounds, so the clickable and placement area follows the sprite. SetManager must be
 * called before any click, since OnMouseDown reads the manager directly.
 */
using UnityEngine;
using WELVIZA.Architecture;
using SolroLix.Extensions;

namespace WELVIZA.MasterGame
{
    /// <summary>
    /// Unity adds the PolygonCollider2D if it is missing; OnMouseDown only fires on an object with
    /// a collider.
    /// </summary>
    [RequireComponent(typeof(PolygonCollider2D))]
    public class FurnitureConfigHolder : BaseMonoBehaviour
    {
        [SerializeField]
        private FurniturePrototype _prototype;
        [SerializeField]
        private PolygonCollider2D _collider;
        [SerializeField]
        private SpriteRenderer _renderer;

        /// <summary>
        /// Set only through SetManager; it is not serialized.
        /// </summary>
        private FurnitureManager _manager;

        public FurniturePrototype Prototype
        {
            get
            {
                return _prototype;
            }
            set
            {
                _prototype = value;
            }
        }
        public Renderer Renderer
        {
            get
            {
                return _renderer;
            }
        }
        public Collider2D PlaceBounds
        {
            get
            {
                return _collider;
            }
        }
        /// <summary>
        /// Id of the saved FurnitureData entry this object shows, passed back to the manager on
        /// click.
        /// </summary>
        public int FurnitureDataId;

        public void SetManager(FurnitureManager manager)
        {
            // A null argument falls back to the first FurnitureManager found in the loaded scene.
            _manager = manager ?? FindObjectOfType<FurnitureManager>();
        }

        private void OnMouseDown()
        {
            if (_manager.CanEditFurniture == false)
            {
                return;
            }

            // A piece already being placed blocks picking up another one.
            if (_manager.CurrentFurniture.IsNullOrDefault() == false)
            {
                return;
            }

            _manager.RePlaceFurniture(this, FurnitureDataId);
        }

        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();
            if (_collider.IsNullOrDefault())
            {
                _collider = base.GetComponent<PolygonCollider2D>();
            }

            if (_renderer.IsNullOrDefault())
            {
                _renderer = base.GetComponentInChildren<SpriteRenderer>();
            }

            var coll = base.GetComponent<PolygonCollider2D>();
            if (coll.IsNullOrDefault() == false && _renderer.IsNullOrDefault() == false)
            {
                AssignColliderToRenderer(coll);
            }
        }

        /// <summary>
        /// Example: bounds min (0, 0) and max (2, 1) give the points (0, 0), (0, 1), (2, 1), (2,
        /// 0), a rectangle traced around the sprite.
        /// </summary>
        private void AssignColliderToRenderer(PolygonCollider2D polygonCollider2D)
        {
            var bounds = _renderer.bounds;
            var points = new Vector2[]
            {
                new Vector2(bounds.min.x, bounds.min.y),
                new Vector2(bounds.min.x, bounds.max.y),
                new Vector2(bounds.max.x, bounds.max.y),
                new Vector2(bounds.max.x, bounds.min.y)
            };
            polygonCollider2D.points = points;
            SaveChanges();
        }
    }
}
