// Stand-in for Unity's physics modules (UnityEngine): colliders, rigidbodies, raycasts, LayerMask, trigger and OnMouseDown
// messages. A collider's bounds are its transform's position and lossyScale times its size and offset. Once a frame:
// a rigidbody that is not kinematic falls (velocity grows by gravity times delta time); trigger messages go out for
// bounds that start or stop to overlap (as in Unity, one of the two a trigger and one with a rigidbody on its object or a parent);
// OnMouseDown goes to the object whose collider is under Input.mousePosition when mouse button 0 goes down.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Colliders and rigidbodies register with Physics as they are built. The first registration
    /// hooks the frame step, the mouse check and the trigger check onto Engine, and makes Physics
    /// clear its lists when Engine resets. Raycasts, mouse picking and trigger overlap all work on
    /// world bounds from World, with Cross as the shared ray test; only OverlapPoint and
    /// ClosestPoint follow a 2D outline.
    /// </summary>
    public abstract class Collider : Behaviour
    {
        [SerializeField] private bool _isTrigger;
        protected Collider() => Physics.Track(this);
        public bool isTrigger { get => _isTrigger; set => _isTrigger = value; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public Bounds bounds => Physics.World(transform, LocalCenter, LocalSize);
        internal abstract Vector3 LocalCenter { get; }
        internal abstract Vector3 LocalSize { get; }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 _center;
        [SerializeField] private Vector3 _size = Vector3.one;
        public Vector3 center { get => _center; set => _center = value; }
        public Vector3 size { get => _size; set => _size = value; }
        internal override Vector3 LocalCenter => _center;
        internal override Vector3 LocalSize => _size;
    }

    public abstract class Collider2D : Behaviour
    {
        [SerializeField] private bool _isTrigger;
        [SerializeField] private Vector2 _offset;
        protected Collider2D() => Physics.Track(this);
        public bool isTrigger { get => _isTrigger; set => _isTrigger = value; }
        public Vector2 offset { get => _offset; set => _offset = value; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        /// <summary>The outline in local space, before the offset.</summary>
        internal abstract Vector2[] Outline { get; }

        internal Vector2[] Path => Outline.Select(p => (Vector2) transform.TransformPoint(p + _offset)).ToArray();

        public Bounds bounds
        {
            get
            {
                var p = Path;
                if (p.Length == 0) return new Bounds(transform.position, Vector3.zero);
                var lo = new Vector2(p.Min(v => v.x), p.Min(v => v.y));
                var hi = new Vector2(p.Max(v => v.x), p.Max(v => v.y));
                return new Bounds(new Vector3((lo.x + hi.x) / 2, (lo.y + hi.y) / 2, transform.position.z), hi - lo);
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            var p = Path;
            var inside = false;
            for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
                if ((p[i].y > point.y) != (p[j].y > point.y)
                    && point.x < (p[j].x - p[i].x) * (point.y - p[i].y) / (p[j].y - p[i].y) + p[i].x)
                    inside = !inside;
            return inside;
        }

        /// <summary>The point itself when inside the outline, else the nearest point on it.</summary>
        public Vector2 ClosestPoint(Vector2 position)
        {
            if (OverlapPoint(position)) return position;
            var p = Path;
            var best = position;
            var bestD = float.MaxValue;
            for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
            {
                var e = p[i] - p[j];
                var t = e.sqrMagnitude > 0 ? Mathf.Clamp01(Vector2.Dot(position - p[j], e) / e.sqrMagnitude) : 0;
                var q = p[j] + e * t;
                var d = (q - position).sqrMagnitude;
                if (d < bestD)
                {
                    bestD = d;
                    best = q;
                }
            }
            return best;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 _size = Vector2.one;
        public Vector2 size { get => _size; set => _size = value; }

        internal override Vector2[] Outline
        {
            get
            {
                var h = _size / 2;
                return new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) };
            }
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] private Vector2[] _points = { new Vector2(-.5f, -.5f), new Vector2(.5f, -.5f), new Vector2(.5f, .5f), new Vector2(-.5f, .5f) };
        public Vector2[] points { get => (Vector2[]) _points.Clone(); set => _points = (Vector2[]) (value ?? new Vector2[0]).Clone(); }
        internal override Vector2[] Outline => _points;
    }

    public class Rigidbody : Component
    {
        [SerializeField] private bool _useGravity = true, _isKinematic;
        public Rigidbody() => Physics.Track(this);
        public bool useGravity { get => _useGravity; set => _useGravity = value; }
        public bool isKinematic { get => _isKinematic; set => _isKinematic = value; }
        public Vector3 velocity { get; set; }
    }

    public class Rigidbody2D : Component
    {
        [SerializeField] private float _gravityScale = 1;
        [SerializeField] private bool _isKinematic;
        public Rigidbody2D() => Physics.Track(this);
        public float gravityScale { get => _gravityScale; set => _gravityScale = value; }
        public bool isKinematic { get => _isKinematic; set => _isKinematic = value; }
        public Vector2 velocity { get; set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
    }

    [Serializable]
    public struct LayerMask
    {
        [SerializeField] private int m_Mask;
        private static readonly List<string> _names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };

        /// <summary>Built-in layers keep Unity's numbers; any other name gets the next free user layer (8 and up).</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            var i = _names.IndexOf(layerName);
            if (i >= 0) return i;
            if (_names.Count >= 32) return -1;
            _names.Add(layerName);
            return _names.Count - 1;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        private static readonly List<Component> _colliders = new List<Component>(), _bodies = new List<Component>();
        private static HashSet<(Component, Component)> _touching = new HashSet<(Component, Component)>();
        private static bool _hooked;

        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        /// <summary>Hits the nearest 3D collider whose bounds the ray passes through (of equals, the one made last).</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            var best = float.MaxValue;
            // Unlike Unity, whose 3D raycast misses a collider the ray starts inside, here such a
            // collider is hit at distance 0. Only the world bounds are tested, not the collider's
            // shape.
            foreach (var c in Live().OfType<Collider>())
                if ((layerMask & 1 << c.gameObject.layer) != 0 && Cross(c.bounds, ray.origin, ray.direction, 3, out var t) && t <= maxDistance && t <= best)
                {
                    best = t;
                    hitInfo = new RaycastHit { collider = c, distance = t, point = ray.GetPoint(t) };
                }
            return !(hitInfo.collider is null);
        }

        internal static Bounds World(Transform t, Vector3 center, Vector3 size)
        {
            var s = t.lossyScale;
            return new Bounds(t.TransformPoint(center), new Vector3(Math.Abs(s.x * size.x), Math.Abs(s.y * size.y), Math.Abs(s.z * size.z)));
        }

        /// <summary>Slab test over the first dims axes: where the ray enters the box (0 when it starts inside).</summary>
        internal static bool Cross(Bounds b, Vector3 origin, Vector3 dir, int dims, out float t)
        {
            float lo = 0, hi = float.MaxValue;
            t = 0;
            for (var i = 0; i < dims; i++)
            {
                if (Math.Abs(dir[i]) < 1e-9f)
                {
                    if (origin[i] < b.min[i] || origin[i] > b.max[i]) return false;
                    continue;
                }
                var a = (b.min[i] - origin[i]) / dir[i];
                var z = (b.max[i] - origin[i]) / dir[i];
                lo = Math.Max(lo, Math.Min(a, z));
                hi = Math.Min(hi, Math.Max(a, z));
                if (lo > hi) return false;
            }
            t = lo;
            return true;
        }

        internal static IEnumerable<Component> Live()
        {
            _colliders.RemoveAll(c => c.destroyed);
            return _colliders.Where(c => ((Behaviour) c).isActiveAndEnabled).ToArray();
        }

        internal static void Track(Component c)
        {
            if (!_hooked)
            {
                _hooked = true;
                _ = Input.mousePosition; // Input moves its keys on at the start of the frame, before the mouse is read here.
                Engine.BeforeFrame += Step;
                Engine.BeforeFrame += MouseDown;
                Engine.AfterLateUpdate += Triggers;
                Engine.OnReset += () =>
                {
                    _colliders.Clear();
                    _bodies.Clear();
                    _touching.Clear();
                };
            }
            (c is Collider || c is Collider2D ? _colliders : _bodies).Add(c);
        }

        /// <summary>
        /// Unlike Unity, motion here runs once per rendered frame with Time.deltaTime instead of at
        /// fixed steps. Bodies get no collision response, so they pass through colliders.
        /// </summary>
        private static void Step()
        {
            _bodies.RemoveAll(b => b.destroyed);
            var dt = Time.deltaTime;
            foreach (var b in _bodies.ToArray())
            {
                if (!b.gameObject.activeInHierarchy) continue;
                if (b is Rigidbody2D r2 && !r2.isKinematic)
                {
                    r2.velocity += Physics2D.gravity * r2.gravityScale * dt;
                    b.transform.position += (Vector3) (r2.velocity * dt);
                }
                else if (b is Rigidbody r && !r.isKinematic)
                {
                    if (r.useGravity) r.velocity += gravity * dt;
                    b.transform.position += r.velocity * dt;
                }
            }
        }

        private static bool Under(Component c, Vector2 p) => c is Collider2D c2 ? c2.OverlapPoint(p) : Cross(((Collider) c).bounds, p, Vector3.forward, 2, out _);

        private static Bounds BoundsOf(Component c) => c is Collider2D c2 ? c2.bounds : ((Collider) c).bounds;

        private static void MouseDown()
        {
            if (!Input.GetMouseButtonDown(0)) return;
            var p = (Vector2) Input.mousePosition;
            var hit = Live().Where(c => c.gameObject.layer != 2 && Under(c, p)).Reverse().OrderBy(c => BoundsOf(c).min.z).FirstOrDefault();
            if (hit is null) return;
            foreach (var mb in hit.GetComponents<MonoBehaviour>())
                if (mb.isActiveAndEnabled) Lifecycle.Call(mb, "OnMouseDown");
        }

        /// <summary>
        /// Unity sends trigger messages during its fixed physics step; here they go out once a
        /// frame after LateUpdate, with all exits sent before any enters.
        /// </summary>
        private static void Triggers()
        {
            var live = Live().ToList();
            var now = new HashSet<(Component, Component)>();
            for (var i = 0; i < live.Count; i++)
                for (var j = i + 1; j < live.Count; j++)
                {
                    Component a = live[i], b = live[j];
                    var two = a is Collider2D;
                    if (two != b is Collider2D || a.gameObject == b.gameObject || !(IsTrigger(a) || IsTrigger(b)) || !(HasBody(a) || HasBody(b))) continue;
                    Bounds ba = BoundsOf(a), bb = BoundsOf(b);
                    if (two ? ba.min.x <= bb.max.x && ba.max.x >= bb.min.x && ba.min.y <= bb.max.y && ba.max.y >= bb.min.y : ba.Intersects(bb))
                        now.Add((a, b));
                }
            var entered = now.Where(p => !_touching.Contains(p)).ToList();
            var exited = _touching.Where(p => !now.Contains(p)).ToList();
            _touching = now;
            foreach (var (a, b) in exited)
            {
                Send(a, b, "Exit");
                Send(b, a, "Exit");
            }
            foreach (var (a, b) in entered)
            {
                Send(a, b);
                Send(b, a);
            }
        }

        private static bool IsTrigger(Component c) => c is Collider2D c2 ? c2.isTrigger : ((Collider) c).isTrigger;

        private static bool HasBody(Component c) => c is Collider2D c2 ? c2.attachedRigidbody != null : ((Collider) c).attachedRigidbody != null;

        private static void Send(Component self, Component other, string what = "Enter")
        {
            if (self.destroyed) return;
            var message = other is Collider2D ? $"OnTrigger{what}2D" : $"OnTrigger{what}";
            foreach (var mb in self.GetComponents<MonoBehaviour>()) Lifecycle.Call(mb, message, other);
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);

        /// <summary>Hits, nearest first, every 2D collider whose bounds the ray crosses; returns how many were written.</summary>
        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = Mathf.Infinity, int layerMask = Physics.DefaultRaycastLayers)
        {
            var dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Physics.Live().OfType<Collider2D>())
                if ((layerMask & 1 << c.gameObject.layer) != 0 && Physics.Cross(c.bounds, origin, dir, 2, out var t) && t <= distance)
                    hits.Add(new RaycastHit2D { collider = c, distance = t, point = origin + dir * t });
            var n = 0;
            foreach (var h in hits.OrderBy(h => h.distance).Take(results.Length)) results[n++] = h;
            return n;
        }
    }
}
