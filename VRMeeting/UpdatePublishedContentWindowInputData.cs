/*
 * Serializable flat record made only of public strings, one flag and floats, with no nested
 * objects.
 */
using System;

namespace VRMeeting
{
    // A published content window as sent to the meeting web service to add, update or delete it: the window's data
    // (owner, co-owners, type, what it shows, where it is) with the room it belongs to and the client version.
    [Serializable]
    public class UpdatePublishedContentWindowInputData
    {
        public string guid;
        public string ownerId;
        public string ownerName;
        /// <summary>
        /// A single string carries all co-owner ids together.
        /// </summary>
        public string coOwnerIds;
        public string contentType;
        public string genericData;
        public string extraData;
        public string belongRoomToken;
        public bool isPublishedByRoomCreator;

        /// <summary>
        /// The transform is sent as nine plain floats, giving position, Euler rotation and scale
        /// one axis at a time, instead of as Vector3 values.
        /// </summary>
        public float posX;
        public float posY;
        public float posZ;
        public float rotEulerX;
        public float rotEulerY;
        public float rotEulerZ;
        public float scaleX;
        public float scaleY;
        public float scaleZ;
        public string version;
    }
}
