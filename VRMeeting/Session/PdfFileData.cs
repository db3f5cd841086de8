/*
 * Plain fields and no logic; one record describes the PDF on the screen named by screenIndex, and
 * PdfFileDataForAllScreens gathers one record per screen.
 */
using System;
using VRMeeting.Events.UI;

namespace VRMeeting.Session
{
    // The PDF shared in the content room as the meeting web service keeps it: owner, file, page and view, and the
    // blob address of each rendered page.
    [Serializable]
    public class PdfFileData
    {
        public string ownerId;
        public int screenIndex;
        public string filename;
        public string underFolder;
        public int pageIndex;
        public float moveX;
        public float moveY;
        public float scale;
        public FileOpUiEvents.BlobInfo[] blobServiceURL;
    }
}
