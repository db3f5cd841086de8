/*
 * A component that keeps two empty dummy transforms, one under each of the avatar's hand
 * controllers, for a handshake partner's hand, and destroys them along with itself.
 * HandshakeMatchData carries the data of one matched handshake.
 */
using UnityEngine;

namespace VRMeeting.AvatarCollider
{
    /// <summary>
    /// Handshake between the local avatar and another user's avatar.
    /// </summary>
    public class VRMeetingAvatarHandshakeController : MonoBehaviour
    {
        /// <summary>
        /// A matched handshake: the touching collider, the other user, and whether the local user leads it.
        /// </summary>
        public class HandshakeMatchData
        {
            public AvatarColliderType colliderType;
            public string otherUserId;
            public bool isMaster;
        }

        public Transform LeftHandshakeDummyTrans { get; private set; }
        public Transform RightHandshakeDummyTrans { get; private set; }

        // The dummies another user's hand is put on during a handshake: children of the avatar's controllers.
        public void SetHandshakeDummies(Transform leftController, Transform rightController)
        {
            // Passing false keeps a zero local position and rotation, so each dummy starts exactly
            // on its controller.
            LeftHandshakeDummyTrans = new GameObject("LeftHandshakeDummy").transform;
            LeftHandshakeDummyTrans.SetParent(leftController, false);
            RightHandshakeDummyTrans = new GameObject("RightHandshakeDummy").transform;
            RightHandshakeDummyTrans.SetParent(rightController, false);
        }

        private void OnDestroy()
        {
            // The dummies are children of the controllers, not of this object, so without these
            // destroys they would outlive it. The null checks cover dummies that were never made
            // or are already gone.
            if (LeftHandshakeDummyTrans != null)
            {
                Destroy(LeftHandshakeDummyTrans.gameObject);
            }
            if (RightHandshakeDummyTrans != null)
            {
                Destroy(RightHandshakeDummyTrans.gameObject);
            }
        }
    }
}
