// Stand-in for UnityEngine.Texture (Unity engine): base of the texture assets; holds size, sampling settings and
// (for the stand-in) the texture's pixels as a plain Color array, no GPU copy.
using UnityEngine.Experimental.Rendering;

namespace UnityEngine
{
    public class Texture : Object
    {
        private static long s_Memory;

        protected int m_Width;
        protected int m_Height;

        /// <summary>The pixels, row by row from the bottom (null until written).</summary>
        internal Color[] pixels;

        protected Texture()
        {
        }

        /// <summary>
        /// Counts 4 bytes per pixel of every texture sized here, ignoring format and mip levels, so
        /// it only approximates Unity's figure.
        /// </summary>
        public static ulong currentTextureMemory { get { return (ulong)System.Math.Max(0L, s_Memory); } }

        public virtual int width { get { return m_Width; } set { SetSize(value, m_Height); } }
        public virtual int height { get { return m_Height; } set { SetSize(m_Width, value); } }

        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public int mipmapCount { get; protected set; } = 1;
        /// <summary>
        /// This is always R8G8B8A8_UNorm here, whatever the texture's format, unlike Unity.
        /// </summary>
        public virtual GraphicsFormat graphicsFormat { get { return GraphicsFormat.R8G8B8A8_UNorm; } }

        internal void SetSize(int newWidth, int newHeight)
        {
            s_Memory -= 4L * m_Width * m_Height;
            m_Width = System.Math.Max(0, newWidth);
            m_Height = System.Math.Max(0, newHeight);
            s_Memory += 4L * m_Width * m_Height;
            if (pixels != null && pixels.Length != m_Width * m_Height) pixels = null;
        }

        /// <summary>The pixels, made blank (transparent black) on first use.</summary>
        /// <summary>The pixels a texture starts with when none were written (a loaded image's decoded pixels).</summary>
        internal virtual Color[] InitialPixels() { return null; }

        internal Color[] Pixels()
        {
            if (pixels == null)
            {
                Color[] initial = InitialPixels();
                if (initial != null && initial.Length == m_Width * m_Height)
                {
                    pixels = initial;
                    m_PixelsOwner = GetInstanceID();
                }
            }
            if (pixels == null || pixels.Length != m_Width * m_Height) pixels = new Color[m_Width * m_Height];
            else if (m_PixelsOwner != GetInstanceID()) pixels = (Color[])pixels.Clone();
            m_PixelsOwner = GetInstanceID();
            return pixels;
        }

        // Instance whose pixel array this is: a copy made by Instantiate shares it until first use.
        private int m_PixelsOwner;

        internal static int MipCount(int w, int h)
        {
            int n = 1;
            int size = System.Math.Max(w, h);
            while (size > 1) { size >>= 1; n++; }
            return n;
        }
    }
}
