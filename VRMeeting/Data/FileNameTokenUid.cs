/*
 * Serializable request body; PageIndex picks the page and Uid the user opening the file.
 */
using System;

namespace VRMeeting.Data
{
    // A file opened page by page (slides, movie) by one user: room token, file, folder, the user's id and the page.
    [Serializable]
    public class FileNameTokenUid
    {
        public string token;
        public string filepath;
        public string underFolder;
        public string Uid;
        public int PageIndex;
    }
}
