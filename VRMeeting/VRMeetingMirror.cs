/*
 * Keeps the mirror lined up with the user sideways: once following is switched on through the
 * write-only setter, every frame copies the main camera's world x onto the mirror.
 */
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// The mirror the user sees the own avatar in while setting it up; it can slide sideways with the user (it keeps
    /// in front of the head's x).
    /// </summary>
    public class VRMeetingMirror : MonoBehaviour
    {
        private bool shouldFollowUserX;

        public bool SetShouldFollowUserX
        {
            set { shouldFollowUserX = value; }
        }

        private void LateUpdate()
        {
            Camera head = Camera.main;
            if (!shouldFollowUserX || head == null)
            {
                return;
            }
            // Only x changes; y and z stay where the scene put the mirror.
            Vector3 position = transform.position;
            position.x = head.transform.position.x;
            transform.position = position;
        }
    }
}
