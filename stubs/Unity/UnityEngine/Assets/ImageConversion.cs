// Stand-in for UnityEngine.ImageConversion (Unity engine): PNG/JPEG load and PNG encode for Texture2D.
// LoadImage keeps the bytes and takes the size from the image header (a PNG is decoded when its pixels are read);
// EncodeToPNG gives the kept PNG bytes, or a valid PNG of the texture's pixels.
namespace UnityEngine
{
    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
        {
            int w, h;
            bool isPng;
            if (tex == null || !PngFile.TryReadSize(data, out w, out h, out isPng))
            {
                if (tex != null)
                {
                    // Unity shows the red-and-white "missing" texture for bad data: an 8x8 placeholder here.
                    tex.SetSize(8, 8);
                    tex.encoded = null;
                }
                return false;
            }
            // markNonReadable is ignored here; in Unity, true makes the texture non-readable.
            tex.SetSize(w, h);
            tex.pixels = null;
            tex.encoded = (byte[])data.Clone();
            tex.encodedIsPng = isPng;
            return true;
        }

        public static bool LoadImage(this Texture2D tex, byte[] data) { return LoadImage(tex, data, false); }

        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            // Unity re-encodes from the pixels; here the loaded PNG bytes come back unchanged.
            if (tex.encoded != null && tex.encodedIsPng) return (byte[])tex.encoded.Clone();
            return PngFile.Encode(tex.width, tex.height, tex.pixels);
        }

        /// <summary>The kept JPEG bytes; otherwise the image as PNG (the stand-in has no JPEG encoder).</summary>
        public static byte[] EncodeToJPG(this Texture2D tex, int quality)
        {
            if (tex.encoded != null && !tex.encodedIsPng) return (byte[])tex.encoded.Clone();
            return EncodeToPNG(tex);
        }
    }
}
