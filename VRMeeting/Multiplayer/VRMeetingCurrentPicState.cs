/*
 * Adds file id, folder and blob info to the base owner id. Being public, they take part in the
 * base's JSON round trip.
 */
using System;
using VRMeeting.Events.UI;

namespace VRMeeting.Multiplayer
{
    // The picture shown on a big screen: file, folder and where its blobs are.
    [Serializable]
    public class VRMeetingCurrentPicState : IVRMeetingCurrentMeeetingStateBase
    {
        public string picFileId;
        public string picFileFolder;
        public FileOpUiEvents.FileBlobInfoData picBlobInfo;

        public VRMeetingCurrentPicState()
        {
        }

        public VRMeetingCurrentPicState(string inOwnerId, string inFileId, string inFolder, FileOpUiEvents.FileBlobInfoData inBlobInfo) : base(inOwnerId)
        {
            picFileId = inFileId;
            picFileFolder = inFolder;
            picBlobInfo = inBlobInfo;
        }

        /// <summary>
        /// Read-only accessors over public fields, so code can still write the fields directly.
        /// </summary>
        public string PicFileId { get { return picFileId; } }
        public string PicFileFolder { get { return picFileFolder; } }
        public FileOpUiEvents.FileBlobInfoData PicBlobInfo { get { return picBlobInfo; } }
    }
}
