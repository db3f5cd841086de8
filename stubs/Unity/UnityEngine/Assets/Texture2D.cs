// Stand-in for UnityEngine.Texture2D (Unity engine): a 2D texture as plain data. LoadImage keeps the encoded
// bytes and reads the size from the PNG/JPEG header; pixels set with SetPixels are held as a Color array.
using System;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private TextureFormat m_Format;

        /// <summary>The PNG/JPEG bytes given to LoadImage (null when the pixels were written since).</summary>
        internal byte[] encoded;

        internal bool encodedIsPng;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Format = textureFormat;
            SetSize(width, height);
            mipmapCount = mipChain ? MipCount(width, height) : 1;
        }

        // A blank placeholder (for references a scene would have wired).
        internal Texture2D() : this(2, 2)
        {
        }

        internal override Color[] InitialPixels()
        {
            return encoded != null && encodedIsPng ? PngFile.Decode(encoded) : null;
        }

        public TextureFormat format { get { return m_Format; } }

        /// <summary>
        /// Unity gives one shared built-in texture; this stub builds a new 4x4 texture on each
        /// read.
        /// </summary>
        public static Texture2D blackTexture { get { return Filled(Color.black); } }

        private static Texture2D Filled(Color c)
        {
            var t = new Texture2D(4, 4);
            t.SetPixels(new[] { c, c, c, c, c, c, c, c, c, c, c, c, c, c, c, c });
            return t;
        }

        public Color GetPixel(int x, int y)
        {
            if (m_Width == 0 || m_Height == 0) return Color.clear;
            x = Mathf.Clamp(x, 0, m_Width - 1);
            y = Mathf.Clamp(y, 0, m_Height - 1);
            return Pixels()[y * m_Width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            Pixels()[y * m_Width + x] = color;
            encoded = null;
        }

        public Color[] GetPixels() { return (Color[])Pixels().Clone(); }

        public void SetPixels(Color[] colors)
        {
            if (colors == null) throw new ArgumentNullException("colors");
            if (colors.Length < m_Width * m_Height) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, Pixels(), m_Width * m_Height);
            encoded = null;
        }

        public Color32[] GetPixels32()
        {
            Color[] p = Pixels();
            var result = new Color32[p.Length];
            for (int i = 0; i < p.Length; i++) result[i] = p[i];
            return result;
        }

        /// <summary>
        /// This is always 4 RGBA bytes per pixel, one level only, whatever the format; Unity
        /// returns the data in the texture's own format, mip levels included.
        /// </summary>
        public byte[] GetRawTextureData()
        {
            Color32[] c = GetPixels32();
            var bytes = new byte[c.Length * 4];
            for (int i = 0; i < c.Length; i++)
            {
                bytes[i * 4] = c[i].r; bytes[i * 4 + 1] = c[i].g; bytes[i * 4 + 2] = c[i].b; bytes[i * 4 + 3] = c[i].a;
            }
            return bytes;
        }

        public void LoadRawTextureData(byte[] data)
        {
            Color[] p = Pixels();
            // Data too short for every pixel fills only the leading pixels here; Unity throws
            // instead.
            for (int i = 0; i < p.Length && i * 4 + 3 < data.Length; i++)
                p[i] = new Color32(data[i * 4], data[i * 4 + 1], data[i * 4 + 2], data[i * 4 + 3]);
            encoded = null;
        }

        // The pixels are already where they are read from: nothing to upload.
        public void Apply() { }

        /// <summary>Copies pixels of RenderTexture.active (its held pixels; blank when nothing was drawn into it).</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            RenderTexture rt = RenderTexture.active;
            for (int j = 0; j < (int)source.height; j++)
            {
                for (int i = 0; i < (int)source.width; i++)
                {
                    int sx = (int)source.x + i, sy = (int)source.y + j;
                    Color c = Color.clear;
                    if (rt != null && sx >= 0 && sy >= 0 && sx < rt.width && sy < rt.height) c = rt.Pixels()[sy * rt.width + sx];
                    SetPixel(destX + i, destY + j, c);
                }
            }
        }

        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
    }
}
