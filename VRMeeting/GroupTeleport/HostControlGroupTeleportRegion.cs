/*
 * Exposes serialized region settings read-only to HostControlDevice. That class finds a region by
 * exact name, sends the host to the host spot and gives participants the spots array in index
 * order. The array is returned as the field holds it.
 */
using UnityEngine;

namespace VRMeeting.GroupTeleport
{
    /// <summary>
    /// A region of the room the host can send everybody to: its name, the host's spot and the participants' spots.
    /// </summary>
    public class HostControlGroupTeleportRegion : MonoBehaviour
    {
        /// <summary>
        /// Group teleport requests name their target with this string, so two regions sharing a
        /// name leave the second unreachable.
        /// </summary>
        [SerializeField] private string regionName;
        [SerializeField] private HostControlGroupTeleportLocation hostSpot;
        [SerializeField] private HostControlGroupTeleportLocation[] spots;

        public string GetRegionName()
        {
            return regionName;
        }

        public HostControlGroupTeleportLocation GetHostSpot()
        {
            return hostSpot;
        }

        public HostControlGroupTeleportLocation[] GetSpots()
        {
            return spots;
        }
    }
}
