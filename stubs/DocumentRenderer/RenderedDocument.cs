// Stand-in for the PDF/slide renderer the meeting web service turns documents into page images with.
// It reads how many pages (PDF) or slides (PPTX) a file has, keeps the page number shown (1-based, as the
// program's PageIndex), and renders a page as a plain white PNG of the requested size: no page content is drawn.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace DocumentRenderer
{
    public class RenderedDocument
    {
        public string FilePath { get; }
        public int PageCount { get; }
        public int PageIndex { get; private set; } = 1;

        private RenderedDocument(string filePath, int pageCount)
        {
            FilePath = filePath;
            PageCount = pageCount;
        }

        public static RenderedDocument Open(string filePath)
        {
            string ext = Path.GetExtension(filePath).ToLowerInvariant();
            int count;
            if (ext == ".pdf")
            {
                // Page objects are "/Type /Page" (the page tree nodes are "/Type /Pages").
                string text = Encoding.Latin1.GetString(File.ReadAllBytes(filePath));
                count = Regex.Matches(text, @"/Type\s*/Page(?![a-zA-Z])").Count;
            }
            else if (ext == ".pptx")
            {
                using ZipArchive zip = ZipFile.OpenRead(filePath);
                count = zip.Entries.Count(e => Regex.IsMatch(e.FullName, @"^ppt/slides/slide\d+\.xml$"));
            }
            else
            {
                throw new NotSupportedException("Cannot render " + ext + " files: " + filePath);
            }

            if (count == 0)
                throw new InvalidDataException("No page found in " + filePath);

            return new RenderedDocument(filePath, count);
        }

        // Moves to page inPageIndex (1-based); a page outside the document leaves the page shown unchanged.
        public bool GoToPage(int inPageIndex)
        {
            if (inPageIndex < 1 || inPageIndex > PageCount)
                return false;

            PageIndex = inPageIndex;
            return true;
        }

        public bool NextPage() { return GoToPage(PageIndex + 1); }

        public bool PreviousPage() { return GoToPage(PageIndex - 1); }

        // The page shown, as a white RGB PNG of width x height pixels.
        public byte[] RenderPage(int width, int height)
        {
            byte[] raw = new byte[(width * 3 + 1) * height];
            for (int y = 0; y < height; y++)
            {
                int row = y * (width * 3 + 1);
                raw[row] = 0; // filter: none
                for (int i = 1; i <= width * 3; i++)
                    raw[row + i] = 0xFF;
            }

            using MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;  // bit depth
            header[9] = 2;  // colour type: RGB
            WriteChunk(png, "IHDR", header);
            using (MemoryStream data = new MemoryStream())
            {
                using (ZLibStream z = new ZLibStream(data, CompressionLevel.Fastest, true))
                    z.Write(raw);
                WriteChunk(png, "IDAT", data.ToArray());
            }
            WriteChunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4];
            WriteBigEndian(len, 0, (uint)data.Length);
            s.Write(len);
            byte[] typeAndData = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(typeAndData);
            byte[] crc = new byte[4];
            WriteBigEndian(crc, 0, Crc32(typeAndData));
            s.Write(crc);
        }

        private static void WriteBigEndian(byte[] b, int offset, uint v)
        {
            b[offset] = (byte)(v >> 24);
            b[offset + 1] = (byte)(v >> 16);
            b[offset + 2] = (byte)(v >> 8);
            b[offset + 3] = (byte)v;
        }

        private static uint Crc32(byte[] bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }
    }
}
