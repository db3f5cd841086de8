/*
 * Adds three public string fields to the base owner id. Being public, they are serialized by the
 * base's ToJsonString and restored by its reflective FromJson.
 */
using System;

namespace VRMeeting.Multiplayer
{
    // The presentation streamed from the RTSP server: file, folder and stream address.
    [Serializable]
    public class VRMeetingCurrentPresentationRtspState : IVRMeetingCurrentMeeetingStateBase
    {
        public string presentationFileId;
        public string presentationUnderFolder;
        public string presentationUrl;

        public VRMeetingCurrentPresentationRtspState()
        {
        }

        public VRMeetingCurrentPresentationRtspState(string inOwnerId, string inFileId, string inUnderFolder, string inUrl) : base(inOwnerId)
        {
            presentationFileId = inFileId;
            presentationUnderFolder = inUnderFolder;
            presentationUrl = inUrl;
        }
    }
}
