/*
 * Turns two highlight objects on and off, one for each turn direction; the two are set
 * independently, so both can be lit or both dark.
 */
using UnityEngine;

namespace VRMeeting.UI
{
    /// <summary>
    /// The turn arrows shown while aiming a hand-tracking teleport: the arrow of the side the hand points to lights.
    /// </summary>
    public class HandTrackingRotateUIView : MonoBehaviour
    {
        [SerializeField]
        private GameObject rightRotateHighlight;
        [SerializeField]
        private GameObject leftRotateHighlight;

        public void SetRightRotateState(bool isActive)
        {
            SetActive(rightRotateHighlight, isActive);
        }

        public void SetLeftRotateState(bool isActive)
        {
            SetActive(leftRotateHighlight, isActive);
        }

        /// <summary>
        /// SetActive is called only when the state changes, so calling this every frame with the
        /// same value does nothing, and an unassigned highlight is ignored.
        /// </summary>
        private static void SetActive(GameObject obj, bool value)
        {
            if (obj != null && obj.activeSelf != value)
            {
                obj.SetActive(value);
            }
        }
    }
}
