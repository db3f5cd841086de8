// Stand-in for UnityEngine.RenderTexture (Unity engine): a render target as plain data (size, format, held pixels).
using System.Collections.Generic;

namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        private static readonly List<RenderTexture> s_Pool = new List<RenderTexture>();

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            SetSize(width, height);
            this.depth = depth;
            this.format = format;
        }

        // A blank placeholder (for references a scene would have wired).
        internal RenderTexture() : this(2, 2, 0, RenderTextureFormat.Default)
        {
        }

        public static RenderTexture active { get; set; }

        public override int width { get { return m_Width; } set { SetSize(value, m_Height); } }
        public override int height { get { return m_Height; } set { SetSize(m_Width, value); } }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; } = true;
        public int antiAliasing { get; set; } = 1;
        public bool enableRandomWrite { get; set; }

        /// <summary>
        /// Allocates nothing and always reports success; in Unity, Create can fail and return
        /// false.
        /// </summary>
        public bool Create()
        {
            return true;
        }

        public void Release()
        {
            pixels = null;
        }

        /// <summary>
        /// An empty body: no mip levels are made here, unlike Unity.
        /// </summary>
        public void GenerateMips() { }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            lock (s_Pool)
            {
                for (int i = 0; i < s_Pool.Count; i++)
                {
                    RenderTexture rt = s_Pool[i];
                    if (rt.width == width && rt.height == height && rt.depth == depthBuffer && rt.format == format)
                    {
                        s_Pool.RemoveAt(i);
                        return rt;
                    }
                }
            }
            var created = new RenderTexture(width, height, depthBuffer, format);
            created.Create();
            return created;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp == null) return;
            temp.pixels = null;
            lock (s_Pool) if (!s_Pool.Contains(temp)) s_Pool.Add(temp);
        }
    }
}
