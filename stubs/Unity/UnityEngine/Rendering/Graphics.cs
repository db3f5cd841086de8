// Stand-in for UnityEngine.Graphics (Unity engine): texture copies between the stand-in's held pixel arrays
// (a shader given to Blit is not run; the source is copied, scaled to the destination by nearest pixel).
namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { Copy(source, dest ?? RenderTexture.active); }

        public static void Blit(Texture source, RenderTexture dest, Material mat) { Copy(source, dest ?? RenderTexture.active); }

        /// <summary>
        /// This copies between any two sizes, scaling by nearest pixel, while Unity's CopyTexture
        /// refuses textures whose sizes differ.
        /// </summary>
        public static void CopyTexture(Texture src, Texture dst) { Copy(src, dst); }

        private static void Copy(Texture src, Texture dst)
        {
            if (src == null || dst == null || dst.width == 0 || dst.height == 0) return;
            Color[] to = dst.Pixels();
            Color[] from = src.Pixels();
            for (int y = 0; y < dst.height; y++)
            {
                int sy = src.height * y / dst.height;
                for (int x = 0; x < dst.width; x++)
                {
                    int sx = src.width * x / dst.width;
                    to[y * dst.width + x] = from[sy * src.width + sx];
                }
            }
            Texture2D t2 = dst as Texture2D;
            if (t2 != null) t2.encoded = null;
        }
    }
}
