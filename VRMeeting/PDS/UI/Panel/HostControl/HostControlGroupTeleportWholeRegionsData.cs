/*
 * Holds the region list. It starts as an empty array rather than null when never assigned.
 */
namespace VRMeeting.PDS.UI.Panel.HostControl
{
    // All group teleport regions of the room, sent to the host control UI.
    public class HostControlGroupTeleportWholeRegionsData
    {
        public HostControlGroupTeleportRegionData[] regions = new HostControlGroupTeleportRegionData[0];
    }
}
