// Stand-in for Unity's engine (UnityEngine): cameras, textures, sprites, materials and renderers. Nothing is drawn:
// objects have names, sizes and bounds; a texture keeps the pixels set on it and encodes them as a PNG file. Screen and
// world share coordinates (an orthographic camera at the origin).
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// A drawing-free imitation of Unity's rendering types. Camera keeps its settings and, after
    /// each LateUpdate, sends OnPostRender to the active scripts on every active camera. Its point
    /// conversions treat screen and world as one space. Texture2D stores colours in a bottom-up
    /// array that EncodeToPNG writes out as a zlib-compressed RGBA PNG. Renderers report bounds
    /// from a settable size, or from the sprite's size when a SpriteRenderer has one.
    /// </summary>
    public class Camera : Behaviour
    {
        [SerializeField] private float _orthographicSize = 5;
        [SerializeField] private bool _orthographic = true;

        /// <summary>After LateUpdate, OnPostRender goes to the scripts on each active camera, as after Unity renders it.</summary>
        static Camera() => Engine.AfterLateUpdate += () =>
        {
            foreach (var c in FindObjectsOfType<Camera>())
                if (c.isActiveAndEnabled)
                    foreach (var mb in c.GetComponents<MonoBehaviour>())
                        if (mb.isActiveAndEnabled) Lifecycle.Call(mb, "OnPostRender");
        };

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public float orthographicSize { get => _orthographicSize; set => _orthographicSize = value; }
        public bool orthographic { get => _orthographic; set => _orthographic = value; }
        public float fieldOfView { get; set; } = 60;
        public RenderTexture targetTexture { get; set; }
        public RenderTexture activeTexture => targetTexture;
        public Color backgroundColor { get; set; }
        public int cullingMask { get; set; } = -1;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        /// <summary>
        /// Unlike Unity, which projects through the camera, this returns the point unchanged, and
        /// so does WorldToScreenPoint below.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Vector3 WorldToViewportPoint(Vector3 p) => ScreenToViewportPoint(p);
        public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, position.y, -1000), Vector3.forward);
        /// <summary>
        /// Unity draws the camera here; this stub draws nothing.
        /// </summary>
        public void Render() { }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        private readonly Color[] _pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        /// <summary>
        /// The format and mipChain arguments are ignored, and every pixel starts as the default
        /// Color.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
        }

        public Color GetPixel(int x, int y) => _pixels[y * width + x];
        public void SetPixel(int x, int y, Color c) => _pixels[y * width + x] = c;
        /// <summary>
        /// Unity copies pixels from the active render target; this stub leaves the texture
        /// unchanged.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        /// <summary>
        /// Unity returns the texture's pixel bytes; this returns an all-zero buffer of the same
        /// length.
        /// </summary>
        public byte[] GetRawTextureData() => new byte[width * height * 4];

        /// <summary>The pixels as a PNG file (8-bit RGBA), the top row first, as the texture's rows start at the bottom.</summary>
        public byte[] EncodeToPNG()
        {
            var rows = new MemoryStream();
            for (var y = height - 1; y >= 0; y--)
            {
                rows.WriteByte(0);
                for (var x = 0; x < width; x++)
                {
                    Color32 c = GetPixel(x, y);
                    rows.Write(new[] { c.r, c.g, c.b, c.a });
                }
            }
            var data = new MemoryStream();
            using (var zlib = new ZLibStream(data, CompressionLevel.Optimal, true)) rows.WriteTo(zlib);
            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(new System.Span<byte>(header, 4, 4), height);
            header[8] = 8;
            header[9] = 6;
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>A PNG chunk: its length, type, data and the CRC-32 of type and data.</summary>
        private static void Chunk(MemoryStream png, string type, byte[] data)
        {
            var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            var crc = ~0u;
            foreach (var b in body)
            {
                crc ^= b;
                for (var k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            var word = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(word, data.Length);
            png.Write(word);
            png.Write(body);
            BinaryPrimitives.WriteUInt32BigEndian(word, ~crc);
            png.Write(word);
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }
        /// <summary>
        /// Reports success without creating anything on a GPU.
        /// </summary>
        public bool Create() => true;
        public void Release() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        /// <summary>
        /// The bounds are centred on zero whatever the pivot, whereas Unity offsets them by the
        /// pivot.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        public static int PropertyToID(string name) => _ids.TryGetValue(name, out var id) ? id : _ids[name] = _ids.Count + 1;
        /// <summary>
        /// Any name gives a new Shader, whereas Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        private readonly Dictionary<int, object> _values = new Dictionary<int, object>();
        private readonly HashSet<string> _keywords = new HashSet<string>();

        public Material(Shader shader) => this.shader = shader;
        /// <summary>
        /// Only shader and property values are copied; enabled keywords are not, while Unity's copy
        /// keeps them.
        /// </summary>
        public Material(Material source)
        {
            shader = source.shader;
            foreach (var kv in source._values) _values[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public void SetFloat(int id, float v) => _values[id] = v;
        public void SetFloat(string name, float v) => SetFloat(Shader.PropertyToID(name), v);
        public float GetFloat(int id) => _values.TryGetValue(id, out var v) && v is float f ? f : 0;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public void SetColor(string name, Color c) => _values[Shader.PropertyToID(name)] = c;
        public Color GetColor(string name) => _values.TryGetValue(Shader.PropertyToID(name), out var v) && v is Color c ? c : Color.white;
        public void SetVector(string name, Vector4 v) => _values[Shader.PropertyToID(name)] = v;
        public void SetTexture(string name, Texture t) => _values[Shader.PropertyToID(name)] = t;
        public Texture GetTexture(string name) => _values.TryGetValue(Shader.PropertyToID(name), out var v) ? v as Texture : null;
        public void EnableKeyword(string k) => _keywords.Add(k);
        public void DisableKeyword(string k) => _keywords.Remove(k);
        public bool IsKeywordEnabled(string k) => _keywords.Contains(k);
    }

    public class Renderer : Component
    {
        [SerializeField] private bool _enabled = true;
        [SerializeField] private Material _material;
        [SerializeField] private int _sortingOrder;
        [SerializeField] private Vector3 _size = Vector3.one;

        public bool enabled { get => _enabled; set => _enabled = value; }
        public bool isVisible => _enabled && gameObject.activeInHierarchy;
        /// <summary>
        /// Unity gives each renderer its own copy of the shared material here; this returns the
        /// same object as sharedMaterial and only creates one when none is set.
        /// </summary>
        public Material material { get => _material ??= new Material((Shader) null); set => _material = value; }
        public Material sharedMaterial { get => _material; set => _material = value; }
        public int sortingOrder { get => _sortingOrder; set => _sortingOrder = value; }
        public string sortingLayerName { get; set; } = "Default";

        /// <summary>Stand-in only: the size of what the renderer draws, in world units.</summary>
        public Vector3 size { get => _size; set => _size = value; }

        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(LocalSize, transform.lossyScale));
        public Bounds localBounds => new Bounds(Vector3.zero, LocalSize);
        protected virtual Vector3 LocalSize => _size;
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite _sprite;
        [SerializeField] private Color _color = Color.white;
        [SerializeField] private bool _flipX;

        public Sprite sprite { get => _sprite; set => _sprite = value; }
        public Color color { get => _color; set => _color = value; }
        public bool flipX { get => _flipX; set => _flipX = value; }
        protected override Vector3 LocalSize => _sprite != null ? _sprite.bounds.size : size;
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] _positions = new Vector3[0];

        public int positionCount
        {
            get => _positions.Length;
            set => System.Array.Resize(ref _positions, value);
        }

        public Color startColor { get; set; }
        public Color endColor { get; set; }
        public Vector3 GetPosition(int index) => _positions[index];
        public void SetPosition(int index, Vector3 p) => _positions[index] = p;
        public void SetPositions(Vector3[] positions) => System.Array.Copy(positions, _positions, Mathf.Min(positions.Length, _positions.Length));
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>
        /// Nothing is kept between frames, so there is nothing to clear.
        /// </summary>
        public void Clear() { }
    }
}
