/*
 * Carries the end of a remote drag on a content window: the window guid, the hand that let go, and
 * the window's final position and rotation as six readonly floats copied in from the constructor.
 */
using UnityEngine;
using CommonComponent;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerEndDragContentWindowEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string guid;
        public readonly Hand handId;
        /// <summary>
        /// Position and rotation are sent as separate floats rather than Unity vectors, so a
        /// receiver must rebuild them itself.
        /// </summary>
        public readonly float posX;
        public readonly float posY;
        public readonly float posZ;
        public readonly float rotX;
        public readonly float rotY;
        public readonly float rotZ;

        /// <summary>
        /// Each in-prefixed parameter is copied to the field of the same role in order, so the pos
        /// and rot arguments must be given as x, y, z.
        /// </summary>
        public VRMeetingMultiplayerEndDragContentWindowEvent(
            string senderPlayerId, 
            string inGuid, 
            Hand inHand, 
            float inPosX, 
            float inPosY, 
            float inPosZ, 
            float inRotX, 
            float inRotY, 
            float inRotZ)
            : base(senderPlayerId)
        {
            guid = inGuid;
            handId = inHand;
            posX = inPosX;
            posY = inPosY;
            posZ = inPosZ;
            rotX = inRotX;
            rotY = inRotY;
            rotZ = inRotZ;
        }
    }
}
