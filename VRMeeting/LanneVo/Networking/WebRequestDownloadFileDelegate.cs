/*
 * Callback that receives a finished request, or null, and the download path.
 */
using UnityEngine.Networking;

namespace LanneVo.Networking
{
    public delegate void WebRequestDownloadFileDelegate(UnityWebRequest request, string filePath);
}
