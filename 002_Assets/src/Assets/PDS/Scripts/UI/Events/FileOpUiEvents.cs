using System;

namespace VRMeeting.Events.UI
{
    // File operations of the content-window file browser: the cloud file list the meeting web service answers
    // (JSON, read by JsonUtility) and the download request a displayer raises.
    public static class FileOpUiEvents
    {
        [Serializable]
        public class BlobInfo
        {
            public int idx;
            public string url;
            public string location;

            public string Url { get { return url; } }
        }

        [Serializable]
        public class FileBlobInfoData
        {
            public BlobInfo[] blobServiceURL;
            public string cdnServiceURL;
            public string[] cdnURLForPlatforms;
        }

        [Serializable]
        public class SingleFileData
        {
            public string name;
            public string underFolder;
            public long size;
            public long lastWriteTimeStamp;
            public bool is360Video;
            public FileBlobInfoData blobData;
        }

        [Serializable]
        public class ShowFileListEvent
        {
            public SingleFileData[] files;
        }

        public class DownloadFileBtnClickEvent
        {
            public string filename;
            public string underFolder;
            public string landingPath;
        }
    }
}
