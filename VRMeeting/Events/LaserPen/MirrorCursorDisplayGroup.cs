/*
 * A Unity component that only declares DisplayGroupTag, whose BigScreen member is 0 and therefore
 * its default.
 */
using UnityEngine;

namespace VRMeeting.Events.LaserPen
{
    // Groups the mirrored laser pen cursors by the surface they are shown on.
    public class MirrorCursorDisplayGroup : MonoBehaviour
    {
        public enum DisplayGroupTag
        {
            BigScreen,
        }
    }
}
