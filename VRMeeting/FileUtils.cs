/*
 * Returns a path's extension with its leading dot, and answers a null or empty path with an empty
 * string instead of passing it to Path.GetExtension.
 */
using System.IO;

namespace VRMeeting
{
    /// <summary>
    /// File name helpers.
    /// </summary>
    public static class FileUtils
    {
        /// <summary>The file's extension with its dot (".obj"), empty when it has none.</summary>
        public static string GetFileExtension(string path)
        {
            return string.IsNullOrEmpty(path) ? string.Empty : Path.GetExtension(path);
        }
    }
}
