/*
 * Fetches bytes from a URL and reports success, failure and optional progress through callbacks,
 * with the timeout defaulting to 20.
 */
using System;
namespace LanneVo.AvatarData {
    public interface IDownloadService {
        void DownloadFromUrl(string inUrl, Action<byte[], string> onSucceeded, Action<string> onFailed, int inTimeout = 20, Action<float> progressCallback = null);
    }
}
