// Stand-in for the Unity engine (UnityEngine): cameras, renderers, sprites, textures with real pixels, materials
// and GL drawing into a RenderTexture. Nothing is drawn to a screen: what scripts read back is computed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Orthographic, looking down -z, no rotation. Each frame an enabled camera calls OnPostRender on the scripts
    // of its GameObject with its targetTexture as RenderTexture.active. The camera never clears its target.
    public class Camera : Behaviour
    {
        float size = 5;

        // The enabled camera on an active object tagged "MainCamera", else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in Engine.cameras)
                {
                    if (!c.IsOn) continue;
                    if (c.go.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        public float orthographicSize
        {
            get { return size; }
            set { size = value; }
        }

        public RenderTexture targetTexture { get; set; }

        int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public float aspect { get { return pixelWidth / (float)pixelHeight; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / pixelWidth * 2 - 1) * size * aspect, c.y + (p.y / pixelHeight * 2 - 1) * size, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3(((w.x - c.x) / (size * aspect) + 1) / 2 * pixelWidth, ((w.y - c.y) / size + 1) / 2 * pixelHeight, w.z - c.z);
        }

        // The part of the z = 0 plane this camera shows.
        internal bool Sees(Bounds b)
        {
            Vector3 c = transform.position;
            float h = size, w = size * aspect;
            return b.max.x >= c.x - w && b.min.x <= c.x + w && b.max.y >= c.y - h && b.min.y <= c.y + h;
        }
    }

    public class Renderer : Component
    {
        Material instance;
        internal bool visible;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        // The renderer's own copy of the material, made on first use.
        public Material material
        {
            get { return instance ?? (instance = new Material(Shader.Find("Sprites/Default"))); }
            set { instance = value; }
        }

        // World-space box; a renderer with nothing to draw has none.
        public Bounds bounds { get { return LocalBox(out Bounds b) ? World(b) : new Bounds(transform.position, Vector3.zero); } }

        internal virtual bool LocalBox(out Bounds b)
        {
            b = default(Bounds);
            return false;
        }

        internal Bounds World(Bounds local)
        {
            Vector3 lo = local.min, hi = local.max;
            var corners = new Vector3[4];
            for (int i = 0; i < 4; i++)
                corners[i] = transform.TransformPoint(new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, 0));
            return Bounds.FromPoints(corners);
        }

        // Seen by some enabled camera that draws to the screen.
        internal bool Seen()
        {
            Bounds local;
            if (!LocalBox(out local)) return false;
            Bounds b = World(local);
            foreach (Camera c in Engine.cameras)
            {
                if (c.IsOn && c.targetTexture == null && c.Sees(b)) return true;
            }
            return false;
        }

        internal override Component CloneComponent()
        {
            var r = (Renderer)base.CloneComponent();
            r.visible = false;
            if (instance != null) r.instance = new Material(instance);
            return r;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        internal override bool LocalBox(out Bounds b)
        {
            b = sprite != null ? sprite.LocalBounds : default(Bounds);
            return sprite != null;
        }
    }

    public class Sprite : Object
    {
        Texture2D tex;
        Rect area;
        Vector2 pivotPixels;
        float ppu;

        public Texture2D texture { get { return tex; } }

        // pivot is normalised (0..1 of the rect); 100 pixels per unit unless given.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { tex = texture, area = rect, pivotPixels = new Vector2(pivot.x * rect.width, pivot.y * rect.height), ppu = pixelsPerUnit };
        }

        internal Bounds LocalBounds
        {
            get
            {
                var size = new Vector3(area.width / ppu, area.height / ppu, 0);
                var center = new Vector3((area.width / 2 - pivotPixels.x) / ppu, (area.height / 2 - pivotPixels.y) / ppu, 0);
                return new Bounds(center, size);
            }
        }
    }

    public class Texture : Object
    {
        internal int w, h;
        internal Color[] pixels;

        public int width { get { return w; } }
        public int height { get { return h; } }

        internal Texture(int width, int height)
        {
            w = width;
            h = height;
            pixels = new Color[width * height];
        }

        // Repeat wrap mode, as Unity's default.
        internal Color Pixel(int x, int y)
        {
            x %= w; y %= h;
            return pixels[(y < 0 ? y + h : y) * w + (x < 0 ? x + w : x)];
        }

        internal override Object CloneAsset()
        {
            var t = (Texture)base.CloneAsset();
            t.pixels = (Color[])pixels.Clone();
            return t;
        }
    }

    // Pixels are readable and writable; y = 0 is the bottom row. A new texture is transparent.
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : base(width, height) { }

        public Color GetPixel(int x, int y) { return Pixel(x, y); }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = color;
        }

        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }

        // Pixels are used as soon as they are set.
        public void Apply(bool updateMipmaps = true) { }
        public void Compress(bool highQuality) { }

        // From RenderTexture.active: the source rect (bottom-left origin) to (destX, destY) of this texture.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            if (rt == null) return;
            for (int j = 0; j < (int)source.height; j++)
            {
                for (int i = 0; i < (int)source.width; i++)
                {
                    int sx = (int)source.x + i, sy = (int)source.y + j;
                    bool inside = sx >= 0 && sy >= 0 && sx < rt.w && sy < rt.h;
                    SetPixel(destX + i, destY + j, inside ? rt.pixels[sy * rt.w + sx] : Color.clear);
                }
            }
        }
    }

    // Its pixels persist from frame to frame.
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : base(width, height) { }

        public static RenderTexture active { get; set; }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    // Properties are kept by name; mainTexture is "_MainTex". One pass; SetPass makes it GL's current material.
    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();

        public Material(Shader shader) { }

        internal Material(Material source)
        {
            props = new Dictionary<string, object>(source.props);
            name = source.name;
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { props["_MainTex"] = value; }
        }

        public int passCount { get { return 1; } }

        public bool SetPass(int pass)
        {
            GL.material = this;
            return true;
        }

        public void SetFloat(string name, float value) { props[name] = value; }
        public void SetColor(string name, Color value) { props[name] = value; }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        Texture GetTexture(string name) { return props.TryGetValue(name, out object v) ? v as Texture : null; }

        internal override Object CloneAsset() { return new Material(this); }
    }

    // Immediate drawing into RenderTexture.active. Coordinates are the 0..1 viewport of the target (LoadOrtho).
    // A quad's pixels get the GL colour times the current material's mainTexture (sampled at the texture
    // coordinates, clamped), blended over what is there by its alpha.
    public static class GL
    {
        public const int QUADS = 7;

        internal static Material material;
        static readonly List<(Vector3 v, Vector2 uv, UnityEngine.Color c)> vertices = new List<(Vector3, Vector2, UnityEngine.Color)>();
        static UnityEngine.Color color = UnityEngine.Color.white;
        static Vector2 uv;
        static int mode = -1;

        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }

        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
            RenderTexture t = RenderTexture.active;
            if (clearColor && t != null) Array.Fill(t.pixels, backgroundColor);
        }

        public static void Begin(int mode)
        {
            GL.mode = mode;
            vertices.Clear();
        }

        public static void Color(Color c) { color = c; }
        public static void TexCoord2(float x, float y) { uv = new Vector2(x, y); }
        public static void Vertex3(float x, float y, float z) { vertices.Add((new Vector3(x, y, z), uv, color)); }

        public static void End()
        {
            RenderTexture t = RenderTexture.active;
            if (mode == QUADS && t != null)
            {
                for (int i = 0; i + 3 < vertices.Count; i += 4) Quad(t, vertices.GetRange(i, 4));
            }
            vertices.Clear();
            mode = -1;
        }

        static void Quad(RenderTexture t, List<(Vector3 v, Vector2 uv, UnityEngine.Color c)> q)
        {
            float x0 = q[0].v.x, x1 = x0, y0 = q[0].v.y, y1 = y0;
            foreach (var p in q)
            {
                x0 = Math.Min(x0, p.v.x); x1 = Math.Max(x1, p.v.x);
                y0 = Math.Min(y0, p.v.y); y1 = Math.Max(y1, p.v.y);
            }
            if (x1 <= x0 || y1 <= y0) return;
            // texture coordinates at the corners (x0,y0), (x1,y0), (x0,y1), (x1,y1): from the nearest vertex
            var corner = new Vector2[4];
            for (int k = 0; k < 4; k++)
            {
                var at = new Vector2((k & 1) == 0 ? x0 : x1, (k & 2) == 0 ? y0 : y1);
                float best = float.MaxValue;
                foreach (var p in q)
                {
                    float d = ((Vector2)p.v - at).sqrMagnitude;
                    if (d < best) { best = d; corner[k] = p.uv; }
                }
            }
            Texture tex = material != null ? material.mainTexture : null;
            UnityEngine.Color tint = q[0].c;
            for (int py = 0; py < t.h; py++)
            {
                float cy = (py + 0.5f) / t.h;
                if (cy < y0 || cy >= y1) continue;
                float sy = (cy - y0) / (y1 - y0);
                for (int px = 0; px < t.w; px++)
                {
                    float cx = (px + 0.5f) / t.w;
                    if (cx < x0 || cx >= x1) continue;
                    float sx = (cx - x0) / (x1 - x0);
                    UnityEngine.Color src = tint;
                    if (tex != null)
                    {
                        Vector2 a = corner[0] + (corner[1] - corner[0]) * sx, b = corner[2] + (corner[3] - corner[2]) * sx;
                        Vector2 st = a + (b - a) * sy;
                        int tx = Mathf.Clamp((int)(st.x * tex.w), 0, tex.w - 1), ty = Mathf.Clamp((int)(st.y * tex.h), 0, tex.h - 1);
                        src = UnityEngine.Color.Mul(src, tex.pixels[ty * tex.w + tx]);
                    }
                    int idx = py * t.w + px;
                    UnityEngine.Color dst = t.pixels[idx];
                    float k = 1 - src.a;
                    t.pixels[idx] = new UnityEngine.Color(src.r * src.a + dst.r * k, src.g * src.a + dst.g * k, src.b * src.a + dst.b * k, src.a + dst.a * k);
                }
            }
        }
    }
}
