/*
 * Places a remote player's screen capture object on that player's hand each frame. The viewing
 * device sets TargetUserID, TargetHand and the mesh's local pose. Update then reads that player's
 * pose from the multiplayer avatar manager and copies the chosen controller's position and
 * rotation onto this transform. Nothing moves until TargetUserID is set and a pose is available.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Multiplayer;

namespace VRMeeting.ScreenCapture.NetworkView
{
    public class ScreenCaptureNetworkViewController : MonoBehaviour
    {
        #region private Fields

        [SerializeField]
        private GameObject NetworkMesh;

        [SerializeField]
        private GameObject meshForPc;

        [SerializeField]
        private GameObject meshForMobile;

        private string targetUserID = string.Empty;

        private Hand targetHand;

        private TransformData rigData;

        private TransformData hmdData;

        private TransformData leftControllerData;

        private TransformData rightControllerData;

        #endregion

        #region public Fields

        public string TargetUserID
        {
            get
            {
                return targetUserID;
            }
            set
            {
                targetUserID = value;
            }
        }

        public Hand TargetHand
        {
            get
            {
                return targetHand;
            }
            set
            {
                targetHand = value;
            }
        }

        /// <summary>
        /// Sets only the child mesh's offset from this object, so the offset survives the per-frame
        /// hand tracking applied to the root transform.
        /// </summary>
        public Vector3 MeshLocalPosition
        {
            set
            {
                if (NetworkMesh == null)
                {
                    Debug.LogError("[ScreenCaptureNetworkViewController] fail to set mesh position");
                    return;
                }
                NetworkMesh.transform.localPosition = value;
            }
        }

        /// <summary>
        /// The value is Euler angles in degrees, converted with Quaternion.Euler.
        /// </summary>
        public Vector3 MeshLocalRotation
        {
            set
            {
                if (NetworkMesh == null)
                {
                    Debug.LogError("[ScreenCaptureNetworkViewController] fail to set mesh rotation");
                    return;
                }
                NetworkMesh.transform.localRotation = Quaternion.Euler(value);
            }
        }

        #endregion

        #region private Methods

        /// <summary>
        /// Keeps the PC mesh and destroys the mobile one, so meshForMobile refers to a destroyed
        /// object afterwards.
        /// </summary>
        private void Awake()
        {
            meshForPc.SetActive(true);
            meshForMobile.SetActive(false);
            Destroy(meshForMobile);
        }

        private void Update()
        {
            if (string.IsNullOrEmpty(targetUserID))
            {
                return;
            }
            // When the avatar manager has no pose for this user, the object stays at its last
            // pose.
            if (!VRMeetingMultiplayerAvatarManager.instance.GetOtherPlayerPose(targetUserID, out rigData, out hmdData, out leftControllerData, out rightControllerData))
            {
                return;
            }
            if (targetHand == Hand.RIGHT)
            {
                if (rightControllerData == null)
                {
                    return;
                }
                transform.position = rightControllerData.position;
                transform.rotation = rightControllerData.rotation;
            }
            else
            {
                // Any hand value other than RIGHT or LEFT leaves the object where it is.
                if (targetHand != Hand.LEFT)
                {
                    return;
                }
                if (leftControllerData == null)
                {
                    return;
                }
                transform.position = leftControllerData.position;
                transform.rotation = leftControllerData.rotation;
            }
        }

        #endregion
    }
}
