/*
 * Adds three public string fields to the base owner id. Being public, they are written by the
 * base's ToJsonString and copied back by its reflective FromJson without any extra code.
 */
using System;

namespace VRMeeting.Multiplayer
{
    // The movie played from the RTSP server: file, folder and stream address.
    [Serializable]
    public class VRMeetingCurrentMovieFileRtspState : IVRMeetingCurrentMeeetingStateBase
    {
        public string movieFileFileId;
        public string movieFileUnderFolder;
        public string movieFileUrl;

        public VRMeetingCurrentMovieFileRtspState()
        {
        }

        public VRMeetingCurrentMovieFileRtspState(string inOwnerId, string inFileId, string inUnderFolder, string inUrl) : base(inOwnerId)
        {
            movieFileFileId = inFileId;
            movieFileUnderFolder = inUnderFolder;
            movieFileUrl = inUrl;
        }
    }
}
