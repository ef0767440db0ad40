// Stand-in for the Unity engine (UnityEngine.dll), which is not rebuilt here: textures, sprites,
// renderers, text meshes and orthographic cameras. Nothing is drawn; sizes and bounds are real.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }

    public enum TextureWrapMode { Repeat, Clamp }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            // The format and mipmap arguments are ignored. Pixels start as all-zero colours.
            Resize(width, height);
            filterMode = FilterMode.Bilinear;
        }

        void Resize(int w, int h)
        {
            base.width = w;
            base.height = h;
            pixels = new Color[w * h];
        }

        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are always clamped to the edge. Unity clamps or repeats
            // them according to wrapMode, which this stub never reads.
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) { return; }
            pixels[y * width + x] = color;
        }

        public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }

        /// <summary>
        /// An empty body. Pixels set here are read back directly, and nothing is uploaded as Unity
        /// does.
        /// </summary>
        public void Apply() { }

        /// <summary>Packs the textures into this one (rows, left to right) and gives their UV rects.</summary>
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize)
        {
            int w = 1;
            while (w < maximumAtlasSize)
            {
                if (Fit(textures, padding, w, maximumAtlasSize) != null) { break; }
                w *= 2;
            }
            int[][] places = Fit(textures, padding, w, maximumAtlasSize);
            int h = 1;
            for (int i = 0; i < textures.Length; i++) { h = Math.Max(h, places[i][1] + textures[i].height); }
            int ph = 1;
            while (ph < h) { ph *= 2; }
            Resize(w, ph);
            Rect[] rects = new Rect[textures.Length];
            for (int i = 0; i < textures.Length; i++)
            {
                Texture2D t = textures[i];
                for (int y = 0; y < t.height; y++)
                {
                    for (int x = 0; x < t.width; x++) { SetPixel(places[i][0] + x, places[i][1] + y, t.GetPixel(x, y)); }
                }
                rects[i] = new Rect((float)places[i][0] / w, (float)places[i][1] / ph, (float)t.width / w, (float)t.height / ph);
            }
            return rects;
        }

        static int[][] Fit(Texture2D[] textures, int padding, int width, int max)
        {
            int[][] places = new int[textures.Length][];
            int x = 0, y = 0, row = 0;
            for (int i = 0; i < textures.Length; i++)
            {
                Texture2D t = textures[i];
                if (t.width > width) { return null; }
                if (x + t.width > width)
                {
                    x = 0;
                    y += row + padding;
                    row = 0;
                }
                places[i] = new[] { x, y };
                x += t.width + padding;
                row = Math.Max(row, t.height);
            }
            return y + row <= max || width >= max ? places : null;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>Pivot in pixels from the rect's lower left corner.</summary>
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width, rect.height, 0) / pixelsPerUnit;
                Vector3 center = new Vector3(rect.width / 2 - pivot.x, rect.height / 2 - pivot.y, 0) / pixelsPerUnit;
                return new Bounds(center, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.pixelsPerUnit = pixelsPerUnit;
            s.name = texture == null ? string.Empty : texture.name;
            return s;
        }
    }

    public class Shader : Object { }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; set; }
    }

    public class Font : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public Material sharedMaterial;

        /// <summary>Unity gives a copy of the shared material here; the stand-in shares it.</summary>
        public Material material
        {
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }

        /// <summary>Bounds in the object's own space, before its transform.</summary>
        internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.zero); } }

        public Bounds bounds
        {
            get
            {
                Bounds b = LocalBounds;
                Vector3 s = Vector3.Scale(b.size, transform.lossyScale);
                return new Bounds(transform.TransformPoint(b.center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        internal override Bounds LocalBounds
        {
            get { return sprite == null ? base.LocalBounds : sprite.bounds; }
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override Bounds LocalBounds
        {
            get
            {
                TextMesh text = GetComponent<TextMesh>();
                return text == null ? base.LocalBounds : text.LocalBounds;
            }
        }
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Font font;
        public int fontSize;
        public float characterSize = 1;
        public float lineSpacing = 1;
        public TextAnchor anchor;
        public FontStyle fontStyle;
        public bool richText = true;
        public Color color = Color.white;

        /// <summary>The text without rich text tags.</summary>
        public string PlainText
        {
            get { return richText ? Regex.Replace(text ?? string.Empty, "</?(color|b|i|size)(=[^>]*)?>", string.Empty) : text; }
        }

        /// <summary>Line height: font size times character size, a tenth of a unit each.</summary>
        internal Bounds LocalBounds
        {
            get
            {
                float line = (fontSize == 0 ? 13 : fontSize) * characterSize / 10f;
                string[] lines = PlainText.Split('\n');
                float width = 0;
                foreach (string l in lines)
                {
                    float w = 0;
                    // Estimates width from the characters themselves, not from font glyph metrics
                    // as Unity does. Characters below U+2000 and halfwidth katakana count as half
                    // an em and all others as a full one. For example, "ab" with font size 0 and
                    // character size 1 gives line = 1.3 and width = 1 × 1.3 / 1.5 ≈ 0.87.
                    foreach (char c in l) { w += c < 0x2000 || (c >= 0xff61 && c <= 0xff9f) ? 0.5f : 1f; }
                    width = Math.Max(width, w * line / 1.5f);
                }
                float height = lines.Length * line * lineSpacing;
                int col = (int)anchor % 3, row = (int)anchor / 3;
                Vector3 center = new Vector3(width * (0.5f - col * 0.5f), height * (-0.5f + row * 0.5f), 0);
                return new Bounds(center, new Vector3(width, height, 0));
            }
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.AllObjects(false))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled && go.tag == "MainCamera") { return c; }
                }
                return null;
            }
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            // Treats the camera as orthographic and ignores its rotation. The viewport is mapped
            // around the camera's position only, whereas Unity's camera applies its full transform
            // and projection.
            return new Vector3(p.x + (v.x * 2 - 1) * orthographicSize * aspect, p.y + (v.y * 2 - 1) * orthographicSize, p.z + v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        }

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 p = transform.position;
            return new Vector3((w.x - p.x) / (orthographicSize * aspect) / 2 + 0.5f, (w.y - p.y) / orthographicSize / 2 + 0.5f, w.z - p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 v = WorldToViewportPoint(w);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 640;
        public static int height { get; private set; } = 960;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The fullscreen flag is ignored and the new size applies immediately. Unity applies a
            // resolution change when the current frame finishes.
            Screen.width = width;
            Screen.height = height;
        }
    }

    public class ParticleSystem : Component { }
}
