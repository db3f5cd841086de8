// Stand-in for TriLib.FileUtils (TriLib 1.x model loader): file name helpers of the loader.
using System.IO;

namespace TriLib
{
    public static class FileUtils
    {
        /// <summary>The file's extension with its dot (".obj"), as the loader picks a format by it.</summary>
        public static string GetFileExtension(string filename)
        {
            return Path.GetExtension(filename);
        }
    }
}
