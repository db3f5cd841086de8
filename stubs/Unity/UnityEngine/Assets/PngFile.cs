// Part of the Unity engine stand-in (no Unity type): reads the size of PNG/JPEG data, decodes non-interlaced PNGs
// (gray and palette of any depth, 8/16-bit RGB, gray+alpha, RGBA) into pixels, and writes PNG files from pixels, for
// Texture2D.LoadImage/GetPixels/EncodeToPNG. JPEG data is kept as bytes only (its pixels stay blank).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    internal static class PngFile
    {
        private static uint[] s_CrcTable;

        /// <summary>Width and height read from a PNG or JPEG header; false for other data.</summary>
        public static bool TryReadSize(byte[] data, out int width, out int height, out bool isPng)
        {
            width = height = 0;
            isPng = false;
            if (data == null) return false;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G'
                && data[12] == (byte)'I' && data[13] == (byte)'H' && data[14] == (byte)'D' && data[15] == (byte)'R')
            {
                width = ReadBigEndian(data, 16);
                height = ReadBigEndian(data, 20);
                isPng = true;
                return width > 0 && height > 0;
            }
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    byte marker = data[i + 1];
                    if (marker == 0xFF) { i++; continue; }
                    if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) { i += 2; continue; }
                    int length = (data[i + 2] << 8) | data[i + 3];
                    bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                    if (startOfFrame)
                    {
                        height = (data[i + 5] << 8) | data[i + 6];
                        width = (data[i + 7] << 8) | data[i + 8];
                        return width > 0 && height > 0;
                    }
                    if (marker == 0xD9 || marker == 0xDA) break;
                    i += 2 + length;
                }
            }
            return false;
        }

        /// <summary>The pixels of a PNG (rows from the bottom, as Unity stores them); null when it cannot be decoded.</summary>
        public static Color[] Decode(byte[] data)
        {
            int width, height;
            bool isPng;
            if (!TryReadSize(data, out width, out height, out isPng) || !isPng) return null;
            int bitDepth = data[24], colorType = data[25], interlace = data[28];
            // Interlaced PNGs give null in this stub, unlike Unity's Texture2D.LoadImage, which
            // decodes them.
            if (interlace != 0) return null;
            bool packed = bitDepth < 8;
            if (packed && colorType != 0 && colorType != 3) return null;
            if (!packed && bitDepth != 8 && bitDepth != 16) return null;
            int channels;
            switch (colorType)
            {
                case 0: channels = 1; break;
                case 2: channels = 3; break;
                case 3: channels = 1; break;
                case 4: channels = 2; break;
                case 6: channels = 4; break;
                default: return null;
            }
            var idat = new MemoryStream();
            byte[] palette = null, alpha = null;
            int pos = 8;
            while (pos + 8 <= data.Length)
            {
                int length = ReadBigEndian(data, pos);
                string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                if (length < 0 || pos + 12 + length > data.Length) break;
                if (type == "IDAT") idat.Write(data, pos + 8, length);
                else if (type == "PLTE") { palette = new byte[length]; Buffer.BlockCopy(data, pos + 8, palette, 0, length); }
                else if (type == "tRNS") { alpha = new byte[length]; Buffer.BlockCopy(data, pos + 8, alpha, 0, length); }
                else if (type == "IEND") break;
                pos += 12 + length;
            }
            int bpp = packed ? 1 : channels * bitDepth / 8;
            int stride = packed ? (width * bitDepth + 7) / 8 : width * bpp;
            int mask = (1 << Math.Min(bitDepth, 8)) - 1;
            byte[] raw;
            try
            {
                idat.Position = 0;
                using (var z = new ZLibStream(idat, CompressionMode.Decompress))
                using (var outStream = new MemoryStream())
                {
                    z.CopyTo(outStream);
                    raw = outStream.ToArray();
                }
            }
            catch (InvalidDataException)
            {
                return null;
            }
            if (raw.Length < height * (stride + 1)) return null;
            var prev = new byte[stride];
            var cur = new byte[stride];
            var pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
            {
                int rowStart = y * (stride + 1);
                byte filter = raw[rowStart];
                for (int i = 0; i < stride; i++)
                {
                    int x = raw[rowStart + 1 + i];
                    int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                    switch (filter)
                    {
                        case 1: x += a; break;
                        case 2: x += b; break;
                        case 3: x += (a + b) / 2; break;
                        case 4:
                            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                            x += pa <= pb && pa <= pc ? a : (pb <= pc ? b : c);
                            break;
                    }
                    cur[i] = (byte)x;
                }
                int outRow = (height - 1 - y) * width;
                for (int px = 0; px < width; px++)
                {
                    byte[] v = new byte[channels];
                    if (packed)
                    {
                        int bit = px * bitDepth;
                        int sample = (cur[bit / 8] >> (8 - bitDepth - bit % 8)) & mask;
                        v[0] = (byte)(colorType == 0 ? sample * 255 / mask : sample);
                    }
                    else
                    {
                        for (int ch = 0; ch < channels; ch++) v[ch] = cur[px * bpp + ch * (bitDepth / 8)];
                    }
                    Color32 col;
                    switch (colorType)
                    {
                        case 0: col = new Color32(v[0], v[0], v[0], 255); break;
                        case 2: col = new Color32(v[0], v[1], v[2], 255); break;
                        case 3:
                            int idx = v[0];
                            byte pr = 0, pg = 0, pbv = 0;
                            if (palette != null && idx * 3 + 2 < palette.Length) { pr = palette[idx * 3]; pg = palette[idx * 3 + 1]; pbv = palette[idx * 3 + 2]; }
                            col = new Color32(pr, pg, pbv, alpha != null && idx < alpha.Length ? alpha[idx] : (byte)255);
                            break;
                        case 4: col = new Color32(v[0], v[0], v[0], v[1]); break;
                        default: col = new Color32(v[0], v[1], v[2], v[3]); break;
                    }
                    pixels[outRow + px] = col;
                }
                byte[] t = prev; prev = cur; cur = t;
            }
            return pixels;
        }

        private static int ReadBigEndian(byte[] d, int at)
        {
            return (d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3];
        }

        /// <summary>An 8-bit RGBA PNG of the pixels (rows from the bottom, as Unity stores them).</summary>
        public static byte[] Encode(int width, int height, Color[] pixels)
        {
            width = Math.Max(1, width);
            height = Math.Max(1, height);
            byte[] raw = new byte[height * (width * 4 + 1)];
            int o = 0;
            for (int y = height - 1; y >= 0; y--)
            {
                raw[o++] = 0;
                for (int x = 0; x < width; x++)
                {
                    int i = y * width + x;
                    Color32 c = pixels != null && i < pixels.Length ? (Color32)pixels[i] : new Color32(0, 0, 0, 0);
                    raw[o++] = c.r; raw[o++] = c.g; raw[o++] = c.b; raw[o++] = c.a;
                }
            }
            byte[] compressed;
            using (var ms = new MemoryStream())
            {
                using (var z = new ZLibStream(ms, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
                compressed = ms.ToArray();
            }
            using (var png = new MemoryStream())
            {
                png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                byte[] ihdr = new byte[13];
                WriteBigEndian(ihdr, 0, width);
                WriteBigEndian(ihdr, 4, height);
                ihdr[8] = 8;
                ihdr[9] = 6;
                WriteChunk(png, "IHDR", ihdr);
                WriteChunk(png, "IDAT", compressed);
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        private static void WriteBigEndian(byte[] d, int at, int v)
        {
            d[at] = (byte)(v >> 24); d[at + 1] = (byte)(v >> 16); d[at + 2] = (byte)(v >> 8); d[at + 3] = (byte)v;
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4];
            WriteBigEndian(len, 0, data.Length);
            s.Write(len, 0, 4);
            byte[] body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            Buffer.BlockCopy(data, 0, body, 4, data.Length);
            s.Write(body, 0, body.Length);
            byte[] crc = new byte[4];
            WriteBigEndian(crc, 0, (int)Crc(body));
            s.Write(crc, 0, 4);
        }

        private static uint Crc(byte[] data)
        {
            if (s_CrcTable == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                s_CrcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in data) crc = s_CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }
    }
}
