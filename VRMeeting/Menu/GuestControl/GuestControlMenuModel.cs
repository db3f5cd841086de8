/*
 * Declares an empty MonoBehaviour with no fields, methods or Unity callbacks.
 */
using UnityEngine;

namespace VRMeeting.Menu.GuestControl
{
    public class GuestControlMenuModel : MonoBehaviour
    {
    }
}
