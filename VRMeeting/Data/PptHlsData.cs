/*
 * Holds one screen's presentation stream as parsed from the web service; PostProcess then fixes
 * the page number and indexes pageInfos into Pages. Call PostProcess after every parse, since
 * parsing never fills Pages.
 */
using System;
using System.Collections.Generic;

namespace VRMeeting.Data
{
    // A presentation converted to an HLS stream (one segment a slide) as the meeting web service keeps it: screen,
    // file, page, and where the player stands in the stream.
    [Serializable]
    public class PptHlsData
    {
        // A slide: when its transition and the slide itself start in the stream, its image and its speaker notes.
        [Serializable]
        public class PageInfo
        {
            public float transitionStartTime;
            public float pageStartTime;
            public string url;
            public string comments;
        }

        public int screenIndex;
        public string filename;
        public string underFolder;
        public string hlsFilePath;
        public string mediaServiceURL;
        public string hlsUrl;
        public int pageIndex;
        public float playerSeekPosition;
        public float currentAndChangePageDuration;
        public PageInfo[] pageInfos;

        // The slides by page number (from 1), made from pageInfos by PostProcess (JsonUtility reads no dictionaries).
        [NonSerialized]
        public Dictionary<int, PageInfo> Pages = new Dictionary<int, PageInfo>();

        // Pages count from 1 (the content window's rule): an answer without a page shows the first one.
        public void PostProcess()
        {
            // A missing or non-positive page becomes 1, so 0 or -3 both show the first slide.
            if (pageIndex < 1)
                pageIndex = 1;

            // Rebuilt from scratch on each call, so repeated calls never leave stale slides; a
            // null pageInfos yields an empty map.
            Pages = new Dictionary<int, PageInfo>();
            if (null != pageInfos)
            {
                // Keys are shifted by one: pageInfos[0] becomes Pages[1], pageInfos[2] becomes
                // Pages[3].
                for (int i = 0; i < pageInfos.Length; i++)
                    Pages[i + 1] = pageInfos[i];
            }
        }

        // The stream's address: the full URL the service answered, else the media service followed by the stream's path.
        public string GetHlsFullUrl()
        {
            // Same rule as the movie data: answered URL, else bare path, else service and path
            // joined by one slash.
            if (!string.IsNullOrEmpty(hlsUrl))
                return hlsUrl;
            if (string.IsNullOrEmpty(mediaServiceURL))
                return hlsFilePath;
            return mediaServiceURL.TrimEnd('/') + "/" + (hlsFilePath ?? "").TrimStart('/');
        }
    }
}
