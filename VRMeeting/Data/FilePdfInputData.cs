/*
 * Serializable so JsonUtility can write it; one type serves both the page request and the
 * share-state update, so fields a call does not set keep their defaults (0, false, null).
 */
using System;

namespace VRMeeting.Data
{
    // A PDF page asked of (or a PDF's share state told to) the meeting web service: the file, the page, how the
    // page is moved and scaled in its window, whether it is shared, the asking user and the client version.
    [Serializable]
    public class FilePdfInputData
    {
        public string token;
        public string filepath;
        public string underFolder;
        public string Uid;
        public int PageIndex;
        public float moveX;
        public float moveY;
        public float scale;
        public bool IsShare;
        public string version;
    }
}
