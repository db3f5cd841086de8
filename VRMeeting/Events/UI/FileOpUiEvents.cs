/*
 * The serializable classes nest the way the file list JSON does: ShowFileListEvent holds
 * SingleFileData entries, and each entry has a FileBlobInfoData listing BlobInfo entries per
 * location. GetBlobUrl picks one entry's url for a region key. DownloadFileBtnClickEvent is not
 * serializable and holds three strings.
 */
using System;

namespace VRMeeting.Events.UI
{
    // File operations of the content-window file browser: the cloud file list the meeting web service answers
    // (JSON, read by JsonUtility) and the download request a displayer raises.
    public static class FileOpUiEvents
    {
        /// <summary>
        /// Field names must match the JSON keys, because JsonUtility maps public fields by name.
        /// </summary>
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

            // The blob url of the given region (area key), else the first one.
            public string GetBlobUrl(string inRegionKey)
            {
                // A missing or empty list gives an empty string.
                if (null == blobServiceURL || blobServiceURL.Length == 0)
                    return string.Empty;

                for (int i = 0; i < blobServiceURL.Length; i++)
                {
                    // Exact, case-sensitive match on location; null entries are skipped.
                    if (null != blobServiceURL[i] && blobServiceURL[i].location == inRegionKey)
                        return blobServiceURL[i].url;
                }
                // With no match it falls back to the first entry: key "eu" with locations "us" and
                // "jp" returns the "us" url.
                return null != blobServiceURL[0] ? blobServiceURL[0].url : string.Empty;
            }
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
            public string category;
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
