namespace VRMeeting.Data
{
    /// <summary>
    /// The body of a file request to the meeting web service: the room token, the file and the folder it is under.
    /// </summary>
    [System.Serializable]
    public class FileAndTokenData
    {
        public string token;
        public string filepath;
        public string underFolder;
    }
}
