/*
 * Serializable record of a converted movie and its playback position, with a helper that builds
 * the stream URL.
 */
using System;

namespace VRMeeting.Data
{
    // A movie file converted to an HLS stream by the media service: the file, the stream's path on the service and
    // where playback stands.
    [Serializable]
    public class MovieHlsData
    {
        public string filename;
        public string underFolder;
        public string hlsFilePath;
        public string hlsUrl;
        public string mediaServiceURL;
        public string assetInfoId;
        public bool is360Video;
        public float totalVideoDuration;
        public long movieStartTime;
        public long currentTime;

        // The stream's address: the media service followed by the stream's path (or the full URL the service answered).
        public string GetHlsFullUrl()
        {
            // An answered hlsUrl wins; without a media service the bare path is used; otherwise
            // slashes are trimmed so exactly one joins them, e.g. "media/" and "/v.m3u8" give
            // "media/v.m3u8".
            if (!string.IsNullOrEmpty(hlsUrl))
                return hlsUrl;
            if (string.IsNullOrEmpty(mediaServiceURL))
                return hlsFilePath;
            return mediaServiceURL.TrimEnd('/') + "/" + (hlsFilePath ?? "").TrimStart('/');
        }
    }
}
