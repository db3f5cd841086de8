/*
 * Serializable payload of two strings: the window's guid and its new owner id.
 */
using System;

namespace VRMeeting
{
    // Gives a published window (by guid) a new owner on the meeting web service
    [Serializable]
    public class UpdateContentWindowOwnerIdInputData
    {
        public string guid;
        public string ownerId;
    }
}
