/*
 * A plain holder: the property keeps whatever regions data is assigned, with no checks.
 */
using UnityEngine;
using VRMeeting.PDS.UI.Panel.HostControl;

namespace VRMeeting.Menu.HostControl
{
    // Keeps the room's group teleport regions the group teleport menu shows.
    public class HostControlGroupTeleportMenuModel : MonoBehaviour
    {
        public HostControlGroupTeleportWholeRegionsData RegionsData { get; set; }
    }
}
