/*
 * A plain data holder, not marked serializable, with one region name string.
 */
namespace VRMeeting.PDS.UI.Panel.HostControl
{
    // One group teleport region as the host control UI shows it.
    public class HostControlGroupTeleportRegionData
    {
        public string regionName;
    }
}
