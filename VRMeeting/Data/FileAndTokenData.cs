/*
 * Serializable request body of four strings, sent to the meeting web service to name one cloud
 * storage file.
 */
using System;

namespace VRMeeting.Data
{
    // Names a file of the user's cloud storage for the meeting web service: the room token, the file's path (its
    // name) and folder; the viveport id says whose storage is listed.
    [Serializable]
    public class FileAndTokenData
    {
        public string token;
        public string filepath;
        public string underFolder;
        public string viveportId;
    }
}
