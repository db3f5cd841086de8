/*
 * Empty component with no members, so it holds no state and has no behaviour.
 */
using UnityEngine;
using VRMeeting.HostControl;

namespace VRMeeting.Menu.HostControl
{
    public class HostControlMenuModel : MonoBehaviour
    {       
    }
}
