/*
 * Callback that receives downloaded bytes (null when saved to a file) and the file path.
 */
namespace LanneVo.Networking
{
    public delegate void WebRequestDownloadCompleteDelegate(byte[] data, string landingPath);
}
