/*
 * Places menus relative to the headset camera. Positions use the head's forward direction
 * flattened onto the horizontal plane, and rotations look along the direction from head to menu,
 * so the menu's forward points away from the viewer. MoveInFrontOfPlayer combines the two.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// Placing menus around the player's head.
    /// </summary>
    public static class MenuUtil
    {
        /// <summary>
        /// Offset from the head to the point the given distance straight ahead of the player (level with the head).
        /// </summary>
        public static Vector3 GetPlayerFrontRelativePosition(float distance)
        {
            Vector3 forward = VRSystem.instance.HmdManager.CameraHeadObj.transform.forward;
            // Dropping the vertical part keeps the menu level with the head when the user looks up
            // or down.
            forward.y = 0f;
            // Looking almost straight up or down leaves nearly no horizontal part, so world
            // forward is used instead of normalizing a near-zero vector. Example: forward (0, 0.6,
            // 0.8) flattens to (0, 0, 0.8) and normalizes to (0, 0, 1), which is then scaled by
            // distance.
            if (forward.sqrMagnitude < 1e-6f)
            {
                forward = Vector3.forward;
            }
            return forward.normalized * distance;
        }

        /// <summary>
        /// Turns the menu so that it faces the player: its forward axis points away from the head.
        /// </summary>
        public static void FaceHmd(Transform menu, Vector3 up)
        {
            Vector3 fromHead = menu.position - VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
            // Removing the part along up makes the menu turn only about that axis, so it stays
            // upright.
            fromHead -= Vector3.Project(fromHead, up);
            // When the menu is directly above or below the head no direction is left, and the
            // rotation is not changed.
            if (fromHead.sqrMagnitude > 1e-6f)
            {
                menu.rotation = Quaternion.LookRotation(fromHead, up);
            }
        }

        /// <summary>
        /// The part of a pointer input that belongs to the given hand.
        /// </summary>
        public static ControllerInfo GetControlOfHand(Hand hand, InputInfo info)
        {
            return hand == Hand.RIGHT ? info.RightControl : info.LeftControl;
        }

        /// <summary>
        /// Puts the menu the given distance in front of the player, facing the player.
        /// </summary>
        public static void MoveInFrontOfPlayer(Transform menu, float distance)
        {
            menu.position = VRSystem.instance.HmdManager.CameraHeadObj.transform.position + GetPlayerFrontRelativePosition(distance);
            FaceHmd(menu, Vector3.up);
        }
    }
}
