using System;

namespace VRMeeting.Data
{
    // A presentation converted to an HLS stream (one segment a slide) as the meeting web service keeps it: screen,
    // file, page, and where the player stands in the stream.
    [Serializable]
    public class PptHlsData
    {
        public int screenIndex;
        public string filename;
        public string underFolder;
        public string hlsFilePath;
        public string mediaServiceURL;
        public int pageIndex;
        public float playerSeekPosition;
        public float currentAndChangePageDuration;

        // Pages count from 1 (the content window's rule): an answer without a page shows the first one.
        public void PostProcess()
        {
            if (pageIndex < 1)
                pageIndex = 1;
        }
    }
}
