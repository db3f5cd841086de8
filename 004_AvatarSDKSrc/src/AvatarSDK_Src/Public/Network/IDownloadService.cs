using System;
namespace LanneVo.AvatarData {
    public interface IDownloadService {
        void DownloadFromUrl(string inUrl, Action<byte[], string> downloadSuccess, Action<string> downloadFailed, int inTimeout = 20, Action<float> progressCallback = null);
    }
}
