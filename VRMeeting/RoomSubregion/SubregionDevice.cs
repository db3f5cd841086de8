/*
 * Each frame tests whether the headset camera lies inside the collider's bounds and raises an
 * event only when that changes. Entry sends this region's id. Exit sends an empty id, but only
 * while the user subregion manager still records this region as the current one.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.RoomSubregion;

namespace VRMeeting.RoomSubregion
{
    /// <summary>
    /// A subregion of the room (a stage, a garden): the space of its collider. It registers itself when the room
    /// is loaded and tells when the local user's head comes into it (and when it leaves it for no subregion).
    /// </summary>
    public class SubregionDevice : MonoBehaviour
    {
        [SerializeField]
        private string regionId;
        [SerializeField]
        private Collider regionCollider;

        /// <summary>
        /// The inside-state from the previous frame; comparing against it makes each event fire
        /// once per crossing.
        /// </summary>
        private bool isUserInside;

        private void Start()
        {
            EventBus.TriggerEvent(new RegisterSubregionDeviceEvent(this));
        }

        private void Update()
        {
            if (regionCollider == null || VRSystem.instance == null || VRSystem.instance.HmdManager.CameraHeadObj == null)
            {
                return;
            }
            // Bounds is the collider's world-space axis-aligned box, so for a rotated or non-box
            // collider the tested space is that box rather than the exact shape.
            bool inside = regionCollider.bounds.Contains(VRSystem.instance.HmdManager.CameraHeadObj.transform.position);
            if (inside && !isUserInside)
            {
                Debug.Log("[SubregionDevice] Enter subregion " + regionId);
                EventBus.TriggerEvent(new EnterSubregionEvent(regionId));
            }
            else if (!inside && isUserInside && VRMeetingUserSubregionManager.instance != null && VRMeetingUserSubregionManager.instance.CurrentSelfRegion == regionId)
            {
                // Out of this subregion into none: the user is back in the room's main space (region id empty).
                Debug.Log("[SubregionDevice] Leave subregion " + regionId);
                EventBus.TriggerEvent(new EnterSubregionEvent(string.Empty));
            }
            isUserInside = inside;
        }
    }
}
