// Stands in for the Unity engine: textures (rows kept bottom-first), sprites, materials, render textures.
using System;
using System.IO;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Texture : Object
    {
        internal int m_Width, m_Height;
        internal Color[] m_Pixels;
        public FilterMode filterMode = FilterMode.Bilinear;
        public int width => m_Width;
        public int height => m_Height;
        internal void Allocate(int w, int h, Color fill)
        {
            m_Width = w; m_Height = h; m_Pixels = new Color[w * h];
            if (fill != default) Array.Fill(m_Pixels, fill);
        }
        internal override Object CloneAsset() { var t = (Texture)MemberwiseClone(); t.m_Pixels = (Color[])m_Pixels.Clone(); return t; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { Allocate(width, height, default); }
        public Color GetPixel(int x, int y) => m_Pixels[Math.Clamp(y, 0, m_Height - 1) * m_Width + Math.Clamp(x, 0, m_Width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[y * m_Width + x] = c; }
        public Color[] GetPixels() => (Color[])m_Pixels.Clone();
        public void SetPixels(Color[] colors) => Array.Copy(colors, m_Pixels, m_Pixels.Length);
        /// <summary>
        /// The body is empty, because pixels live only in the CPU array and there is nothing to
        /// upload, while Unity's Apply sends them to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

        public bool LoadImage(byte[] data)
        {
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            Allocate(img.Width, img.Height, default);
            for (int y = 0; y < m_Height; y++)
                for (int x = 0; x < m_Width; x++)
                {
                    int s = ((m_Height - 1 - y) * m_Width + x) * 4;
                    m_Pixels[y * m_Width + x] = new Color(img.Data[s] / 255f, img.Data[s + 1] / 255f, img.Data[s + 2] / 255f, img.Data[s + 3] / 255f);
                }
            return true;
        }

        byte[] Bytes()
        {
            var d = new byte[m_Width * m_Height * 4];
            for (int y = 0; y < m_Height; y++)
                for (int x = 0; x < m_Width; x++)
                {
                    var c = m_Pixels[(m_Height - 1 - y) * m_Width + x]; int s = (y * m_Width + x) * 4;
                    d[s] = B(c.r); d[s + 1] = B(c.g); d[s + 2] = B(c.b); d[s + 3] = B(c.a);
                }
            return d;
        }
        static byte B(float f) => (byte)Math.Clamp((int)MathF.Round(f * 255f), 0, 255);
        public byte[] EncodeToPNG()
        {
            using var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(Bytes(), m_Width, m_Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }
        public byte[] EncodeToJPG(int quality = 75)
        {
            using var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WriteJpg(Bytes(), m_Width, m_Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
            return ms.ToArray();
        }

        // Copies from the active render texture (or a black screen) into this texture at (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            var rt = RenderTexture.active;
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                {
                    int sx = (int)source.x + i, sy = (int)source.y + j;
                    var c = rt != null && sx >= 0 && sy >= 0 && sx < rt.m_Width && sy < rt.m_Height ? rt.m_Pixels[sy * rt.m_Width + sx] : Color.black;
                    SetPixel(destX + i, destY + j, c);
                }
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int depth;
        public RenderTexture(int width, int height, int depth) { Allocate(width, height, default); this.depth = depth; }
        internal void Clear(Color c) => Array.Fill(m_Pixels, c);
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot };
    }

    public class Shader : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Shader shader;
        [NonSerialized] System.Collections.Generic.Dictionary<string, object> m_Props = new System.Collections.Generic.Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { color = source.color; mainTexture = source.mainTexture; shader = source.shader; name = source.name; m_Props = new System.Collections.Generic.Dictionary<string, object>(source.m_Props); }
        public void SetColor(string name, Color c) { if (name == "_Color") color = c; else m_Props[name] = c; }
        public void SetFloat(string name, float f) => m_Props[name] = f;
        internal override Object CloneAsset() => new Material(this);
    }
}
