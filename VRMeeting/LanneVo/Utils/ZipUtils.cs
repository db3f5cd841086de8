/*
 * A static helper that first creates the destination folder, including any missing parent folders,
 * then extracts the whole archive into it with overwriting turned on.
 */
using System.IO;
using System.IO.Compression;

namespace LanneVo.Utils
{
    public static class ZipUtils
    {
        /// <summary>Extracts a zip archive into a folder, replacing files already there (password-less archives only).</summary>
        public static void UncompressFromZip(string zipPath, string password, string destinationFolder)
        {
            Directory.CreateDirectory(destinationFolder);
            ZipFile.ExtractToDirectory(zipPath, destinationFolder, true);
        }
    }
}
