/*
 * Marks a place the user teleports to as a whole. Hovering shows an optional highlight object and
 * leaving hides it. Starting the teleport also hides it. When a target point Transform is set, its
 * position is used instead of the point the pointer hit.
 */
using UnityEngine;

namespace VRMeeting.Teleport
{
    /// <summary>
    /// A place the user teleports to as a whole (a seat, a spot on the stage): it lights up while aimed at, and the
    /// user lands on its own target point (when it has one) rather than on the point the pointer hit.
    /// </summary>
    public class TeleportableTarget : TeleportableObject
    {
        [SerializeField]
        private Transform teleportTargetPoint;
        [SerializeField]
        private GameObject hoverHighlight;

        public bool UseTeleportTargetPosition
        {
            get { return teleportTargetPoint != null; }
        }

        public Vector3 TeleportTargetPosition
        {
            // Falls back to the object's own position when no target point is set, so callers
            // still get a position while UseTeleportTargetPosition is false.
            get { return teleportTargetPoint != null ? teleportTargetPoint.position : transform.position; }
        }

        public void OnHoverEnterThisTarget()
        {
            SetHighlight(true);
        }

        public void OnHoverExitThisTarget()
        {
            SetHighlight(false);
        }

        public virtual void OnTeleportingToThisTarget()
        {
            Debug.Log("[TeleportableTarget] Teleporting to " + name);
            SetHighlight(false);
        }

        private void SetHighlight(bool value)
        {
            // A missing highlight makes hover a no-op, and the activeSelf check skips redundant
            // SetActive calls.
            if (hoverHighlight != null && hoverHighlight.activeSelf != value)
            {
                hoverHighlight.SetActive(value);
            }
        }
    }
}
