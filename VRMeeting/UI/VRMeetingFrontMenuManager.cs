/*
 * Provides a scene-wide singleton that works out where a menu should sit in front of the headset
 * and turns the menu to face away from the head. The head transform comes from VRSystem's HMD
 * manager. When any part of that chain is missing, a fixed point at height 1.6 stands in for the
 * head. MoveInFrontOfPlayerWithDelay applies the position and the rotation at once, with no
 * waiting.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting.UI
{
    /// <summary>
    /// Places menus in front of the player: at a distance along the head's horizontal forward direction, at head height.
    /// </summary>
    public class VRMeetingFrontMenuManager : MonoBehaviour
    {
        private static VRMeetingFrontMenuManager _instance;

        public static VRMeetingFrontMenuManager instance
        {
            get
            {
                // Searches the scene when no instance has run Awake yet, so callers that run
                // before this object's Awake still find it.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<VRMeetingFrontMenuManager>();
                }
                return _instance;
            }
        }

        private void Awake()
        {
            _instance = this;
        }

        private void OnDestroy()
        {
            // Only the current instance clears the field, so destroying a second copy does not
            // wipe out the live one.
            if (_instance == this)
            {
                _instance = null;
            }
        }

        public Vector3 GetCurrentInFrontOfPlayerPosition(float distance)
        {
            Transform head = Head();
            if (head == null)
            {
                return new Vector3(0, 1.6f, distance);
            }
            // For example, a head at (0,1.6,0) looking down at 45° along +z with distance 2 gives
            // (0,1.6,2), because the pitch is removed before scaling.
            return head.position + HorizontalForward(head) * distance;
        }

        /// <summary>The point a menu at menuTransform looks at so that it faces the player.</summary>
        public Vector3 GetCurrentInFrontOfPlayerLookAtPosition(Transform menuTransform)
        {
            Transform head = Head();
            Vector3 headPos = head != null ? head.position : new Vector3(0, 1.6f, 0);
            // Mirrors the head through the menu: the target lies as far beyond the menu as the
            // head is in front of it, so LookAt points the menu's forward axis away from the
            // player.
            return menuTransform.position + (menuTransform.position - headPos);
        }

        /// <summary>
        /// Moves the menu in front of the player now. Menus that follow the head call it each frame and may shift it
        /// after the call (the private talk menu adds its height offset).
        /// </summary>
        public void MoveInFrontOfPlayerWithDelay(Transform menuTransform, float distance)
        {
            menuTransform.position = GetCurrentInFrontOfPlayerPosition(distance);
            menuTransform.LookAt(GetCurrentInFrontOfPlayerLookAtPosition(menuTransform));
        }

        private static Transform Head()
        {
            if (VRSystem.instance == null || VRSystem.instance.HmdManager == null || VRSystem.instance.HmdManager.CameraHeadObj == null)
            {
                return null;
            }
            return VRSystem.instance.HmdManager.CameraHeadObj.transform;
        }

        private static Vector3 HorizontalForward(Transform head)
        {
            Vector3 forward = head.forward;
            forward.y = 0;
            // Looking straight up or down flattens to a zero vector; world forward is used then,
            // so a zero vector is never normalized.
            return forward.sqrMagnitude > 0 ? forward.normalized : Vector3.forward;
        }
    }
}
