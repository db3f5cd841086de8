/*
 * coOwnerIds is one string, not an array, so the caller must pack several co-owners into it; id is
 * a 64-bit model id.
 */
using System;

namespace VRMeeting.Session
{
    /// <summary>
    /// Body of the requests that save a 3D model's state and its co-owners.
    /// </summary>
    [Serializable]
    public class UpdateContentRoomDataCoOwnerIds
    {
        public string roomId;
        public string token;
        public long id;
        public string coOwnerIds;
        public string data;
        public bool isPublishedByRoomCreator;
    }
}
