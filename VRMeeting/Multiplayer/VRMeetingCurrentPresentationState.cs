/*
 * Adds file id, folder and page number to the base owner id. Being public fields, they take part
 * in the base's JSON round trip.
 */
using System;

namespace VRMeeting.Multiplayer
{
    // The presentation shown from picture pages: file, folder and page.
    [Serializable]
    public class VRMeetingCurrentPresentationState : IVRMeetingCurrentMeeetingStateBase
    {
        public string presentationFileId;
        public string presentationUnderFolder;
        public int presentationPage;

        public VRMeetingCurrentPresentationState()
        {
        }

        public VRMeetingCurrentPresentationState(string inOwnerId, string inFileId, string inUnderFolder, int inPage) : base(inOwnerId)
        {
            presentationFileId = inFileId;
            presentationUnderFolder = inUnderFolder;
            presentationPage = inPage;
        }
    }
}
