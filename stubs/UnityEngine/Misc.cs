// Stand-in for Unity's engine (UnityEngine): Resources, Gizmos, Plane, GeometryUtility, RectTransformUtility, GUIContent.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        /// <summary>Stand-in only: the host puts an asset at a Resources path.</summary>
        public static void Add(string path, Object asset) => _assets[path] = asset;

        public static T Load<T>(string path) where T : Object => _assets.TryGetValue(path, out var a) ? a as T : null;
    }

    /// <summary>Editor drawing: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public struct Plane
    {
        public Plane(Vector3 inNormal, float d)
        {
            normal = inNormal.normalized;
            distance = d;
        }

        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public float GetDistanceToPoint(Vector3 point) => Vector3.Dot(normal, point) + distance;
    }

    public static class GeometryUtility
    {
        /// <summary>Screen and world share coordinates: the view is the screen's rectangle, any depth.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera) => new[]
        {
            new Plane(Vector3.right, 0), new Plane(Vector3.left, Screen.width),
            new Plane(Vector3.up, 0), new Plane(Vector3.down, Screen.height),
            new Plane(Vector3.forward, 1e6f), new Plane(Vector3.back, 1e6f)
        };

        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (var p in planes)
            {
                var n = p.normal;
                var far = new Vector3(n.x >= 0 ? bounds.max.x : bounds.min.x, n.y >= 0 ? bounds.max.y : bounds.min.y, n.z >= 0 ? bounds.max.z : bounds.min.z);
                if (p.GetDistanceToPoint(far) < 0) return false;
            }
            return true;
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>Screen and world share coordinates: the screen point in the rect's local space.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }

    public class GUIContent
    {
        public GUIContent(string text = "") => this.text = text;
        public string text { get; set; }
    }
}
