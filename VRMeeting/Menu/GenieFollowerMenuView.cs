/*
 * Places a menu in front of the user's head and keeps it moving with the camera rig. SetupInitPos
 * and MoveAboveGenie set the position, and each records the offset from the rig.
 * StartToFollowCameraRig records the offset again and turns following on. LateUpdate then puts the
 * menu at the rig's position plus that offset every frame. Only the position follows; the rotation
 * set at placement stays.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// A menu view opened from the genie (the user's menu bar): it is put in front of the user, can be raised above
    /// the genie, and follows the camera rig (keeps its offset to it) while it is open.
    /// </summary>
    public class GenieFollowerMenuView : MenuView
    {
        /// <summary>
        /// Horizontal distance, in world units, from the head to the menu when it is placed.
        /// </summary>
        [SerializeField]
        protected float distanceInFrontOfHead = 0.6f;

        /// <summary>
        /// Added to the current height on each call to MoveAboveGenie, so two calls raise the menu
        /// twice.
        /// </summary>
        [SerializeField]
        protected float heightAboveGenie = 0.25f;

        private bool isFollowingCameraRig;
        /// <summary>
        /// Menu position minus rig position, taken at the last placement; with no rig it is the
        /// menu's world position.
        /// </summary>
        private Vector3 offsetWithCameraRig;

        protected virtual void Awake()
        {
        }

        protected virtual void OnDestroy()
        {
            isFollowingCameraRig = false;
        }

        /// <summary>
        /// Puts the menu in front of the user's head, facing the user, level with the eyes.
        /// </summary>
        public void SetupInitPos()
        {
            Transform head = HeadTransform();
            if (null == head)
            {
                return;
            }
            Vector3 forward = head.forward;
            // Pitch is dropped so the menu stays level. When the horizontal part is shorter than
            // 0.01 (looking almost straight up or down), world forward is used instead.
            forward.y = 0.0f;
            if (forward.sqrMagnitude < 0.0001f)
            {
                forward = Vector3.forward;
            }
            forward.Normalize();
            transform.position = head.position + forward * distanceInFrontOfHead;
            transform.rotation = Quaternion.LookRotation(forward, Vector3.up);
            KeepOffsetWithCameraRig();
        }

        /// <summary>
        /// Raises the menu above the genie so that both can be seen.
        /// </summary>
        public void MoveAboveGenie()
        {
            transform.position = transform.position + Vector3.up * heightAboveGenie;
            KeepOffsetWithCameraRig();
        }

        public void StartToFollowCameraRig()
        {
            KeepOffsetWithCameraRig();
            isFollowingCameraRig = true;
        }

        public void StopToFollowCameraRig()
        {
            isFollowingCameraRig = false;
        }

        /// <summary>
        /// Runs after every Update of the frame, so rig moves made there are already applied.
        /// </summary>
        protected virtual void LateUpdate()
        {
            GameObject rig = CameraRig();
            if (isFollowingCameraRig && null != rig)
            {
                transform.position = rig.transform.position + offsetWithCameraRig;
            }
        }

        private void KeepOffsetWithCameraRig()
        {
            GameObject rig = CameraRig();
            offsetWithCameraRig = transform.position - (null != rig ? rig.transform.position : Vector3.zero);
        }

        private static GameObject CameraRig()
        {
            return null != VRSystem.instance ? VRSystem.instance.CameraRigRoot : null;
        }

        private static Transform HeadTransform()
        {
            if (null != VRSystem.instance && null != VRSystem.instance.HmdManager && null != VRSystem.instance.HmdManager.CameraHeadObj)
            {
                return VRSystem.instance.HmdManager.CameraHeadObj.transform;
            }
            // Falls back to the main camera when the VR head object is missing.
            return null != Camera.main ? Camera.main.transform : null;
        }
    }
}
