using System;
using System.Collections.Generic;

namespace VRMeeting.Data
{
    // A presentation the meeting web service made into one HLS stream of all its slides: each slide starts at a time
    // of the stream (after its transition), has its own image url and its speaker notes. pageIndex is 1-based.
    [Serializable]
    public class PptHlsData
    {
        [Serializable]
        public class PageInfo
        {
            public float transitionStartTime;
            public float pageStartTime;
            public string url;
            public string comments;
        }

        public string mediaServiceURL;
        public string hlsFilePath;
        public string hlsUrl;
        public int screenIndex;
        public int pageIndex = 1;
        public float playerSeekPosition;
        public float currentAndChangePageDuration;
        public PageInfo[] pageInfos;

        // The slides by page number, made from pageInfos by PostProcess (JsonUtility does not read dictionaries).
        [NonSerialized]
        public Dictionary<int, PageInfo> Pages = new Dictionary<int, PageInfo>();

        public void PostProcess()
        {
            Pages = new Dictionary<int, PageInfo>();

            if (null == pageInfos)
                return;

            for (int i = 0; i < pageInfos.Length; i++)
                Pages[i + 1] = pageInfos[i];
        }

        public string GetHlsFullUrl()
        {
            if (!string.IsNullOrEmpty(hlsUrl))
                return hlsUrl;

            return (mediaServiceURL ?? string.Empty) + (hlsFilePath ?? string.Empty);
        }
    }
}
