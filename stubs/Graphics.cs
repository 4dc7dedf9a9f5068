// Plain stand-in for part of the Unity engine: colours, rects, curves, materials, textures, sprites,
// renderers, cameras, canvases, text meshes/assets, the UI text generator and RectTransformUtility.
// Nothing is drawn: each type keeps the state the game sets and reads back.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public static Color white => new Color(1, 1, 1, 1);
        public static Color black => new Color(0, 0, 0, 1);
        public static Color Lerp(Color x, Color y, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }
        public override string ToString() => string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Vector2 size => new Vector2(width, height);
        public override string ToString() => string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    // Hermite interpolation between keys, clamped to the first/last key outside them.
    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] k;
        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public Keyframe[] keys
        {
            get => (Keyframe[])k.Clone();
            set { k = (Keyframe[])(value ?? new Keyframe[0]).Clone(); Array.Sort(k, (p, q) => p.time.CompareTo(q.time)); }
        }
        public float Evaluate(float t)
        {
            if (k.Length == 0) return 0f;
            if (t <= k[0].time) return k[0].value;
            if (t >= k[k.Length - 1].time) return k[k.Length - 1].value;
            int i = 1;
            while (k[i].time < t) i++;
            Keyframe a = k[i - 1], b = k[i];
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float dt = b.time - a.time, u = (t - a.time) / dt, u2 = u * u, u3 = u2 * u;
            return (2 * u3 - 3 * u2 + 1) * a.value + (u3 - 2 * u2 + u) * a.outTangent * dt
                 + (-2 * u3 + 3 * u2) * b.value + (u3 - u2) * b.inTangent * dt;
        }
    }

    // Keeps named colours and texture offsets.
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        /// <summary>Host side: a blank material (Unity makes them from a shader).</summary>
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            foreach (var p in source.colors) colors[p.Key] = p.Value;
            foreach (var p in source.offsets) offsets[p.Key] = p.Value;
        }
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : default(Color);
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
    }

    // Pixels are RGBA bytes, rows from the bottom up as in Unity.
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        internal byte[] pixels;
        protected void Allocate(int w, int h) { width = w; height = h; pixels = new byte[w * h * 4]; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { Allocate(width, height); }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { Allocate(width, height); }

        // Copies from RenderTexture.active (no screen exists here, so without one nothing is copied).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture src = RenderTexture.active;
            if (src == null) return;
            int sx0 = (int)source.x, sy0 = (int)source.y;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = sx0 + x, sy = sy0 + y, dx = destX + x, dy = destY + y;
                    if (sx < 0 || sy < 0 || sx >= src.width || sy >= src.height || dx < 0 || dy < 0 || dx >= width || dy >= height) continue;
                    Array.Copy(src.pixels, (sy * src.width + sx) * 4, pixels, (dy * width + dx) * 4, 4);
                }
        }

        // Unity uploads the pixels to the GPU here; there is no GPU, the pixels are already in place.
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                raw.Write(pixels, y * width * 4, width * 4);
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            BigEndian(ihdr, 0, (uint)width); BigEndian(ihdr, 4, (uint)height);
            ihdr[8] = 8; ihdr[9] = 6; // 8 bits, RGBA
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BigEndian(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int j = 0; j < 8; j++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var tail = new byte[4];
            BigEndian(tail, 0, ~crc);
            s.Write(tail, 0, 4);
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    // Draws nothing; keeps enabled and its material. `material` makes this renderer's own copy on first use.
    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material shared;
        [NonSerialized] Material own;
        public Material sharedMaterial { get => own ?? shared; set { shared = value; own = null; } }
        public Material material
        {
            get
            {
                if (own == null)
                {
                    own = shared != null ? new Material(shared) : new Material();
                    own.name = (shared != null ? shared.name : "Default-Material") + " (Instance)";
                }
                return own;
            }
            set { shared = value; own = value; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        // No trail is drawn or recorded here, so there are no points to drop.
        public void Clear() { }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
        public RenderTexture targetTexture;

        // The first enabled, active camera tagged "MainCamera" or named "Main Camera"; else the first enabled, active one.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (GameObject go in Engine.LiveObjects())
                {
                    Camera c = go.activeInHierarchy ? go.GetComponent<Camera>() : null;
                    if (c == null || !c.enabled) continue;
                    if (go.CompareTag("MainCamera") || go.name == "Main Camera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        // Draws nothing: the target texture is filled with the background colour.
        public void Render()
        {
            if (targetTexture == null) return;
            byte[] px = targetTexture.pixels;
            Color c = backgroundColor;
            for (int i = 0; i < px.Length; i += 4)
            {
                px[i] = (byte)(Mathf.Clamp01(c.r) * 255); px[i + 1] = (byte)(Mathf.Clamp01(c.g) * 255);
                px[i + 2] = (byte)(Mathf.Clamp01(c.b) * 255); px[i + 3] = 255;
            }
        }
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public struct UIVertex
    {
        public Vector3 position;
    }

    public struct TextGenerationSettings
    {
        public int fontSize;
        public float scaleFactor;
        public Vector2 generationExtents;
        public Vector2 pivot;
    }

    // One quad (top-left, top-right, bottom-right, bottom-left) per character, left to right from the
    // rect's top-left corner; each glyph is fontSize high and half as wide; '\n' starts a new line.
    // Positions are in canvas pixels (local units times scaleFactor), as Unity's are.
    public class TextGenerator
    {
        readonly List<UIVertex> v;
        public TextGenerator(int initialCapacity) { v = new List<UIVertex>((initialCapacity + 1) * 4); }
        public IList<UIVertex> verts => v;
        public int vertexCount => v.Count;

        public bool Populate(string str, TextGenerationSettings settings)
        {
            v.Clear();
            float s = settings.scaleFactor > 0 ? settings.scaleFactor : 1f;
            float h = settings.fontSize * s, w = h * 0.5f;
            float left = -settings.generationExtents.x * settings.pivot.x * s;
            float x = left, y = settings.generationExtents.y * (1f - settings.pivot.y) * s;
            foreach (char ch in str ?? "")
            {
                float cw = ch == '\n' ? 0f : w;
                Quad(x, y, cw, h);
                if (ch == '\n') { x = left; y -= h; } else x += cw;
            }
            return true;
        }

        void Quad(float x, float y, float w, float h)
        {
            v.Add(new UIVertex { position = new Vector3(x, y, 0) });
            v.Add(new UIVertex { position = new Vector3(x + w, y, 0) });
            v.Add(new UIVertex { position = new Vector3(x + w, y - h, 0) });
            v.Add(new UIVertex { position = new Vector3(x, y - h, 0) });
        }
    }

    // The screen here is the world's x, y plane: a screen point is a world point's x and y.
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => new Vector2(worldPoint.x, worldPoint.y);

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }
    }
}
