using System;

namespace VRMeeting.Data
{
    // A movie file the meeting web service made into an HLS stream: where the stream is, how long it is, when its
    // shared playback started and where it is now.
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
        public double currentTime;

        // The address of the stream: the url the service gave, else the stream file under the media service.
        public string GetHlsFullUrl()
        {
            if (!string.IsNullOrEmpty(hlsUrl))
                return hlsUrl;

            return (mediaServiceURL ?? string.Empty) + (hlsFilePath ?? string.Empty);
        }

        public override string ToString()
        {
            return "filename : " + filename + ", underFolder : " + underFolder + ", url : " + GetHlsFullUrl() + ", is360Video : " + is360Video +
                ", duration : " + totalVideoDuration + ", movieStartTime : " + movieStartTime + ", currentTime : " + currentTime;
        }
    }
}
