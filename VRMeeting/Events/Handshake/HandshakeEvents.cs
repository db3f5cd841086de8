/*
 * Carries a touch state and a hand for handshake sync; the constructor maps LeftHandCollider to
 * LEFT and every other collider type, not only a right-hand one, to RIGHT.
 */
using VRMeeting.AvatarCollider;

namespace VRMeeting.Events.Handshake
{
    public class HandshakeSyncEvent
    {
        public readonly CommonComponent.Hand touchHand;
        public readonly TouchState touchState;

        public HandshakeSyncEvent(AvatarColliderType colliderType, TouchState touchState)
        {
            touchHand = (colliderType == AvatarColliderType.LeftHandCollider) ? CommonComponent.Hand.LEFT : CommonComponent.Hand.RIGHT;
            this.touchState = touchState;
        }
    }
}
