/*
 * Carries a content window GUID with position and rotation as six separate floats rather than as
 * Vector3 or Quaternion values, all fixed at construction.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerUpdateContentWindowTransformEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string guid;
        public readonly float posX;
        public readonly float posY;
        public readonly float posZ;
        /// <summary>
        /// Rotation travels as three floats, with no fourth component, so sender and receiver must
        /// use the same three-value rotation convention.
        /// </summary>
        public readonly float rotX;
        public readonly float rotY;
        public readonly float rotZ;

        public VRMeetingMultiplayerUpdateContentWindowTransformEvent(
            string senderPlayerId,
            string inGuid,
            float inPosX,
            float inPosY,
            float inPosZ,
            float inRotX,
            float inRotY,
            float inRotZ)
            : base(senderPlayerId)
        {
            guid = inGuid;
            posX = inPosX;
            posY = inPosY;
            posZ = inPosZ;
            rotX = inRotX;
            rotY = inRotY;
            rotZ = inRotZ;
        }
    }
}
